/*
 * Builds and queries the rules engine that drives the migration. GetRulesEngine creates a fresh
 * engine on each call, registers the services, the current culture and the info manager as
 * globals, and asserts a starting MigratedSolutionGraphFact. GetInfoManager later finds that
 * InfoManager again among the engine's globals, and it throws when none was registered.
 */
using System;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Helper
{
    /// <summary>Some helper methods for migration wizard.</summary>
    public static class MigrationWizardHelper
    {
        public static Func<object, string> GetNextLocalizedMigrationAreaName { get; set; }
        public static void CleanProperties()
        {
        }

        /// <summary>Gets the info manager out of the rule engine.</summary>
        /// <param name="migrationEngine">The migration engine.</param>
        /// <exception cref="ArgumentNullException">migrationEngine</exception>
        /// <exception cref="MigrationWizardException">info manager is null</exception>
        public static InfoManager GetInfoManager(RulesEngine migrationEngine)
        {
            if(migrationEngine == null)
                throw new ArgumentNullException(nameof(migrationEngine));

            // Picks the first global that is an InfoManager; if several were registered, only the
            // first is returned.
            var infoManager = migrationEngine.Globals.FirstOrDefault(global => global is InfoManager);
            if(infoManager == null)
                throw new MigrationWizardException("info manager is null");

            // The match was already tested with 'is', so this cast yields the InfoManager itself.
            return infoManager as InfoManager;
        }

        public static RulesEngine GetRulesEngine(IProductService productService, ISolutionGraph solutionGraph, ILocaleAppComponent localeAppComponent, ICalculationServiceLocator calculationServiceLocator, ITextAppComponent textAppComponent,
        ILogger logger, InfoManager infoManager, IProductApplicationService productApplicationService, IDeviceFactoryService deviceFactoryService)
        {
            var engine = new RulesEngine();

            engine.AddGlobal(productService);
            engine.AddGlobal(solutionGraph);
            engine.AddGlobal(infoManager);
            engine.AddGlobal(calculationServiceLocator);
            engine.AddGlobal(textAppComponent);
            engine.AddGlobal(logger);
            // Only the culture object returned at build time is registered, not the locale
            // component.
            engine.AddGlobal(localeAppComponent.CurrentCulture);
            engine.AddGlobal(productApplicationService);
            engine.AddGlobal(deviceFactoryService);

            // The engine holds this one MigratedSolutionGraphFact before anything else is asserted
            // by callers.
            engine.Assert(new MigratedSolutionGraphFact());

            return engine;
        }
    }
}
