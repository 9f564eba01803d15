/*
 * Reads and writes edition settings kept in IAppSettings as single strings of the form key:value,
 * for example A:B. GetProperty parses the stored entries and returns the value of the first one
 * with a matching key. SetProperty replaces that entry by removing the old string and adding a new
 * one.
 */
using Cyravex.Base.Authentication;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.SelectionTool.Settings
{
    public class EditionSettingsProvider : IEditionSettingsProvider
    {
        #region fields
        public const char Delimiter = ':';
        private readonly IAppSettings _appSettings;
        #endregion

        #region ctor
        public EditionSettingsProvider()
        {
            _appSettings = ServiceLocator.Current.GetInstance<IAppSettings>();
        }
        #endregion

        #region methods
        public string GetProperty(string property)
        {
            foreach (var setting in _appSettings.EditionSettings)
            {
                var item = Map(setting);
                if (item.Key == property)
                {
                    return item.Value;
                }
            }

            // Null means there is no entry with that key, and SetProperty uses this to decide
            // whether anything must be removed.
            return null;
        }

        private static string Map(Item item)
        {
            return $"{item.Key}{Delimiter}{item.Value}";
        }

        private static Item Map(string stringValue)
        {
            // A:B splits into two parts and parses; A:B:C or A gives a different count and yields
            // null.
            var items = stringValue.Split(Delimiter);

            if (items.Length != 2)
            {
                return null;
            }

            return new Item(items[0], items[1]);
        }

        public void SetProperty(string property, string value)
        {
            var valueInSettings = GetProperty(property);
            // Skips writing when the value is unchanged, which includes a null value for a key
            // that has no entry.
            if (valueInSettings == value)
            {
                return;
            }

            if (valueInSettings != null)
            {
                // Rebuilds the exact stored string so that RemoveEditionSetting can match it.
                var itemForRemoval = Map(new Item(property, valueInSettings));
                _appSettings.RemoveEditionSetting(itemForRemoval);
            }

            var valueForAddition = Map(new Item(property, value));
            _appSettings.AddEditionSetting(valueForAddition);
        }

        #endregion

        #region inner class
        private class Item
        {
            public Item(string key, string value)
            {
                // Rejecting the delimiter guarantees that every string built by Map splits back
                // into exactly one key and one value.
                if (key.Contains(Delimiter.ToString()) || value.Contains(Delimiter.ToString()))
                {
                    throw new System.ArgumentException("key or value is not correct");
                }

                Key = key;
                Value = value;
            }

            public string Key { get; }

            public string Value { get; }
        }
        #endregion inner class
    }
}
