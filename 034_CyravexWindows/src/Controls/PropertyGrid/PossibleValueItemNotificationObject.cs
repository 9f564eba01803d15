namespace Cyravex.Windows.Controls.PropertyGrid
{
    /// <summary>
    ///     Model for one entry of the possible values of a <see cref="PropertyGridComboBoxItemNotificationObject" />
    /// </summary>
    public class PossibleValueItemNotificationObject : NotificationObject
    {
        public PossibleValueItemNotificationObject(string key, object value)
        {
            Key = key;
            Value = value;
        }

        /// <summary>
        ///     Key of the entry
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        ///     Value of the entry
        /// </summary>
        public object Value { get; private set; }
    }
}
