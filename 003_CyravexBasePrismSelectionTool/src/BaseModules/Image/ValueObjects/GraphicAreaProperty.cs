using System;
using System.Diagnostics;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects
{
	#region GraphicAreaProperty

	/// <summary>
	/// Value object for providing solution specific graphic area settings.
	/// </summary>
	[DebuggerDisplay("AreaName={AreaName}, Property={Property}, Value={Value}")]
	public class GraphicAreaProperty
	{
		#region public accessors

		/// <summary>
		/// The name of the defined graphicarea.
		/// </summary>
		public string AreaName { get; set; }

		/// <summary>
		/// The setting name. e.g. "FillColor"
		/// Leave it empty if you want to hide the area.
		/// </summary>
		public string Property { get; set; }

		/// <summary>
		/// Undefined covers both an empty Property, which per its summary hides the area, and a
		/// name that does not parse.
		/// </summary>
		public AreaPropertyKeys PropertyEnum
		{
			get
			{
				// Checked first so that an empty setting maps to Undefined without a parse
				// attempt.
				if (String.IsNullOrEmpty(Property))
				{
					return AreaPropertyKeys.Undefined;
				}
				AreaPropertyKeys result;
				// Enum.TryParse here is case-sensitive and also accepts numeric strings, so "5"
				// parses even if no member has that value.
				return Enum.TryParse(Property, out result)
					? result
					: AreaPropertyKeys.Undefined;
			}
		}

		/// <summary>
		/// The value which will be set for a specified property.
		/// </summary>
		public string Value { get; set; }

		#endregion public accessors
	}

	#endregion GraphicAreaProperty
}
