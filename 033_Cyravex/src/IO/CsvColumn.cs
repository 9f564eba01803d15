/*
 * Pairs a column header name with a function that turns an item of type T into that column's cell
 * text.
 */
using System;

namespace Cyravex.IO
{
    public class CsvColumn<T>
    {
        public CsvColumn(string name, Func<T, string> value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public Func<T, string> Value { get; private set; }
    }
}
