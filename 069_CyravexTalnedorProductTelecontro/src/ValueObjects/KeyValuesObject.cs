using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.ValueObjects
{
    /// <summary>
    /// Pairs one string key with a sequence of string values; both are set once in the constructor
    /// and exposed read-only.
    /// </summary>
    internal class KeyValuesObject
    {
        public KeyValuesObject(string key, IEnumerable<string> values)
        {
            Key = key;
            Values = values;
        }

        public string Key { get; }

        public IEnumerable<string> Values { get; }
    }
}
