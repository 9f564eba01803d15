// Stand-in for ComponentOne's PropertyChangedEventArgs<T> (not served by any registry): carries the new value of a
// changed property, e.g. of a grid group row's GroupRowsVisibility.
using System;

namespace C1.WPF
{
    public class PropertyChangedEventArgs<T> : EventArgs
    {
        public T NewValue { get; set; }
    }
}
