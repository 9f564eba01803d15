/*
 * Supplies the Sirius-specific hooks the selection engine calls on its model graph. It builds the
 * options of new elements in the "Slots" and "LooseAccessories" lists and creates a matching view
 * model for each element. When a selection is cleared, slot structure and slot names are kept
 * while other values and lists are reset. List names other than those two throw
 * NotImplementedException in both element hooks.
 */
using System;
using System.Collections.Generic;
using Cyravex.Business.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;
using Helper = Cyravex.Talnedor.Product.SiriusConfigurator.Core;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core
{
    public class SiriusModelInitializer : IModelInitializer
    {
        #region Constructors and Destructors

        public SiriusModelInitializer(SiriusModel model)
        {
            SiriusModel = model;
        }

        #endregion Constructors and Destructors

        #region Public Properties

        public SiriusModel SiriusModel { get; }

        #endregion Public Properties

        #region Public Methods and Operators

        /// <summary>
        /// Dispatches on the element's runtime type. Only lists and optional string, int and bool
        /// values are handled, so other kinds such as the double slot options are left unchanged.
        /// </summary>
        public void ClearSelection(IGraph model, UserSelectionConfiguratorBusinessObject element)
        {
            if (element is UserSelectionConfiguratorList)
                ClearList(model, element as UserSelectionConfiguratorList);
            else if (element is UserSelectionConfiguratorOptionalString)
                ClearOptionalString(element as UserSelectionConfiguratorOptionalString);
            else if (element is UserSelectionConfiguratorOptionalInt)
                ClearOptionalInt(element as UserSelectionConfiguratorOptionalInt);
            else if (element is UserSelectionConfiguratorOptionalBool)
                ClearOptionalBool(element as UserSelectionConfiguratorOptionalBool);
        }

        /// <summary>
        /// An iterator with only yield break, so callers always receive an empty sequence.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> ConvertOldProjectDevice(IBusinessObject identifiable)
        {
            yield break;
        }

        /// <summary>
        /// The parent list's name selects the view model. A slot is flagged as the main slot by
        /// reference equality with the model's main module slot, and any other list name throws.
        /// </summary>
        public ListElementViewModel CreateNewListElementViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
        {
            string parentId = core.GetParentList(listElementModel).Name;
            switch (parentId)
            {
                case "Slots":
                {
                    bool isMainSlot = Helper.StructureHelper.GetMainModuleSlot(core.Model) == listElementModel;
                    return new SlotViewModel(core, listElementModel, SiriusModel, isMainSlot);
                }
                case "LooseAccessories":
                {
                    return new LooseAccessoryViewModel(core, listElementModel);
                }
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// ClearList uses this value, so clearing a list other than Slots empties it completely.
        /// </summary>
        public int GetDefaultElementCount()
        {
            return 0;
        }

        /// <summary>
        /// The list names here must match those in CreateNewListElementViewModel; an element of any
        /// other list throws during initialization.
        /// </summary>
        public void InitializeListElement(IGraph model, UserSelectionConfiguratorList list, UserSelectionConfiguratorListElement element)
        {
            switch (list.Name)
            {
                case "Slots":
                {
                    InitializeSlot(model, element);
                    break;
                }
                case "LooseAccessories":
                {
                    UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "LooseAccessoryMlfb", element, this);
                    break;
                }
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The Slots list keeps its elements, so the slot layout survives a clear. Other lists,
        /// such as LooseAccessories, are cut back to the default count of zero.
        /// </summary>
        private void ClearList(IGraph model, UserSelectionConfiguratorList option)
        {
            if (option.Name == "Slots")
                return;

            int defaultCount = GetDefaultElementCount();
            UserSelectionConfiguratorListHelper.UpdateCount(model, option, defaultCount, this);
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
            // SlotName is kept because slot matching in SiriusModel compares articles' allowed
            // slot names against it.
            if (option.Name == "SlotName")
                return;

            option.ClearValue();
        }

        /// <summary>
        /// GraphPathValues and PluggedMlfb stay visible, while SlotName and the position, size and
        /// line options are marked internal.
        /// </summary>
        private void InitializeSlot(IGraph model, UserSelectionConfiguratorListElement element)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "GraphPathValues", element, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "PluggedMlfb", element, this);

            MakeInternal(UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "SlotName", element, this));
            MakeInternal(UserSelectionConfiguratorCompositionHelper.AddOptionDouble(model, "SlotX", element, this, 0, 0));
            MakeInternal(UserSelectionConfiguratorCompositionHelper.AddOptionDouble(model, "SlotY", element, this, 0, 0));
            MakeInternal(UserSelectionConfiguratorCompositionHelper.AddOptionDouble(model, "SlotHeight", element, this, 0, 0));
            MakeInternal(UserSelectionConfiguratorCompositionHelper.AddOptionDouble(model, "SlotWidth", element, this, 0, 0));
            MakeInternal(UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "SlotLine", element, this));
        }

        /// <summary>
        /// Flags the option as internal so the engine can treat it apart from user-facing options.
        /// </summary>
        private static void MakeInternal(UserSelectionConfiguratorOptionalValueBase option)
        {
            option.IsInternal = true;
        }
        #endregion Public Methods and Operators
    }
}
