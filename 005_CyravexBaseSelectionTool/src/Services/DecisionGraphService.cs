/*
 * Keeps one decision graph, built by the product service obtained through ServiceLocator from
 * either a device family or a catalog item. GetGraph returns the last graph set. It throws
 * NullReferenceException until SetGraph has run.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using System;

namespace Cyravex.Base.SelectionTool.Services
{
    public class DecisionGraphService : IDecisionGraphService
    {
        private IDecisionGraph _decisionGraph;

        public IDecisionGraph GetGraph()
        {
            if (_decisionGraph != null)
            {
                return _decisionGraph;
            }

            throw new NullReferenceException("Kein DecisonGraph vorhanden!");
        }

        public void SetGraph(DeviceFamily deviceFamily)
        {
            // Each call replaces the held graph. A null result from CreateDecisionGraph makes
            // GetGraph throw again.
            _decisionGraph = ServiceLocator.Current.GetInstance<IProductService>().CreateDecisionGraph(deviceFamily);
        }

        public void SetGraph(CatalogItem deviceFamilyLayer)
        {
            _decisionGraph = ServiceLocator.Current.GetInstance<IProductService>().CreateDecisionGraph(deviceFamilyLayer);
        }

    }
}
