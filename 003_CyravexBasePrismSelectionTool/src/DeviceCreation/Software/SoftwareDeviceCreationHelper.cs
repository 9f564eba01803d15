using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Graph.GraphPathValues;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation.Software
{
	/// <summary>
	/// utility class for creating and extending software devices
	/// </summary>
	public static class SoftwareDeviceCreationHelper
	{
		/// <summary>
		/// pairs of graph path values: when the key is set, the value is removed from the existing graph path values (F-CPU yes / F-CPU no)
		/// </summary>
		public static IEnumerable<KeyValuePair<KeyValuePair<string, IScalarTypeDictionary<string, object>>, KeyValuePair<string, IScalarTypeDictionary<string, object>>>> CompositeGraphPathValues
		{
			get
			{
				// Each pair maps a trigger path to the path it displaces. Both ids are looked up
				// in SoftwareConstants.IdMapping, so a missing name throws KeyNotFoundException on
				// enumeration.
				yield return new KeyValuePair<KeyValuePair<string, IScalarTypeDictionary<string, object>>, KeyValuePair<string, IScalarTypeDictionary<string, object>>>(CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V14.STEP7V14.STEP7F-CPUAuswahl.F-CPUJA"), CreateGraphPathValueForListOptionValue("ConfigurationWizard.Software.STEP7V14.STEP7V14.STEP7F-CPUAuswahl.F-CPUNEIN"));
			}
		}

		/// <summary>
		/// create a new software device and add the articles for the given graph path values
		/// </summary>
		/// <param name="solutionGraph"> solution graph </param>
		/// <param name="localProject"> local project </param>
		/// <param name="deviceName"> device name </param>
		/// <param name="deviceType"> device type </param>
		/// <param name="graphPathValues"> graph path values </param>
		/// <param name="exceptedGraphPathValues"> except graph path</param>
		public static KeyValuePair<Device, IEnumerable<IArticle>> AddNewSoftwareDevice(ISolutionGraph solutionGraph, Project localProject, string deviceName, string deviceType, IList<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues, IEnumerable<KeyValuePair<KeyValuePair<string, IScalarTypeDictionary<string, object>>, KeyValuePair<string, IScalarTypeDictionary<string, object>>>> exceptedGraphPathValues)
		{
			Device device = SolutionFactory.CreateDevice(deviceName, deviceType);
			// The device is added to the project before articles are attached, so the later calls
			// operate on a device that is already in the solution graph.
			ProjectHelper.AddDevice(solutionGraph, localProject, device);
			
			List<IArticle> articleList = new List<IArticle>();
			// With no values the definition is not evaluated, so the new device carries no
			// articles and no selection extension.
			if (graphPathValues.Any())
			{
				articleList.AddRange(AddToExistingSoftwareDevice(solutionGraph, device, graphPathValues,exceptedGraphPathValues));
			}
			return new KeyValuePair<Device, IEnumerable<IArticle>>(device, articleList);
		}

		/// <summary>
		/// Adds the graph path values and resulting articles to an existing software device.
		/// </summary>
		/// <param name="solutionGraph"> solution graph </param>
		/// <param name="device"> device </param>
		/// <param name="graphPathValues"> new graph path values </param>
		/// <param name="exceptedGraphPathValues"> except graph path </param>
		public static IEnumerable<IArticle> AddToExistingSoftwareDevice(ISolutionGraph solutionGraph, Device device, IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues, IEnumerable<KeyValuePair<KeyValuePair<string, IScalarTypeDictionary<string, object>>, KeyValuePair<string, IScalarTypeDictionary<string, object>>>> exceptedGraphPathValues)
		{
			IServiceLocator locator = ServiceLocator.Current;
			var productService = locator.GetInstance<IProductService>();
			var cwService = locator.GetInstance<IConfigurationWizardService>();

			var iaSolutionExtension = IdentifiableAssociationHelper.GetOrCreateSelectionExtension(solutionGraph, device);

			// Stored paths are merged with the new ones before evaluation, so the definition sees
			// the full selection and not just the latest change.
			var currentGraphPathValues = InsertOrUpdateGraphPathValue(IdentifiableAssociationHelper.GetGraphPathProperties(iaSolutionExtension).ToList(), graphPathValues, exceptedGraphPathValues);

			bool configurationComplete;

			IProcessableGraph productDefinitionSystemGraph = cwService.GetProductDefinitionGraph(device, currentGraphPathValues, out configurationComplete);

			var productDefinitionSoftwareGraphPathValue = cwService.GetGraphPathValues(productDefinitionSystemGraph);
			// The stored values are replaced by those read back from the evaluated definition, not
			// by the merged input.
			IdentifiableAssociationHelper.SetGraphPathProperties(iaSolutionExtension, productDefinitionSoftwareGraphPathValue);
			bool confIncomplete = cwService.IsConfigurationIncomplete(productDefinitionSystemGraph.Graph, device);
			device.SetProperty("ConfigurationIncomplete", confIncomplete, true);

			var articles = cwService.GetArticles(productDefinitionSystemGraph.Graph).ToList();
			// Articles are only added; articles attached by earlier calls stay on the device.
			CreateArticlesForSoftwareDevice(productService, solutionGraph, device, articles);

			return articles;
		}

		/// <summary>
		/// Apply composite graph path values
		/// </summary>
		/// <param name="graphPathValuesOriginal"> graph path values</param>
		/// <param name="graphPathValusList"> target value path</param>
		private static IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> ApplyCompositeGraphPathValues(IList<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValuesOriginal, IList<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValusList)
		{
			var graphPathValuesSource = graphPathValuesOriginal.ToList();
			foreach (var compositeGraphPathValues in CompositeGraphPathValues)
			{
				var compositeGraphPathValueShouldSet = compositeGraphPathValues.Key;
				var searchGraphPathValue = compositeGraphPathValues.Value;
				// When a new value sets the trigger path of a pair, the stored value paired with
				// it is dropped. For example, choosing the F-CPU yes option removes a stored F-CPU
				// no.
				if (graphPathValusList.Where(gpv => gpv.Key == compositeGraphPathValueShouldSet.Key).Any())
				{
					// The source list is enumerated while the copy is changed, so removing during
					// the loop is allowed. Every stored entry whose key equals the conflicting
					// path is removed, including duplicates.
					graphPathValuesOriginal.Where(gpv => gpv.Key == searchGraphPathValue.Key).ForEach(gpv => graphPathValuesSource.Remove(gpv));
				}
			}
			return graphPathValuesSource;
		}

		/// <summary>
		/// Creates the articles for a software device
		/// </summary>
		/// <param name="productService"> product service </param>
		/// <param name="solutionGraph"> solution graph </param>
		/// <param name="device">device</param>
		/// <param name="articles">articles</param>
		private static void CreateArticlesForSoftwareDevice(IProductService productService, ISolutionGraph solutionGraph, Device device, IEnumerable<IArticle> articles)
		{
			// Articles are created from their order numbers only. Duplicate numbers produce
			// separate article instances.
			foreach (var article in articles.Select(article => article.Mlfb))
			{
				Article articleCreated = SolutionFactory.CreateArticle(article);
				// Articles take the order flag of the device when they are created. A later change
				// to the device flag does not reach them.
				articleCreated.IsOrder = device.IsOrder;
				DeviceHelper.AddArticle(solutionGraph, device, articleCreated);

				SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(articleCreated, solutionGraph, productService);
			}
		}

		/// <summary>
		/// Create a graph path value
		/// </summary>
		/// <param name="id"> id</param>
		/// <param name="propertyName"> property name</param>
		/// <param name="propertyValue"> property value</param>
		private static KeyValuePair<string, IScalarTypeDictionary<string, object>> CreateGraphPathValue(string id, string propertyName, object propertyValue)
		{
			var graphElement = new GraphElement { Id = id };
			// The element is built only to carry the id, so the key is a direct node path built
			// from that id alone.
			var graphPathValueGraphPath = new GraphPathFactory<IXGraph, IXNode, IXEdge>().CreateDirectNodeGraphPath(new GraphElementInstanceId(graphElement, null));
			var graphPathValueScalarTypeDictionary = new ScalarTypeDictionary<string, object> { { propertyName, propertyValue } };
			return new KeyValuePair<string, IScalarTypeDictionary<string, object>>(graphPathValueGraphPath, graphPathValueScalarTypeDictionary);
		}

		/// <summary>
		/// Create a graph path value
		/// </summary>
		/// <param name="valueName"> value name</param>
		public static KeyValuePair<string, IScalarTypeDictionary<string, object>> CreateGraphPathValueForListOptionValue(string valueName)
		{
			// List options are expressed as Selected = true. A name missing from IdMapping throws
			// KeyNotFoundException.
			return CreateGraphPathValue(SoftwareConstants.IdMapping[valueName], "Selected", true);
		}

		/// <summary>
		/// Create a graph path value for number option
		/// </summary>
		/// <param name="valueName"> value name</param>
		/// <param name="count"> count</param>
		public static KeyValuePair<string, IScalarTypeDictionary<string, object>> CreateGraphPathValueForNumberOption(string valueName, int count)
		{
			// Number options store the count under Value. The count is not range-checked here.
			return CreateGraphPathValue(SoftwareConstants.IdMapping[valueName], "Value", count);
		}

		/// <summary>
		/// create subgraph from a parent graph with its still referenced elements
		/// </summary>
		/// <param name="solutionGraph"> parent graph </param>
		/// <param name="newRootElement"> new element</param>
		public static ISolutionGraph CreateSubGraph(ISolutionGraph solutionGraph, Identifiable newRootElement)
		{
			var returnValue = SolutionFactory.CreateGraph();
			// Only elements reachable through outgoing edges of the new root are copied into the
			// new graph.
			new GraphFactory().CreateSubGraphFromOutgoingEdges(solutionGraph, returnValue, newRootElement);
			return returnValue;
		}

		/// <summary>
		/// Except graph path values
		/// </summary>
		/// <param name="sourceGraphPathValues"> source graph path values</param>
		/// <param name="changingGraphPathValues"> target value must change among soruce graph path values</param>
		/// <param name="exceptGraphPahtValuePairs"> value need except in soruce graph path values</param>
		private static IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> ExceptGraphPathValues(IList<KeyValuePair<string, IScalarTypeDictionary<string, object>>> sourceGraphPathValues, IList<KeyValuePair<string, IScalarTypeDictionary<string, object>>> changingGraphPathValues, IEnumerable<KeyValuePair<KeyValuePair<string, IScalarTypeDictionary<string, object>>, KeyValuePair<string, IScalarTypeDictionary<string, object>>>> exceptGraphPahtValuePairs)
		{
			var changeGraphPathValuesResult = changingGraphPathValues.ToList();
			foreach (var exceptGraphPahtValuePair in exceptGraphPahtValuePairs)
			{
				var noChangingGraphPathValue = exceptGraphPahtValuePair.Key;
				var exceptGraphPathValueValue = exceptGraphPahtValuePair.Value;
				// Keys are compared as strings with ==, so only an exact path match counts.
				if (sourceGraphPathValues.Where(gpv => gpv.Key == noChangingGraphPathValue.Key).Any())
				{
					// Matches are taken from the input list but removed from the copy, so the
					// enumeration is never changed while it runs. Duplicate keys are all removed.
					changingGraphPathValues.Where(gpv => gpv.Key == exceptGraphPathValueValue.Key).ForEach(gpv => changeGraphPathValuesResult.Remove(gpv));
				}
			}
			return changeGraphPathValuesResult;
		}

		/// <summary>
		/// update graph path value base on updating value
		/// </summary>
		/// <param name="graphPathValueSources"> graph path source values</param>
		/// <param name="graphPathValues"> graph path value is ready to update to source value </param>
		/// <param name="exceptedGraphPathValues"> except graph path in soruce values</param>
		private static IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> InsertOrUpdateGraphPathValue(IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValueSources, IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues, IEnumerable<KeyValuePair<KeyValuePair<string, IScalarTypeDictionary<string, object>>, KeyValuePair<string, IScalarTypeDictionary<string, object>>>> exceptedGraphPathValues)
		{
			var graphPathValueList = graphPathValues.ToList();
			var graphPathValues_bakckup = graphPathValueSources.ToList();
			// A new value is dropped when the stored values already contain the key of its pair,
			// so a stored choice blocks the value paired against it.
			var exceptGraphPathValues_bakckup = ExceptGraphPathValues(graphPathValues_bakckup, graphPathValueList, exceptedGraphPathValues).ToList();
			// Composite pairs are applied after the except step, so a conflicting stored value is
			// dropped only when its trigger survived in the new values.
			var compositeGraphPathValues = ApplyCompositeGraphPathValues(graphPathValues_bakckup, exceptGraphPathValues_bakckup);
			var graphPathValueComparer = new LambdaComparer<KeyValuePair<string, IScalarTypeDictionary<string, object>>>((pair1, pair2) => pair1.Key == pair2.Key);
			// New entries come first in the union, so for a path present in both lists the new
			// entry wins over the stored one. A stored path is kept only when no new entry shares
			// its key. Paths are compared by key only, so property dictionaries are never merged.
			return exceptGraphPathValues_bakckup.Union(compositeGraphPathValues, graphPathValueComparer).ToList();
		}
	}
}
