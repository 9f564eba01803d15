/*
 * Defines where navigation items can sit and which kinds of navigator exist. It also defines the
 * contract for a component that registers module view models by name and looks them up. The
 * component switches to a module either as the active module or as a dialog with extra data.
 * Events report when a module is registered, changed, shown as a dialog or reset.
 */
using System;
using Cyravex.Base.Windows.Prism;
using Cyravex.Windows.Prism;

namespace IpcPromotionTool.Base.IpcPromotionTool.Navigation
{
    /// <summary>
    /// Implicit values run from 0 to 3, so Top is the default value.
    /// </summary>
    public enum NavigationItemLocations
    {
        Top,
        Right,
        Bottom,
        Left
    }
    public enum NavigationTypes
    {
        ApplicationModules,
        Business
    }
    public interface INavigationAppComponent
    {
        #region Events

        event Action<ModuleViewModelBase, object> AppModuleAsDialog;

        event Action<ModuleViewModelBase> AppModuleChanged;

        event Action<ModuleViewModelBase> AppModuleRegistered;

        event Action<ModuleViewModelBase> AppModuleReset;

        #endregion Events

        #region Methods

        ModuleViewModelBase GetModule(string moduleName);

        ViewModelBase GetNavigator(NavigationTypes navigationType);

        bool RegisterModule(ModuleViewModelBase module, string moduleName);

        void SwitchModule(string newModuleName);

        void SwitchModuleAsDialog(string newModuleName, object additionalInformations);

        #endregion Methods
    }
}
