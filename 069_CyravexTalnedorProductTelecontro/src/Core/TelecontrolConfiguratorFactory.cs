/*
 * Defines the shape of the telecontrol user selection model and ties behaviour to it.
 * CreateRootGraph builds a graph whose root holds a System page, a NetworkComponents page and a
 * Result page, each filled with named options and lists. Elements added to a list are filled by
 * InitializeListElement according to the list's name, and their view models come from
 * CreateNewListElementViewModel by the name of the parent list. Both switches must know the same
 * four list names, or they throw. The nesting is: cable elements hold an Antennas list, antenna
 * elements hold an Accessories list. The factory passes itself to the helpers as the initializer,
 * and ClearSelection resets an option according to its type.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Business.Model;
using System.Linq;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.TriggeredActions.System;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.TriggeredActions.NetworkComponents;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.TriggeredActions;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.ViewModels;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.ViewModels.Antenna;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.ViewModels.BaseViewModels;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core
{
    /// <summary>
    /// The Telecontrol configurator factory.
    /// </summary>
    public class TelecontrolConfiguratorFactory : IUserSelectionConfiguratorFactory, IModelInitializer
    {
        /// <summary>
        /// The same wrapper instance is handed to every view model and triggered action this
        /// factory creates.
        /// </summary>
        private readonly ServiceWrapper _serviceWrapper;

        public TelecontrolConfiguratorFactory(ServiceWrapper serviceWrapper)
        {
            _serviceWrapper = serviceWrapper;

            // Both methods are iterators, so the properties hold lazy sequences: each enumeration
            // of TriggeredActions runs GetTriggeredActions again and creates new action instances.
            ArticleActions = GetArticleActions();
            TriggeredActions = GetTriggeredActions();
        }

        public IEnumerable<IArticleAction> ArticleActions { get; }
        /// <summary>
        /// The factory is its own model initializer, which is why the helper calls pass this.
        /// </summary>
        public IModelInitializer ModelInitializer => this;
        public IEnumerable<ITriggeredAction> TriggeredActions { get; }

        /// <summary>Clears the list.</summary>
        /// <param name="model">The model.</param>
        /// <param name="option">The option.</param>
        private void ClearList(IGraph model, UserSelectionConfiguratorList option)
        {
            // The list is resized to GetDefaultElementCount, which is 0, through UpdateCount, with
            // this factory as initializer.
            var defaultCount = GetDefaultElementCount();
            UserSelectionConfiguratorListHelper.UpdateCount(model, option, defaultCount, this);
        }

        /// <summary>Clears the optional bool.</summary>
        /// <param name="option">The option.</param>
        private static void ClearOptionalBool(UserSelectionConfiguratorOptionalBool option)
        {
            option.ClearValue();
        }

        /// <summary>Clears the optional int.</summary>
        /// <param name="option">The option.</param>
        private static void ClearOptionalInt(UserSelectionConfiguratorOptionalInt option)
        {
            option.ClearValue();
        }

        /// <summary>Clears the optional string.</summary>
        /// <param name="option">The option.</param>
        private static void ClearOptionalString(UserSelectionConfiguratorOptionalString option)
        {
            option.ClearValue();
        }

        /// <summary>Clears the selection of the ViewModel.</summary>
        /// <param name="model">The model.</param>
        /// <param name="element">The element.</param>
        public void ClearSelection(IGraph model, UserSelectionConfiguratorBusinessObject element)
        {
            // Dispatch is on the runtime type of the element; an element matching none of the four
            // types is left unchanged.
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
            }
        }

        public IEnumerable<KeyValuePair<string, string>> ConvertOldProjectDevice(IBusinessObject identifiable)
        {
            // Returns an empty sequence for every input, so no key-value pairs are produced from
            // an old project device.
            return Enumerable.Empty<KeyValuePair<string, string>>();
        }

        /// <summary>Creates the network components page.</summary>
        /// <param name="model">The model.</param>
        /// <param name="root">The root.</param>
        private void CreateNetworkComponentsPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            // The NetworkComponents page holds the Tim and Teleservice string options and the
            // NetworkComponentAntennaItems list, whose elements InitializeAntennaCable fills.
            var networkComponents = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "NetworkComponents", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Tim", networkComponents, this);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "NetworkComponentAntennaItems", networkComponents, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Teleservice", networkComponents, this);
        }

        /// <summary>Creates the new list element view model.</summary>
        /// <param name="core">The core.</param>
        /// <param name="listElementModel">The list element model.</param>
        /// <exception cref="TelecontrolConfiguratorException">Tried to create ViewModel for unknown list type.</exception>
        public Base.UserSelection.Engine.ViewModels.ListElementViewModel CreateNewListElementViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
        {
            // The view model is chosen by the name of the element's parent list, so these names
            // must match those given to AddList in this factory.
            var listName = core.GetParentList(listElementModel).Name;

            switch (listName)
            {
                case "AntennaCableProcessor":
                    return new ProcessorAntennaItemViewModel(core, listElementModel, _serviceWrapper);
                case "NetworkComponentAntennaItems":
                    return new NetworkComponentAntennaItemViewModel(core, listElementModel, _serviceWrapper);
                case "Accessories":
                    // Accessory items are the only list elements whose view model gets no service
                    // wrapper.
                    return new AccessoryItemViewModel(core, listElementModel);
                case "Antennas":
                    return new AntennaItemTileViewModel(core, listElementModel, _serviceWrapper);
                default:
                    // Any list name not handled here throws, so a new list needs a case both here
                    // and in InitializeListElement.
                    throw new TelecontrolConfiguratorException("Tried to create ViewModel for unknown list type.");
            }
        }

        /// <summary>Creates the result page.</summary>
        /// <param name="model">The model.</param>
        /// <param name="root">The root.</param>
        private static void CreateResultPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorCompositionHelper.AddComposition(model, "Result", root);
        }

        /// <summary>Creates the root graph.</summary>
        public IGraph CreateRootGraph()
        {
            // The graph's RaiseAggregatesObjectChanged flag is set before any content is added.
            var graph = new GraphFactory().CreateGraph();
            graph.RaiseAggregatesObjectChanged = true;
            // Pages are added under the root in the order System, NetworkComponents, Result.
            var root = UserSelectionConfiguratorCompositionHelper.AddRoot(graph, "TelecontrolConfigurator");
            CreateSystemPage(graph, root);
            CreateNetworkComponentsPage(graph, root);
            CreateResultPage(graph, root);
            return graph;
        }

        /// <summary>Creates the system page.</summary>
        /// <param name="model">The model.</param>
        /// <param name="root">The root.</param>
        private void CreateSystemPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var system = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "System", root);
            // The Controller option added here is the one ResultCalculator reads through the
            // System and Controller names.
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Controller", system, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Protocol", system, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "NetworkType", system, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "RedundantNetworkType", system, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "Redundant", system, this);
            // Elements of AntennaCableProcessor get the same layout as
            // NetworkComponentAntennaItems elements through InitializeAntennaCable.
            UserSelectionConfiguratorCompositionHelper.AddList(model, "AntennaCableProcessor", system, this);
        }

        private IEnumerable<IArticleAction> GetArticleActions()
        {
            // Yields nothing, so ArticleActions is always empty.
            yield break;
        }

        public int GetDefaultElementCount()
        {
            // Zero is the count ClearList resets a list to.
            return 0;
        }

        private IEnumerable<ITriggeredAction> GetTriggeredActions()
        {
            // System page actions come first, then the network component actions, with
            // SetPageVisibility last. Actions that work on lists also receive this factory.
            yield return new SetControllers(_serviceWrapper);
            yield return new SetProtocols(_serviceWrapper);
            yield return new SetNetworkTypes(_serviceWrapper);
            yield return new SetRedundantVisibility(_serviceWrapper);
            yield return new SetRedundantNetworkTypes(_serviceWrapper);
            yield return new SetAntennaCable(_serviceWrapper, this);
            yield return new SetSystemAntennaItemAntennasFactor(_serviceWrapper);
            yield return new SetSystemAntennasVisibilityAndCount(_serviceWrapper, this);
            yield return new SetAdditionalNetworkType(_serviceWrapper);
            yield return new SetAntennaCableNetworkComponent(_serviceWrapper, this);
            yield return new SetTim(_serviceWrapper);
            yield return new SetTimVisibility(_serviceWrapper);
            yield return new SetTeleservice(_serviceWrapper);
            yield return new SetTeleserviceVisibility(_serviceWrapper);
            yield return new SetNetworkComponentAntennaItemAntennasFactor(_serviceWrapper);
            yield return new SetNetworkComponentAntennasVisibilityAndCount(_serviceWrapper, this);
            yield return new SetPageVisibility(_serviceWrapper);
        }

        /// <summary>Initializes the list element.</summary>
        /// <param name="model">The model.</param>
        /// <param name="list">The list.</param>
        /// <param name="element">The element.</param>
        /// <exception cref="TelecontrolConfiguratorException">Tried to create list element for unknown list type.</exception>
        public void InitializeListElement(IGraph model, UserSelectionConfiguratorList list, UserSelectionConfiguratorListElement element)
        {
            // The two cable lists share one element layout; the other two lists each have their
            // own.
            var listName = list.Name;

            switch (listName)
            {
                case "AntennaCableProcessor":
                    InitializeAntennaCable(model, element);
                    return;
                case "NetworkComponentAntennaItems":
                    InitializeAntennaCable(model, element);
                    return;
                case "Accessories":
                    InitializeAntennaAccessories(model, element);
                    return;
                case "Antennas":
                    InitializeAntennas(model, element);
                    return;
                default:
                    throw new TelecontrolConfiguratorException("Tried to create list element for unknown list type.");
            }
        }

        private void InitializeAntennas(IGraph model, UserSelectionConfiguratorListElement element)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "AntennaMlfb", element, this);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "Accessories", element, this);
            // Each antenna element holds its AntennaMlfb option, a nested Accessories list and an
            // AntennaFactor int option created with the arguments 1 and 10.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "AntennaFactor", element, this, 1, 10);
        }

        private void InitializeAntennaAccessories(IGraph model, UserSelectionConfiguratorListElement element)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "AccessoryMlfb", element, this);
        }

        private void InitializeAntennaCable(IGraph model, UserSelectionConfiguratorListElement element)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Component", element, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "AntennasVisibility", element, this);
            // Adding the Antennas list here gives three levels of nesting: cable element, antenna
            // element, accessory element.
            UserSelectionConfiguratorCompositionHelper.AddList(model, "Antennas", element, this);
        }
    }
}
