using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;

namespace Cyravex.Product.ConfigurationWizardAssistent.Core
{
    /// <summary>
    /// The application services the assistant reaches without injection. Every property looks the
    /// service up through ServiceLocator.Current on each access.
    /// </summary>
    public static class ServiceHelper
    {
        /// <summary>
        /// Gets the IPC service (type structures and order numbers of IPC devices).
        /// </summary>
        public static IIpcService IpcService
        {
            get { return ServiceLocator.Current.GetInstance<IIpcService>(); }
        }

        /// <summary>
        /// Gets the application messenger facility.
        /// </summary>
        public static IMessenger Messenger
        {
            get { return ServiceLocator.Current.GetInstance<IMessenger>(); }
        }

        /// <summary>
        /// Gets the navigation manager that holds the view models of the modules.
        /// </summary>
        public static INavigationManager NavigationManager
        {
            get { return ServiceLocator.Current.GetInstance<INavigationManager>(); }
        }

        /// <summary>
        /// Gets the translated texts.
        /// </summary>
        public static ITextAppComponent TextProvider
        {
            get { return ServiceLocator.Current.GetInstance<ITextAppComponent>(); }
        }
    }
}
