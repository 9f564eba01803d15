/*
 * Represents one row of an overview table: a name with target, actual and unused integer counts,
 * plus a flag telling whether the target column is shown. The class derives from
 * NotificationObject, but every value is set only in the constructor through private setters that
 * raise no change notification, so bound views see new values only when a new row is created. The
 * four-argument constructor chains to the five-argument one with showTarget set to true.
 */
using Cyravex.ComponentModel;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects
{
	/// <summary>
	/// Defines a value object that represents overview table row.
	/// </summary>
	public class OverviewRow : NotificationObject
	{
	    /// <summary>
		/// Initializes a new instance of the <see cref="OverviewRow" /> class.
		/// </summary>
		/// <param name="name">Name of the overview row.</param>
		/// <param name="target">Target value.</param>
		/// <param name="actual">Actual value.</param>
		/// <param name="unused">Unused value.</param>
		public OverviewRow(string name, int target, int actual, int unused)
			: this(name, target, actual, unused, true)
		{
		} 

		/// <summary>
		/// Initializes a new instance of the <see cref="OverviewRow" /> class.
		/// </summary>
		/// <param name="name">Name of the overview row.</param>
		/// <param name="target">Target value.</param>
		/// <param name="actual">Actual value.</param>
		/// <param name="unused">Unused value.</param>
		/// <param name="showTarget">Indicates whether the target value should be shown.</param>
		public OverviewRow(string name, int target, int actual, int unused, bool showTarget)
		{
			// Unused is stored as passed and is not derived from target and actual; no range check
			// is made, so negative values are kept.
			Actual = actual;
			Target = target;
			Unused = unused;
			Name = name;
			ShowTarget = showTarget;
		} 
		
		/// <summary>
		/// Gets the actual value.
		/// </summary>
		public int Actual { get; private set; }

		/// <summary>
		/// Gets the name of the overview row.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets a value indicating whether should show target value.
		/// </summary>
		public bool ShowTarget { get; private set; } 
		
		/// <summary>
		/// Gets the target value.
		/// </summary>
		public int Target { get; private set; }

		/// <summary>
		/// Gets the unused value.
		/// </summary>
		public int Unused { get; private set; }
	}
}
