using Cyravex.PropertyGrid;

namespace Cyravex.Windows.Controls.PropertyGrid {

    /// <summary>
    /// Notification object for numeric up down items in property grids
    /// </summary>
    public class PropertyGridNumericUpDownItemNotificationObject :
        PropertyGridItemNotificationObject {

        /// <summary>
        /// Field for max range value
        /// </summary>
        public const string ValueMax = "Max";
        /// <summary>
        /// Field for min range value
        /// </summary>
        public const string ValueMin = "Min";
        /// <summary>
        /// Field for step size
        /// </summary>
        public const string ValueStepSize = "StepSize";
        /// <summary>
        /// Field for decimal place count
        /// </summary>
        public const string ValueDecimalPlace = "DecimalPlace";
        /// <summary>
        /// Field for <see cref="StepSize"/>
        /// </summary>
        private double? _stepSize;

        /// <summary>
        /// Copies the range settings once from the source item; later edits to that item do not
        /// reach this object.
        /// </summary>
        public PropertyGridNumericUpDownItemNotificationObject(PropertyGridNumericUpDownItem propertyGridItem) : base(propertyGridItem) {
            // Min and Max stay strings as given by the source item, so parsing and validation
            // happen wherever they are read.
            this.Min = propertyGridItem.Min;
            this.Max = propertyGridItem.Max;
            // Assigned to the backing field directly; the setter has no side effects, so either
            // way gives the same result.
            this._stepSize = propertyGridItem.StepSize;
            // Rounding precision shown in the grid; zero means whole numbers.
            this.DecimalPlace = propertyGridItem.DecimalPlace;
        }

        /// <summary>
        /// Maximum allowed value
        /// </summary>
        public string Max { get; set; }

        /// <summary>
        /// Minimum allowed value
        /// </summary>
        public string Min { get; set; }

        /// <summary>
        /// Step size to increment or decrement value by
        /// </summary>
        public double? StepSize {
            // Null means the source item gave no step size, and the consumer decides the
            // increment.
            get { return this._stepSize; }
            set { this._stepSize = value; }
        }

        /// <summary>
        /// Amount of decimal places
        /// </summary>
        public int DecimalPlace { get; set; }
    }
}
