/*
 * Contract for a collection of property keys: add several at once, look one up by string,
 * enumerate them, or remove one.
 */
using System.Collections.Generic;

namespace Cyravex.Business.ProductDefinition.Model.Article
{
    public interface IPropertyKeyList
    {
        void Add(params PropertyKey[] propertyKeys);

        PropertyKey GetPropertyKey(string key);

        IEnumerable<PropertyKey> GetPropertyKeys();

        bool RemovePropertyKey(PropertyKey propertyKey);
    }
}
