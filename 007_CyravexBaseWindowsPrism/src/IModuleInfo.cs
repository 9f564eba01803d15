/*
 * Describes a module to its host: id, name, sort order, enabled state, and whether it may be left,
 * with a message when it cannot. It also exposes its view model and refresh and reset calls.
 */
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Windows.Prism
{
    public interface IModuleInfo
    {
        #region Properties

        string ModuleId { get; }

        string Name { get; }

        int Sort { get; }

        bool IsEnabled { get; }

        bool CanLeaveModule { get; }

        string CannotLeaveModuleMessage { get; }

        IViewModelBase ViewModel { get; }

        #endregion

        #region Methods

        void Refresh();

        void Refresh(object updateObject);

        void Reset(object resetable);

        #endregion
    }
}
