using System;
using System.Collections.Generic;
using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.Services;
using Cyravex.Collections.Generic;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.Core
{
    /// <summary>
    /// Holds the product definition graph of one device with a processor of its own, so the choices
    /// made here leave the graph of the configuration wizard alone. Every edit is stored as the
    /// user's value, processed from the edited option on and then reported through GraphEdited;
    /// Process alone reports nothing.
    /// </summary>
    public class ProductDefinitionConfiguratorCore
    {
        private readonly IConfigurationWizardService _configurationWizardService;
        private readonly IProcessableGraph _processableGraph;

        /// <summary>
        /// The graph is read for the product type of the device with the given graph path values
        /// already set and processed; the wizard service gives it a processor of its own, which
        /// reads the article properties itself, so the product service is not kept here.
        /// </summary>
        public ProductDefinitionConfiguratorCore(IConfigurationWizardService configurationWizardService, IBaseProductService productService,
            IBusinessObject device, IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues)
        {
            _configurationWizardService = configurationWizardService;
            _processableGraph = configurationWizardService.GetProductDefinitionGraph(device, graphPathValues);
        }

        public event Action GraphEdited;

        public IProductDefinitionGraph Graph
        {
            get { return (IProductDefinitionGraph)_processableGraph.Graph; }
        }

        /// <summary>
        /// Drops the option's value as the user's, so no value of a list stays selected.
        /// </summary>
        public void ClearSelection(Option option)
        {
            ProcessorValueHelper.SetOptionValue(Graph, option, null, null, 0, true);
            ProcessEdit(option);
        }

        public IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValues()
        {
            return _processableGraph.GetGraphPathValues();
        }

        public string GetText(object source, TextTypes textType)
        {
            return _configurationWizardService.GetLocaleText(source, textType);
        }

        public void Process()
        {
            _processableGraph.Process();
        }

        private void ProcessEdit(Option option)
        {
            _processableGraph.Process(option);
            GraphEdited?.Invoke();
        }

        /// <summary>
        /// Needed after conditioned actions were added to or removed from the graph, so the
        /// processor reads them again.
        /// </summary>
        public void ResetProcessorCache()
        {
            _processableGraph.ResetCache();
        }

        public void SetGraphPathValues(IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues)
        {
            _processableGraph.SetGraphPathValues(graphPathValues);
        }

        /// <summary>
        /// Selects the value in its list, or deselects it when selected is false.
        /// </summary>
        public void SetOptionValueSelection(ListOptionBase option, OptionValue optionValue, bool selected = true)
        {
            ProcessorValueHelper.SetOptionValue(Graph, option, selected, optionValue, 0, true);
            ProcessEdit(option);
        }

        public void SetValue<T>(Option option, T value)
        {
            ProcessorValueHelper.SetOptionValue(Graph, option, value, null, 0, true);
            ProcessEdit(option);
        }
    }
}
