/*
 * A selection option stored in the inherited Properties dictionary under the keys in
 * PropertyNames. Its Type is set to "BooleanOption" by every constructor, including the
 * deserialization one. The value is kept by the presence of its key: setting "False" removes the
 * key, and any other value stores "True". So Value reads back as "True" or null, and ValueIsTrue
 * tests for "True".
 */
using System;
using System.Runtime.Serialization;
using Cyravex.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Model
{
	/// <summary>
	/// Boolean option
	/// </summary>
	[Serializable]
	public class BooleanOption : SelectionOption
	{
		#region constructors

		public BooleanOption(string selectionTypeId)
			: base(selectionTypeId)
		{
			Type = "BooleanOption";
		}

		public BooleanOption(string selectionTypeId, string tableColumn, string tableValue)
			: base(selectionTypeId, tableColumn, tableValue)
		{
			Type = "BooleanOption";
		}

		protected BooleanOption(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The deserialization constructor also sets Type, so a restored instance reports the
			// same type string as a newly built one.
			Type = "BooleanOption";
		}

		#endregion

		#region properties

		/// <summary>
		/// Value of this option
		/// </summary>
		public string Value
		{
			get
			{
				return Properties.GetKeyValue(PropertyNames.Value) as String;
			}
			set
			{
				// The comparison is exact and case-sensitive against "False". For example,
				// assigning "false", "no" or null stores "True".
				if (value == Boolean.FalseString)
				{
					if (Properties.Keys.Contains(PropertyNames.Value))
					{
						Properties.Remove(PropertyNames.Value);
					}
				}
				else
				{
					Properties.SetKeyValue(PropertyNames.Value, Boolean.TrueString);
				}
			}
		}

		/// <summary>
		/// Returns the image path of the associated <see cref="Option"/> target
		/// </summary>
		public string ImagePath
		{
			get
			{
				return Properties.GetKeyValue(PropertyNames.ImagePath) as string;
			}
			set
			{
				// A null value is stored as null rather than removing the key. The getter then
				// returns null either way.
				if (Properties.Keys.Contains(PropertyNames.ImagePath))
				{
					Properties[PropertyNames.ImagePath] = value;
				}
				else
				{
					Properties.Add(PropertyNames.ImagePath, value);
				}
			}
		}

		/// <summary>
		/// Returns the description of the associated <see cref="Option"/> target
		/// </summary>
		public string Description
		{
			get
			{
				return Properties.GetKeyValue(PropertyNames.Description) as string;
			}
			set
			{
				if (Properties.Keys.Contains(PropertyNames.Description))
				{
					Properties[PropertyNames.Description] = value;
				}
				else
				{
					Properties.Add(PropertyNames.Description, value);
				}
			}
		}

		/// <summary>
		/// test if value is true
		/// </summary>
		public bool ValueIsTrue
		{
			get
			{
				// True only when the stored value is exactly "True", which the Value setter always
				// writes for anything but "False".
				return (Value == Boolean.TrueString);
			}
		}

		#endregion

		#region Properties name's

		public struct PropertyNames
		{
			public const string Value = "Value";
			public const string ImagePath = "ImagePath";
			public const string Description = "Description";
		}

		#endregion
	}
}
