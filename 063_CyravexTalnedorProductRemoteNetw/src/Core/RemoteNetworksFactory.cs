/*
 * Builds the selection model for a remote networks configurator and supplies the engine with the
 * actions and view models that run on it. CreateRootGraph builds a root named
 * "RemoteNetworksConfigurator" with three pages: System, Networks and Result. When an element is
 * added to a named list, InitializeListElement gives it its own options and nested lists.
 * NetworksUnits elements own Accessories and AntennaAccessories lists, and AntennaAccessories
 * elements own a UnitAccessories list. The same list names select the view model for each element,
 * and the shared service wrapper is passed to the triggered actions and to several view models.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using RemoteNetworksActions = Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.Constants;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.ViewModels;

#endregion

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core
{
    public class RemoteNetworksFactory : IUserSelectionConfiguratorFactory, IModelInitializer
    {
        /// <summary>
        /// Shared service access, handed to most triggered actions and to the NetworkUnit,
        /// AntennaAccessories and SinemaProductUnits view models.
        /// </summary>
        private readonly ServiceWrapper _serviceWrapper;

        public RemoteNetworksFactory(ServiceWrapper serviceWrapper)
        {
            // The wrapper is stored first because the actions built below capture it.
            _serviceWrapper = serviceWrapper;
            ArticleActions = GetArticleActions();
            // GetTriggeredActions is an iterator, so this property holds a deferred sequence. Each
            // enumeration creates a fresh set of action objects rather than reusing one set.
            TriggeredActions = GetTriggeredActions();
        }

        /// <summary>
        /// Consumers enumerating the sequence receive the actions in this order. SetPagesVisibility
        /// comes last. The actions that also take the factory itself are UpdateSinemaProductUnits,
        /// UpdateNetworkUnits and SetUnitAccessories.
        /// </summary>
        private IEnumerable<ITriggeredAction> GetTriggeredActions()
        {
            yield return new RemoteNetworksActions.SystemPage.SetRemoteNetworks(_serviceWrapper);
            yield return new RemoteNetworksActions.SystemPage.SetConnectionType(_serviceWrapper);
            yield return new RemoteNetworksActions.SystemPage.SetConnectionTypeVisibility(_serviceWrapper);
            yield return new RemoteNetworksActions.SystemPage.UpdateSinemaProductUnits(_serviceWrapper, this);

            yield return new RemoteNetworksActions.SinemaRemoteConnectUnit.SetSinemaUnitFactor(_serviceWrapper);

            yield return new RemoteNetworksActions.NetworkUnit.SetNeedSinemaRemoteConnect(_serviceWrapper);
            yield return new RemoteNetworksActions.NetworkUnit.UpdateNetworkUnits(_serviceWrapper, this);
            yield return new RemoteNetworksActions.NetworkUnit.SetUnitNameAndFactor(_serviceWrapper);
            yield return new RemoteNetworksActions.NetworkPage.SetVpnExceeded(_serviceWrapper);
            yield return new RemoteNetworksActions.NetworkUnit.SetUnitConnections(_serviceWrapper);
            yield return new RemoteNetworksActions.NetworkUnit.SetUnitDataTransmissions(_serviceWrapper);
            yield return new RemoteNetworksActions.NetworkUnit.SetUnitDevices(_serviceWrapper);
            yield return new RemoteNetworksActions.NetworkUnit.SetUnitAccessories(_serviceWrapper, this);
            yield return new RemoteNetworksActions.NetworkUnit.SetKeyPlugAccessory(_serviceWrapper);
            yield return new RemoteNetworksActions.NetworkUnit.SetNeedSinemaRemoteVisibility(_serviceWrapper);

            yield return new RemoteNetworksActions.AntennaAccessoriesUnit.SetAntennaAccessoriesUnitFactor(_serviceWrapper);

            yield return new RemoteNetworksActions.NetworkUnit.SetAntennaAccessoriesVisibility(_serviceWrapper);

            yield return new RemoteNetworksActions.SetPagesVisibility(_serviceWrapper);
        }

        /// <summary>
        /// This configurator has no article-list actions, so the sequence is always empty.
        /// </summary>
        private static IEnumerable<IArticleAction> GetArticleActions()
        {
            return Enumerable.Empty<IArticleAction>();
        }

        #region IUserSelectionConfiguratorFactory implementation

        /// <summary>
        ///     Actions which are only relevant for the article list
        /// </summary>
        public IEnumerable<IArticleAction> ArticleActions { get; }

        public IEnumerable<ITriggeredAction> TriggeredActions { get; }

        /// <summary>
        /// Clearing a list resizes it to the default element count, which is 0, so the list ends up
        /// empty. The factory is passed to the helper along with the list.
        /// </summary>
        private void ClearList(IGraph model, UserSelectionConfiguratorList option)
        {
            var listCount = GetDefaultElementCount();
            UserSelectionConfiguratorListHelper.UpdateCount(model, option, listCount, this);
        }

        private static void ClearOptionalBool(UserSelectionConfiguratorOptionalBool option)
        {
            option.ClearValue();
        }

        private static void ClearOptionalInt(UserSelectionConfiguratorOptionalInt option)
        {
            option.ClearValue();
        }

        private static void ClearOptionalString(UserSelectionConfiguratorOptionalString option)
        {
            option.ClearValue();
        }

        /// <summary>
        /// Chooses the clearing step by the element's runtime type. Lists are emptied, and optional
        /// string, int and bool options have their values cleared. Any other element type, such as
        /// a composition, falls through and is left unchanged without an error.
        /// </summary>
        public void ClearSelection(IGraph model, UserSelectionConfiguratorBusinessObject element)
        {
            if (element is UserSelectionConfiguratorList)
            {
                ClearList(model, element as UserSelectionConfiguratorList);
                return;
            }

            if (element is UserSelectionConfiguratorOptionalString)
            {
                ClearOptionalString(element as UserSelectionConfiguratorOptionalString);
                return;
            }

            if (element is UserSelectionConfiguratorOptionalInt)
            {
                ClearOptionalInt(element as UserSelectionConfiguratorOptionalInt);
                return;
            }

            if (element is UserSelectionConfiguratorOptionalBool)
            {
                ClearOptionalBool(element as UserSelectionConfiguratorOptionalBool);
                return;
            }
        }

        public IEnumerable<KeyValuePair<string, string>> ConvertOldProjectDevice(Business.Model.IBusinessObject identifiable)
        {
            // Old Remote devices could not be converted.
            return Enumerable.Empty<KeyValuePair<string, string>>();
        }

        /// <summary>
        /// Chooses the view model from the name of the element's parent list. These names must
        /// match the list names used when building the graph and in InitializeListElement. A list
        /// with any other name throws RemoteNetworksConfiguratorException. Only the NetworksUnits,
        /// AntennaAccessories and SinemaProductUnits view models receive the service wrapper.
        /// </summary>
        public ListElementViewModel CreateNewListElementViewModel(
            IUserSelectionConfiguratorCore core,
            UserSelectionConfiguratorListElement listElementModel)
        {
            var ownList = core.GetParentList(listElementModel);

            switch (ownList.Name)
            {
                case "NetworksUnits":
                    return new NetworkUnitViewModel(core, listElementModel, _serviceWrapper);
                case "Accessories":
                    return new AccessoriesItemViewModel(core, listElementModel);
                case "UnitAccessories":
                    return new AccessoryItemViewModel(core, listElementModel);
                case "AntennaAccessories":
                    return new AntennaAccessoriesItemViewModel(core, listElementModel, _serviceWrapper);
                case "SinemaProductUnits":
                    return new SinemaRemoteConnectItemViewModel(core, listElementModel, _serviceWrapper);
                default:
                    throw new RemoteNetworksConfiguratorException("Tried to create ViewModel for unknown list type.");
            }
        }

        /// <summary>
        /// The Result page is an empty composition with no options or lists of its own.
        /// </summary>
        private static void CreateResultPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorCompositionHelper.AddComposition(model, "Result", root);
        }

        /// <summary>
        /// Creates a new graph, turns on aggregate change notifications, and adds the root with its
        /// System, Networks and Result pages, in that order.
        /// </summary>
        public IGraph CreateRootGraph()
        {
            var model = new GraphFactory().CreateGraph();
            model.RaiseAggregatesObjectChanged = true;

            var root = UserSelectionConfiguratorCompositionHelper.AddRoot(model, "RemoteNetworksConfigurator");

            CreateSystemPage(model, root);
            CreateNetworksPage(model, root);
            CreateResultPage(model, root);

            return model;
        }

        /// <summary>
        /// The Networks page holds the NetworksUnits list, which starts empty, and the VpnExceeded
        /// bool option.
        /// </summary>
        private void CreateNetworksPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var parent = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "Networks", root);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "NetworksUnits", parent, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "VpnExceeded", parent, this, false);
        }

        /// <summary>
        /// The System page holds the RemoteNetworks and RemoteNetworksType string options and the
        /// SinemaProductUnits list.
        /// </summary>
        private void CreateSystemPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var parent = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "System", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "RemoteNetworks", parent, this, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "RemoteNetworksType", parent, this, false);

            UserSelectionConfiguratorCompositionHelper.AddList(model, "SinemaProductUnits", parent, this);
        }

        /// <summary>
        /// Both newly added lists and cleared lists use this count, so every list in this model
        /// starts with no elements.
        /// </summary>
        public int GetDefaultElementCount()
        {
            return 0;
        }

        /// <summary>
        /// Dispatches on the name of the list receiving the element, matching the names used in the
        /// page builders and in the nested list setups below. For example, an element added to
        /// NetworksUnits gets its unit options plus empty Accessories and AntennaAccessories lists.
        /// An element added to one of those AntennaAccessories lists then gets its own empty
        /// UnitAccessories list. Any other list name throws.
        /// </summary>
        public void InitializeListElement(IGraph model, UserSelectionConfiguratorList list, UserSelectionConfiguratorListElement element)
        {
            switch (list.Name)
            {
                case "NetworksUnits":
                    InitializeNetworkUnits(model, element);
                    break;
                case "Accessories":
                    InitializeAccessories(model, element);
                    break;
                case "AntennaAccessories":
                    InitializeAntennaAccessories(model, element);
                    break;
                case "SinemaProductUnits":
                    InitializeSinemaProducts(model, element);
                    break;

                case "UnitAccessories":
                    InitializeAntennaAccessoryItem(model, element);
                    break;

                default:
                    throw new RemoteNetworksConfiguratorException("Tried to create list element for unknown list type.");
            }
        }

        /// <summary>
        /// Used for elements of the UnitAccessories list nested inside each AntennaAccessories
        /// element. Each such element carries just one string option, AccessoryMlfb.
        /// </summary>
        private void InitializeAntennaAccessoryItem(IGraph model, UserSelectionConfiguratorListElement element)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "AccessoryMlfb", element, this, false);
        }

        /// <summary>
        /// The UnitFactor option of each antenna accessory element is bounded by MinValueForFactor
        /// and MaxValueForFactor, the same bounds used for network units. UnitMlfb is a string
        /// option, and UnitAccessories starts as an empty nested list.
        /// </summary>
        private void InitializeAntennaAccessories(IGraph model, UserSelectionConfiguratorListElement element)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "UnitFactor", element, this, RemoteNetworksConstants.DefaultValues.MinValueForFactor,
                RemoteNetworksConstants.DefaultValues.MaxValueForFactor, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "UnitMlfb", element, this, false);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "UnitAccessories", element, this);
        }

        /// <summary>
        /// The UnitFactor of each Sinema product element is bounded by separate constants,
        /// MinValueFoSinema and MaxValueFoSinema, not by the network unit factor bounds.
        /// </summary>
        private void InitializeSinemaProducts(IGraph model, UserSelectionConfiguratorListElement element)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "UnitFactor", element, this, RemoteNetworksConstants.DefaultValues.MinValueFoSinema,
                RemoteNetworksConstants.DefaultValues.MaxValueFoSinema, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "UnitProducts", element, this, false);
        }

        /// <summary>
        /// Each Accessories element has two bool options, Ordered and Enabled, plus the string
        /// option AccessoryMlfb.
        /// </summary>
        private void InitializeAccessories(IGraph model, UserSelectionConfiguratorListElement element)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "Ordered", element, this, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "Enabled", element, this, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "AccessoryMlfb", element, this, false);
        }

        /// <summary>
        /// Each network unit gets four string options: UnitName, Connection, DataTransmission and
        /// Device. It also gets a bounded UnitFactor, the NeedSinemaPlatform bool, and two nested
        /// lists, Accessories and AntennaAccessories, which both start empty.
        /// </summary>
        private void InitializeNetworkUnits(IGraph model, UserSelectionConfiguratorListElement element)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "UnitName", element, this, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Connection", element, this, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "DataTransmission", element, this, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Device", element, this, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "UnitFactor", element, this, RemoteNetworksConstants.DefaultValues.MinValueForFactor,
                RemoteNetworksConstants.DefaultValues.MaxValueForFactor, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "NeedSinemaPlatform", element, this, false);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "Accessories", element, this);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "AntennaAccessories", element, this);
        }

        #endregion
    }
}
