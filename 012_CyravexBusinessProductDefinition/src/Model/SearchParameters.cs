/*
 * Bit flags that pick the fields a search covers and combine with OR; for example, Name | Mlfb = 1
 * + 8 = 9.
 */
using System;

namespace Cyravex.Business.ProductDefinition.Model {
    [Flags]
    public enum SearchParameters
    {
        None = 0,
        Name = 1 << 0,
        Text = 1 << 1,
        Description = 1 << 2,
        Mlfb = 1 << 3,
        Value = 1 << 4,
        DefaultValue = 1 << 5,
        Matrix = 1 << 6
    }
}
