/*
 * Serves as a user-selection service bound to a single device and its solution graph. Saving
 * expands MLFB/count pairs into a flat list and hands it to the article-update helper, which
 * brings the device's articles in line with that list. It then records the raw selection string on
 * the device. The overload that takes actions runs them only after that save has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.AppComponents;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    public class FactoryUserSelectionService : IUserSelectionService
    {
        private readonly Device _device;
        private readonly ISolutionGraph _graph;
        private readonly IProductService _productService;

        public FactoryUserSelectionService(IProductService productService, ISolutionGraph graph, Device device)
        {
            _productService = productService;
            _graph = graph;
            _device = device;
        }

        public bool Exists(IBusinessObject identifiable)
        {
            return _graph.ExistsIdentifiable(identifiable);
        }

        /// <summary>
        /// Always returns the device this service was created for, whatever the graph contains.
        /// </summary>
        public IBusinessObject GetSelectedBusinessObject()
        {
            return _device;
        }

        /// <summary>
        /// Compare areas are not offered by this service, so callers always get
        /// NotSupportedException.
        /// </summary>
        public ITechnicalCompareArea GetTechnicalCompareArea(bool shouldArticleCompare, IEnumerable<object> additionalInfos, Action<string> itemSelectedAction)
        {
            throw new NotSupportedException();
        }

        public void Save(IBusinessObject identifiable, IEnumerable<Tuple<string, int>> mlfbs,
            IEnumerable<string> mlfbsToKeep,
            string selections, string propertyKey)
        {
            // Each tuple becomes Item2 copies of its MLFB. For example, ("A",2) and ("B",1) become
            // A, A, B, and a count of zero drops that MLFB.
            IEnumerable<string> mlfbsThatShouldBePresent = mlfbs.SelectMany(tuple => Enumerable.Repeat(tuple.Item1, tuple.Item2));

            // A null keep-list is replaced by an empty sequence before the helper is called.
            UpdateArticlesHelper.UpdateArticles(_graph, _productService, _device, mlfbsThatShouldBePresent, mlfbsToKeep ?? Enumerable.Empty<string>());
            // The selection string overwrites any earlier value under the same key, and it is
            // written only after the articles have been updated.
            _device.Properties["UserSelections"] = selections;
        }

        public void Save(IBusinessObject identifiable, IEnumerable<Tuple<string, int>> mlfbs, IEnumerable<string> mlfbsToKeep,
            string selections, string propertyKey, IEnumerable<System.Action> actions)
        {
            // The save completes first, so the actions see the updated device.
            Save(identifiable, mlfbs, mlfbsToKeep, selections, propertyKey);

            if (actions == null)
            {
                return;
            }

            // The actions run in sequence order, and an exception stops any actions that follow
            // it.
            foreach (System.Action action in actions)
            {
                action.Invoke();
            }
        }
    }
}
