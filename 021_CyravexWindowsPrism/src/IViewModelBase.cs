using System;

namespace Cyravex.Windows.Prism
{
    /// <summary>
    /// What services (dialogs, popups, modules) know of a view model: it is disposed when its
    /// view is done with.
    /// </summary>
    public interface IViewModelBase : IDisposable
    {
    }
}
