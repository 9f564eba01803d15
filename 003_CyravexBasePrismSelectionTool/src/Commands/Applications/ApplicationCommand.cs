/*
 * Base class for application-level commands. It gives subclasses three services: app settings, the
 * command context and the product application service. Each is fetched from the service locator on
 * first read and cached in its field, so later reads return the same instance.
 */
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Windows.SelectionTool;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public abstract class ApplicationCommand : BaseCommand
    {
        /// <summary>
        /// Stays null until the matching property is first read.
        /// </summary>
        private IAppSettings _appSettings;
        private ICommandContext _commandContext;
        private IProductApplicationService _productApplicationService;

        protected IAppSettings AppSettings
        {
            get { return _appSettings ?? (_appSettings = ServiceLocator.GetInstance<IAppSettings>()); }
        }

        public ICommandContext CommandContext
        {
            get { return _commandContext ?? (_commandContext = ServiceLocator.GetInstance<ICommandContext>()); }
        }

        public IProductApplicationService ProductApplicationService
        {
            get
            {
                return _productApplicationService ??
                       (_productApplicationService = ServiceLocator.GetInstance<IProductApplicationService>());
            }
        }
    }
}
