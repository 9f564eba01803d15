/*
 * Holds shared state for result calculators. The constructor keeps the service wrapper and the
 * model graph, caches the wrapper's configuration wizard service and starts an empty error set,
 * which stores duplicate messages only once. Only SolutionGraph can be set afterwards, and it is
 * null until assigned.
 */
namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation
{
    using System.Collections.Generic;

    using Cyravex.Base.Services;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Graph;

    public class ResultCalculatorBase
    {
        public ResultCalculatorBase(ServiceWrapper serviceWrapper, IGraph model)
        {
            ServiceWrapper = serviceWrapper;
            ConfigurationWizardService = serviceWrapper.ConfigurationWizardService;
            Model = model;
            ErrorMessages = new HashSet<string>();
        }

        public IConfigurationWizardService ConfigurationWizardService { get; private set; }

        public ISet<string> ErrorMessages { get; private set; }

        public IGraph Model { get; private set; }

        public ServiceWrapper ServiceWrapper { get; private set; }

        public ISolutionGraph SolutionGraph { get; set; }
    }
}
