using Cyravex.Logging;
using Microsoft.Practices.Prism.Modularity;

namespace Cyravex.SelectionTool.Program.Navigation.ModuleNavigation
{
    /// <summary>
    /// Navigationsmodul für die Applicationsebene (Portal und Projekt).
    /// </summary>
    internal class ModuleNavigationModule : IModule
    {
        #region Private properties

        private readonly ILogger _logger;

        #endregion

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="ModuleNavigationModule"/> class.</summary>
        /// <param name="logger">The logger.</param>
        public ModuleNavigationModule(ILogger logger)
        {
            // The logger is required. A null logger fails on the next line.
            _logger = logger;
            _logger.Info("ModuleNavigationModule Constructor starts", this);
        }

        #endregion
        #region IModule implementation

        /// <summary>
        /// Initialisiert das Modul.
        /// </summary>
        public void Initialize()
        {
            // Registers no views or services. Loading the module only writes log entries.
            _logger.Info("ModuleNavigationModule Initialize() starts", this);
        }

        #endregion
    }
}
