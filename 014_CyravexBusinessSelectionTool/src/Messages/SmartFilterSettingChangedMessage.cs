using System.Diagnostics;
using Cyravex.Business.SelectionTool.Model.SmartFilters;
using Cyravex.Messaging;

namespace Cyravex.Business.SelectionTool.Messages
{
	/// <summary>
	/// Represents a change message for a smart filter criterion.
	/// </summary>
	[DebuggerDisplay("FilterCriterion={FilterCriterion}")]
	public class SmartFilterSettingChangedMessage : Message
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="SmartFilterSettingChangedMessage"/> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="filterCriterion">The filter criterion.</param>
		public SmartFilterSettingChangedMessage(object sender, SmartFilterCriterion filterCriterion)
			: base(sender)
		{
			// The setter is public, so a handler can replace the criterion, and every later
			// subscriber then sees the new value.
			FilterCriterion = filterCriterion;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Gets or sets the filter criterion.
		/// </summary>
		/// <value>
		/// The filter criterion.
		/// </value>
		public SmartFilterCriterion FilterCriterion { get; set; }

		#endregion
	}
}
