/*
 * Builds the model graph of the import configurator: a root holding the conflict, MLFB conversion,
 * accessory, unknown devices and result pages. The accessory page is filled from the sections of a
 * ConnectionFactory, and a fixed group of base unit options follows. The factory is its own model
 * initializer, supplies four triggered actions in a set order and no article actions. The model
 * has no lists, so list operations throw, and clearing a selection only empties optional values.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Program.TiaPortalOpenness.Core.TriggeredActions;
using Names = Cyravex.Talnedor.Program.TiaPortalOpenness.Core.StructureNames.ImportConfigurator;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core
{
    /// <summary>
    /// Builds the import configurator's model: the conflict, MLFB conversion, accessory, unknown
    /// devices and result pages. It puts no articles into a device: the imported devices are
    /// handed over whole by the result page.
    /// </summary>
    internal class ImportConfiguratorFactory : IUserSelectionConfiguratorFactory, IModelInitializer
    {
        private readonly ServiceWrapper _serviceWrapper;

        public ImportConfiguratorFactory(ServiceWrapper serviceWrapper)
        {
            _serviceWrapper = serviceWrapper;
        }

        /// <summary>
        /// No article actions.
        /// </summary>
        public IEnumerable<IArticleAction> ArticleActions => Enumerable.Empty<IArticleAction>();

        /// <summary>
        /// The factory serves as its own model initializer.
        /// </summary>
        public IModelInitializer ModelInitializer => this;

        /// <summary>
        /// The accessory visibility runs before the accessory values, which narrow it down.
        /// </summary>
        public IEnumerable<ITriggeredAction> TriggeredActions
        {
            get
            {
                // Each enumeration makes new action instances; within one enumeration both
                // accessory actions share this single ConnectionFactory.
                var connectionFactory = new ConnectionFactory(_serviceWrapper);
                yield return new ConflictRepairValues(_serviceWrapper);
                yield return new BaseUnitValues(_serviceWrapper);
                yield return new AccessoryVisibility(_serviceWrapper, connectionFactory);
                yield return new AccessoryValues(_serviceWrapper, connectionFactory);
            }
        }

        /// <summary>
        /// Elements that are not optional values are left unchanged.
        /// </summary>
        public void ClearSelection(IGraph model, UserSelectionConfiguratorBusinessObject element)
        {
            (element as UserSelectionConfiguratorOptionalValueBase)?.ClearValue();
        }

        /// <summary>
        /// Old project devices give no key-value pairs.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> ConvertOldProjectDevice(IBusinessObject identifiable)
        {
            return Enumerable.Empty<KeyValuePair<string, string>>();
        }

        private void CreateAccessoryPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var page = UserSelectionConfiguratorCompositionHelper.AddComposition(model, Names.AccessoryPage.Name, root);
            // For each section, a bool option named after the section is added, then one option
            // per accessory.
            foreach (var section in new ConnectionFactory(_serviceWrapper).GetConnections())
            {
                UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, section.SectionName, page, this);
                foreach (var accessory in section.Accessories)
                {
                    // The base units visibility accessory becomes a bool option; every other
                    // accessory becomes a string option.
                    if (accessory.AccessoryOptionName == Names.AccessoryPage.Et200SpAccessory.BaseUnitsOptionsVisibility)
                        UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, accessory.AccessoryOptionName, page, this);
                    else
                        UserSelectionConfiguratorCompositionHelper.AddOptionString(model, accessory.AccessoryOptionName, page, this);
                }
            }

            // The base units composition is added under the accessory page after all sections,
            // with five string options and one bool option.
            var baseUnits = UserSelectionConfiguratorCompositionHelper.AddComposition(model, Names.AccessoryPage.Et200SpAccessory.BaseUnitsOptions, page);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, Names.AccessoryPage.Et200SpAccessory.BaseUnitsOption.LoadGroupOption, baseUnits, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, Names.AccessoryPage.Et200SpAccessory.BaseUnitsOption.DiConnectionOption, baseUnits, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, Names.AccessoryPage.Et200SpAccessory.BaseUnitsOption.DqConnectionOption, baseUnits, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, Names.AccessoryPage.Et200SpAccessory.BaseUnitsOption.AiConnectionOption, baseUnits, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, Names.AccessoryPage.Et200SpAccessory.BaseUnitsOption.AqConnectionOption, baseUnits, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, Names.AccessoryPage.Et200SpAccessory.BaseUnitsOption.TemperatureCompensation, baseUnits, this);
        }

        /// <summary>
        /// The model has no lists.
        /// </summary>
        public ListElementViewModel CreateNewListElementViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
        {
            // Any call means a list was expected in a model that has none.
            throw new TiaPortalOpennessException("The import configurator has no lists.");
        }

        public IGraph CreateRootGraph()
        {
            var model = new GraphFactory().CreateGraph();
            // Set before any element is added, so later additions to the graph can raise aggregate
            // change events.
            model.RaiseAggregatesObjectChanged = true;

            var root = UserSelectionConfiguratorCompositionHelper.AddRoot(model, Names.RootName);
            var conflictPage = UserSelectionConfiguratorCompositionHelper.AddComposition(model, Names.ConflictPage.Name, root);
            // The conflict page holds one string option for the conflict repair.
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, Names.ConflictPage.ConflictRepairOption, conflictPage, this, true);
            // The MLFB conversion, unknown devices and result pages are added as empty
            // compositions.
            UserSelectionConfiguratorCompositionHelper.AddComposition(model, Names.MlfbConvertPage.Name, root);
            CreateAccessoryPage(model, root);
            UserSelectionConfiguratorCompositionHelper.AddComposition(model, Names.UnknownDevicesPage.Name, root);
            UserSelectionConfiguratorCompositionHelper.AddComposition(model, Names.ResultPage.Name, root);

            return model;
        }

        public int GetDefaultElementCount()
        {
            // Zero, as the model has no lists.
            return 0;
        }

        public void InitializeListElement(IGraph model, UserSelectionConfiguratorList list, UserSelectionConfiguratorListElement element)
        {
            // Same as for list view models: the model has no lists.
            throw new TiaPortalOpennessException("The import configurator has no lists.");
        }
    }
}
