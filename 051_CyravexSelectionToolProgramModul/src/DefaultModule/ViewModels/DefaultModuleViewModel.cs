/*
 * Holds the view model behind the placeholder module "EmptyAppModule". The module class uses its
 * name constant everywhere the module is identified. Refresh and Reset are overridden with empty
 * bodies, so the module's handlers have nothing to do on either event.
 */
#region using

using Cyravex.Base.Prism.SelectionTool.DevelopmentGuidelines.Design;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.Prism.Design;
using JetBrains.Annotations;

#endregion

namespace Cyravex.SelectionTool.Program.Modules.DefaultModule.ViewModels
{
    [ViewModelDesign(typeof (AppModuleDesign))]
    [UsedImplicitly]
    public class DefaultModuleViewModel : ModuleViewModelBase
    {
        public const string ApplikationModuleName = "EmptyAppModule";

        public DefaultModuleViewModel() : base(ApplikationModuleName)
        {
        }

        public override void Refresh()
        {
        }

        public override void Reset()
        {
        }
    }
}
