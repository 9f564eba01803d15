/*
 * Converts between an IXGraph and its graph path values, each a string key paired with a
 * scalar-type dictionary. It also rebuilds a product definition graph from a business object and
 * those values, and reports problems through the out flag restoreError.
 */
using System.Collections.Generic;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Services
{
    public interface IGraphPathValueConfigurationWizardService
    {
        IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValuesFromGraph(IXGraph graph);

        IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValuesFromGraphWithNewProcessor(IXGraph graph);

        IEnumerable<IArticle> GetOrderedArticles(IXGraph graph);

        IXGraph GetProductDefinitionGraphWithGraphPathValues(
            IBusinessObject businessObject,
            IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues,
            out bool restoreError);
    }
}
