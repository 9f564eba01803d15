/*
 * Contract for a named, typed graph element whose properties are read, set and removed by name. It
 * is also an identifiable key-value container, cloneable and updateable, with switchable
 * notifications.
 */
namespace Cyravex.Graph
{
    using System.Collections.Generic;
    using System.Reflection;

    using Cyravex.Collections.Specialized;
    using Cyravex.ComponentModel;

    public interface IGraphElement : IIdentifiableKeyValueContainer<string, string, object>, ICloneableAndUpdateable, INotificationSwitchable
    {
        string Name { get; set; }

        string Type { get; set; }

        /// <summary>
        /// By default it returns only persistable properties from public instance members.
        /// </summary>
        IEnumerable<KeyValuePair<string, object>> GetProperties(bool persistablesOnly = true, BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy);

        object GetProperty(string propertyName);

        bool RemoveProperty(string propertyName);

        bool SetProperty(string propertyName, object value, bool setComplexType = true);
    }
}
