using Cyravex.Base.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Program.Modules.MlfbStatistic.ViewModels
{
    /// <summary>
    /// View model of the statistics dialog; its Close and Cancel buttons end the dialog through
    /// the close and cancel signals the module listens to.
    /// </summary>
    public class MasterViewModel : DialogViewModelBase
    {
        public const string ApplikationModuleName = "MlfbStatistic";

        public MasterViewModel() : base(ApplikationModuleName)
        {
            CloseCommand = new DelegateCommand(() => RaiseCommandSignal(CommandSignals.Close));
            CancelCommand = new DelegateCommand(() => RaiseCommandSignal(CommandSignals.Cancel));
        }
    }
}
