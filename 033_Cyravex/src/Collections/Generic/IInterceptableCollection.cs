/*
 * Collection contract with preview events for add, clear and remove, each handler returning a
 * bool.
 */
namespace Cyravex.Collections.Generic
{
    using System;
    using System.Collections.Generic;

    public interface IInterceptableCollection<T> : ICollection<T>
    {
        event Func<T, bool> PreviewAdd;
        event Func<bool> PreviewClear;
        event Func<T, bool> PreviewRemove;
    }
}
