/*
 * Implements the model-initializer contract for the IWLAN configurator. It keys off a list's Name
 * to decide which child options a new list element receives and which view model represents it. It
 * also resets options to product-specific defaults. The structure it builds nests three levels:
 * each InterfaceList element gets an AntennaList, and each AntennaList element gets its own option
 * set plus an AccessoryList. Elements of AccessoryList and the five page-level article lists share
 * one two-option layout. InitializeListElement and CreateNewListElementViewModel must recognise
 * the same list names, or an element could be built that no view model can show.
 */
using Cyravex.Business.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator
{
    internal class IwlanModelInitializer : IModelInitializer
    {
        /// <summary>
        /// Used only to give AntennaViewModel both the product service and the wrapper itself.
        /// </summary>
        private readonly ServiceWrapper _serviceWrapper;

        public IwlanModelInitializer(ServiceWrapper serviceWrapper)
        {
            _serviceWrapper = serviceWrapper;
        }

        /// <summary>
        /// Resizes the list to GetDefaultElementCount, which is 0, so clearing a list removes all
        /// of its elements rather than resetting them one by one.
        /// </summary>
        private void ClearList(IGraph model, UserSelectionConfiguratorList element)
        {
            int defaultElementCount = GetDefaultElementCount();

            UserSelectionConfiguratorListHelper.UpdateCount(model, element, defaultElementCount, this);
        }

        /// <summary>
        /// ShowRCoaxMontage is forced to false but keeps its current visibility; names not matched
        /// below fall back to ClearValue, which leaves them without a value.
        /// </summary>
        private static void ClearOptionalBool(UserSelectionConfiguratorOptionalBool element)
        {
            switch (element.Name)
            {
                case "ShowRCoaxMontage":
                    element.Value = false;
                    break;
                // Both warnings go back to false and hidden together, the same pair of fields
                // AntennaConnectionCountWarning.SetWarningVisibility writes, so a cleared warning
                // matches the no-warning state.
                case "KeyPlugWarning":
                case "AntennaConnectionCountWarning":
                    element.Value = false;
                    element.Visible = false;
                    break;
                default:
                    element.ClearValue();
                    break;
            }
        }

        private static void ClearOptionalDouble(UserSelectionConfiguratorOptionalDouble element)
        {
            element.ClearValue();
        }

        /// <summary>
        /// Some ints reset to concrete numbers instead of no value: NoRCoaxCountAp to 1,
        /// RCoaxLength to 20, the two counters to 0; anything else is left empty.
        /// </summary>
        private static void ClearOptionalInt(UserSelectionConfiguratorOptionalInt element)
        {
            switch (element.Name)
            {
                case "NoRCoaxCountAp":
                    element.Value = 1;
                    break;
                case "RCoaxLength":
                    element.Value = 20;
                    break;
                case "RCoaxStrippingToolsCount":
                // Resetting Count to 0 rather than empty is what UpdateArticleList relies on when
                // it clears the count of an article row whose article changed.
                case "Count":
                    element.Value = 0;
                    break;
                default:
                    element.ClearValue();
                    break;
            }
        }

        /// <summary>
        /// No names are special-cased yet, so every optional string is simply emptied.
        /// </summary>
        private static void ClearOptionalString(UserSelectionConfiguratorOptionalString element)
        {
            switch (element.Name)
            {
                default:
                    element.ClearValue();
                    break;
            }
        }

        /// <summary>
        /// Dispatches on the runtime type of the option; a business object matching none of the
        /// five types is left untouched without error.
        /// </summary>
        public void ClearSelection(IGraph model, UserSelectionConfiguratorBusinessObject element)
        {
            if (element is UserSelectionConfiguratorList)
            {
                ClearList(model, element as UserSelectionConfiguratorList);
            }
            else if (element is UserSelectionConfiguratorOptionalString)
            {
                ClearOptionalString(element as UserSelectionConfiguratorOptionalString);
            }
            else if (element is UserSelectionConfiguratorOptionalDouble)
            {
                ClearOptionalDouble(element as UserSelectionConfiguratorOptionalDouble);
            }
            else if (element is UserSelectionConfiguratorOptionalInt)
            {
                ClearOptionalInt(element as UserSelectionConfiguratorOptionalInt);
            }
            else if (element is UserSelectionConfiguratorOptionalBool)
            {
                ClearOptionalBool(element as UserSelectionConfiguratorOptionalBool);
            }
        }

        /// <summary>
        /// Returns an empty sequence, so no key/value pairs are produced for any old project
        /// device.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> ConvertOldProjectDevice(IBusinessObject identifiable)
        {
            return Enumerable.Empty<KeyValuePair<string, string>>();
        }

        /// <summary>
        /// The parent list's Name picks the view model; the name sets checked here are the same as
        /// in InitializeListElement, which decides what options that view model will find.
        /// </summary>
        public ListElementViewModel CreateNewListElementViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
        {
            UserSelectionConfiguratorList list = core.GetParentList(listElementModel);

            if (list.Name == "InterfaceList")
            {
                return new InterfaceViewModel(core, listElementModel);
            }

            if (list.Name == "AntennaList")
            {
                return new AntennaViewModel(core, listElementModel, _serviceWrapper.ProductService, _serviceWrapper);
            }

            // Six article lists, including the per-antenna AccessoryList, share
            // ArticleRowViewModel because InitializeAccessoryElement gives their elements the same
            // Mlfb and Count options.
            if (list.Name == "CableList" || list.Name == "SmallPartList" || list.Name == "PowerSupplyList" || list.Name == "RcoaxAccessoryList" || list.Name == "PlugsList" || list.Name == "AccessoryList")
            {
                return new ArticleRowViewModel(core, listElementModel);
            }

            // Any other list name is rejected with an exception instead of returning null.
            throw new IwlanConfiguratorException("Tried to create ViewModel for unknown list type.");
        }

        /// <summary>
        /// Also used by ClearList, so changing this changes how many elements a cleared list keeps.
        /// </summary>
        public int GetDefaultElementCount()
        {
            return 0;
        }

        /// <summary>
        /// Count is bounded from 0 to int.MaxValue, so an article row can hold a zero quantity.
        /// </summary>
        private void InitializeAccessoryElement(IGraph model, UserSelectionConfiguratorListElement accessoryElement)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Mlfb", accessoryElement, this, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "Count", accessoryElement, this, 0, int.MaxValue, false);
        }

        /// <summary>
        /// Builds the full option set for one antenna; the Count option here is bounded from 1 to
        /// 3, unlike the 0-based article Count.
        /// </summary>
        private void InitializeAntennaElement(IGraph model, UserSelectionConfiguratorListElement antennaElement)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Antenna", antennaElement, this, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "Error", antennaElement, this, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "InfoText", antennaElement, this, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "Count", antennaElement, this, 1, 3, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "AntennaNotEditable", antennaElement, this, false);

            // Nested list, so every antenna carries its own accessory rows, built through
            // InitializeAccessoryElement when elements are added.
            UserSelectionConfiguratorCompositionHelper.AddList(model, "AccessoryList", antennaElement, this);

            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "Angled", antennaElement, this, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Characteristics", antennaElement, this, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Frequency", antennaElement, this, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "MontagePlacement", antennaElement, this, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "MontageType", antennaElement, this, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "CabinetBushing", antennaElement, this, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "IsPlacedOutside", antennaElement, this, true);

            // Each cable-length option names two endpoint options, chosen from Device,
            // CabinetBushing, IsPlacedOutside and Antenna; the six pairs cover the segments
            // between them.
            IwlanUserSelectionConfiguratorCompositionHelper.AddCableOption(model, "CableLengthClientBushing", antennaElement, this, "Device", "CabinetBushing", true);
            IwlanUserSelectionConfiguratorCompositionHelper.AddCableOption(model, "CableLengthClientLp", antennaElement, this, "Device", "IsPlacedOutside", true);
            IwlanUserSelectionConfiguratorCompositionHelper.AddCableOption(model, "CableLengthSsdLp", antennaElement, this, "CabinetBushing", "IsPlacedOutside", true);
            IwlanUserSelectionConfiguratorCompositionHelper.AddCableOption(model, "CableLengthBushingAntenna", antennaElement, this, "CabinetBushing", "Antenna", true);
            IwlanUserSelectionConfiguratorCompositionHelper.AddCableOption(model, "CableLengthLpAntenna", antennaElement, this, "IsPlacedOutside", "Antenna", true);
            IwlanUserSelectionConfiguratorCompositionHelper.AddCableOption(model, "CableLengthClientAntenna", antennaElement, this, "Device", "Antenna", true);
        }

        /// <summary>
        /// An interface holds nothing but its antenna list; all per-antenna data lives one level
        /// down.
        /// </summary>
        private void InitializeInterfaceElement(IGraph model, UserSelectionConfiguratorListElement interfaceElement)
        {
            UserSelectionConfiguratorCompositionHelper.AddList(model, "AntennaList", interfaceElement, this);
        }

        /// <summary>
        /// Each branch returns so that only one initializer runs; the order of checks does not
        /// matter because the name sets do not overlap.
        /// </summary>
        public void InitializeListElement(IGraph model, UserSelectionConfiguratorList list, UserSelectionConfiguratorListElement element)
        {
            if (list.Name == "InterfaceList")
            {
                InitializeInterfaceElement(model, element);
                return;
            }

            if (list.Name == "AntennaList")
            {
                InitializeAntennaElement(model, element);
                return;
            }

            if (list.Name == "CableList" || list.Name == "SmallPartList" || list.Name == "PowerSupplyList" || list.Name == "RcoaxAccessoryList" || list.Name == "PlugsList" || list.Name == "AccessoryList")
            {
                InitializeAccessoryElement(model, element);
                return;
            }

            // Reached for any list name outside the three groups above, so a new list type must be
            // added here and in CreateNewListElementViewModel.
            throw new IwlanConfiguratorException("Tried to create list element for unknown list type.");
        }
    }
}
