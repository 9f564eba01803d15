/*
 * Implements the user selection service against a local solution graph and one device. Save
 * expands each (order number, count) tuple into that many repeated entries and passes them, with
 * the numbers to keep, to UpdateArticlesHelper together with the graph, product service and
 * device. It then stores the serialized selections in the device's property bag. The second Save
 * overload does the same work and then runs caller-supplied actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.AppComponents;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Core
{
    public partial class LocalGraphUserSelectionService : IUserSelectionService
    {
	    #region Fields

	    private readonly Device _device;
	    private readonly ISolutionGraph _graph;
	    private readonly IProductService _productService;

	    #endregion

	    #region Constructors

	    public LocalGraphUserSelectionService(ISolutionGraph graph, IProductService productService, Device device)
	    {
		    _graph = graph;
		    _productService = productService;
		    _device = device;
	    }

	    #endregion

	    #region Methods

	    public bool Exists(IBusinessObject identifiable)
		{
			// Every argument, null included, is reported as existing, because the object is never
			// inspected.
			return true;
		}

        public void Save(IBusinessObject identifiable, IEnumerable<Tuple<string, int>> mlfbs, IEnumerable<string> mlfbsToKeep, string selections,
			string propertyKey)
		{
            // For example, ("A", 2) and ("B", 1) become A, A, B, and a count of zero adds nothing.
            // The sequence is lazy, and Enumerable.Repeat throws on a negative count.
            IEnumerable<string> orderMlfbs = mlfbs.SelectMany(tuple => Enumerable.Repeat(tuple.Item1, tuple.Item2));
			UpdateArticlesHelper.UpdateArticles(_graph, _productService, _device, orderMlfbs, mlfbsToKeep);
            // Any earlier value under the same key is overwritten.
            _device.Properties[propertyKey] = selections;
        }

		public void Save(IBusinessObject identifiable, IEnumerable<Tuple<string, int>> mlfbs, IEnumerable<string> mlfbsToKeep, string selections,
			string propertyKey, IEnumerable<Action> actions)
		{
			Save(identifiable, mlfbs, mlfbsToKeep, selections, propertyKey);
			// The actions run only after Save returns. If Save throws, none of them run, and an
			// action that throws stops the ones after it.
			foreach (Action action in actions)
				action();
		}

		#endregion
	}
}
