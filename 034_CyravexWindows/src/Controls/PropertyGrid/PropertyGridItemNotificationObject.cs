using Cyravex.PropertyGrid;

namespace Cyravex.Windows.Controls.PropertyGrid
{
    /// <summary>
    ///     Model for the display of a standard property grid item
    /// </summary>
    public class PropertyGridItemNotificationObject : NotificationObject
    {
        /// <summary>
        /// Editor kinds compared against ValueType to choose the editor; the strings must match the
        /// values supplied by the source items.
        /// </summary>
        public const string ValueTypeCheckBox = "CheckBox";
        public const string ValueTypeComboBox = "ComboBox";
        public const string ValueTypeListBox = "ListBox";
        public const string ValueTypeDataGrid = "DataGrid";
        public const string ValueTypeNumericUpDown = "NumericUpDown";
        public const string ValueTypeTextBox = "TextBox";
        public const string ValueTypeText = "Text";
        public const string ValueTypeHeader = "Header";
        public const string ValueTypeTextWithHyperLink = "TextWithHyperLink";

        /// <summary>
        /// Property names used in change notifications; each must equal its property's name or
        /// bound views miss the update.
        /// </summary>
        public const string ValueTopic = "Topic";
        public const string ValueCurrentValue = "CurrentValue";
        public const string ValueDefaultValue = "DefaultValue";
        public const string ValueDescription = "Description";
        public const string ValueEnabled = "Enabled";

        public const string ValueValueType = "ValueType";
        public const string ValueSettingName = "SettingName";

        private string _currentValue;
        private bool _enabled;

        /// <summary>
        ///     Creates a new instance of <see cref="PropertyGridItemNotificationObject" />
        /// </summary>
        /// <param name="propertyGridItem">item object with all data</param>
        public PropertyGridItemNotificationObject(PropertyGridItem propertyGridItem)
        {
            Description = propertyGridItem.Description;
            // Assigned through the setters, so the construction step already raises change
            // notifications for Enabled and CurrentValue.
            Enabled = propertyGridItem.Enabled;
            Topic = propertyGridItem.Topic;
            SettingName = propertyGridItem.SettingName;
            CurrentValue = propertyGridItem.CurrentValue;
            DefaultValue = propertyGridItem.DefaultValue;
            ValueType = propertyGridItem.ValueType;
            Expand = propertyGridItem.Expand;
        }

        /// <summary>
        ///     Current value of this property grid item
        /// </summary>
        public string CurrentValue
        {
            get { return _currentValue; }
            // Notifies on every assignment, even when the value is unchanged.
            set
            {
                _currentValue = value;
                OnPropertyChanged(ValueCurrentValue);
            }
        }

        /// <summary>
        ///     Default value of this property grid item
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        ///     Description of this property grid item
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        ///     Describing if this property grid item is enabled
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                OnPropertyChanged(ValueEnabled);
            }
        }

        public bool Expand { get; set; }

        /// <summary>
        /// Name of the setting, what this property grid item displays 
        /// </summary>
        public string SettingName { get; set; }

        /// <summary>
        /// Never set from the source item; it starts out null.
        /// </summary>
        public string TemporaryValue { get; set; }

        /// <summary>
        ///     Topic of this property grid item
        /// </summary>
        public string Topic { get; set; }

        /// <summary>
        ///     Value type of this property grid item
        /// </summary>
        public string ValueType { get; set; }
    }
}
