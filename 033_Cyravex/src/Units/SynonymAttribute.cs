/*
 * Attribute that tags a field with one or more strings, one per applied instance.
 */
using System;


namespace Cyravex.Units
{
    [AttributeUsage ( AttributeTargets.Field, AllowMultiple = true )]
    internal class SynonymAttribute : Attribute
    {
        public SynonymAttribute ( string value ) { Value = value; }

        public string Value { get; private set; }
    }
}
