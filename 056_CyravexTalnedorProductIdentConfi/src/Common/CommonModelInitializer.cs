/*
 * Implements the model-initializer hooks for the configurator's article lists. It uses a list's
 * name to decide which options each element gets and which view model shows it, and it resets
 * options to defaults when they are cleared. Six name sets sort lists into three row kinds: plain
 * article rows (code reader and RFID sets), ordered article rows (code reader, RFID and common
 * ordered sets) and foreign article rows. InitializeListElement and CreateNewListElementViewModel
 * test the kinds in the same order, so a list's options and its view model match. A name found in
 * no set throws IdentConfiguratorException.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IdentConfigurator.Controls;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.ViewModels;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common
{
    internal class CommonModelInitializer : IModelInitializer
    {
        private readonly IProductService _productService;
        /// <summary>
        /// Code reader list names whose elements become plain article rows with an Mlfb string and
        /// a count. IsArticleRow checks this set together with the RFID article set.
        /// </summary>
        private readonly ISet<string> _codeReaderArticleRows = new HashSet<string>
        {
            "CableRows", "PowerSupplyRows", "WebInterfaceCableRows", "DiDoCableRows", "GeneralAccessoryRows"
        };

        /// <summary>
        /// Code reader list names whose elements become ordered rows, with an Mlfb string and an
        /// ordered flag instead of a count.
        /// </summary>
        private readonly ISet<string> _codeReaderOrderedArticleRows = new HashSet<string>
        {
            "SoftwareTextRows", "SoftwareVerificationRows", "SoftwarePatternRows", "MountingRows", "LensAccessoryRows",
            "SpecialLensAccessoryRows"
        };

        /// <summary>
        /// Ordered-row list names that are not tied to either product set. Lookups use the default
        /// string comparer, which is case-sensitive, so these names must match the model's list
        /// names exactly.
        /// </summary>
        private readonly ISet<string> _commonOrderedArticleRows = new HashSet<string>
        {
            "CommunicationModuleAccessoryRows", "CableAccessorys", "OrderedPlugRows"
        };

        /// <summary>
        /// Only these names produce foreign article rows, which hold text, description and image id
        /// strings.
        /// </summary>
        private readonly ISet<string> _commonForeignArticleRows = new HashSet<string>
        {
            "ForeignPlugRows", "ForeignUnassembledCableRows", "ForeignPreassembledCableRows", "ForeignCableAccessoryRows",
            "ForeignExtensionCableRows"
        };

        private readonly ISet<string> _rfidArticleRows = new HashSet<string>
        {
            "TransponderAccessoryRows"
        };

        /// <summary>
        /// RFID list names that IsOrderedArticleRow also treats as ordered rows.
        /// </summary>
        private readonly ISet<string> _rfidOrderedArticleRows = new HashSet<string>
        {
            "ReaderAccessoryRows", "AntennaAccessoryRows", "HandheldReaderAccessoryRows", "HandheldReaderSparePartsRows"
        };

        public CommonModelInitializer(IProductService productService)
        {
            _productService = productService;
        }

        /// <summary>
        /// A list is cleared by asking the helper to set its element count to
        /// GetDefaultElementCount, which is 0, rather than by resetting each row's options.
        /// </summary>
        private void ClearList(IGraph model, UserSelectionConfiguratorList element)
        {
            var defaultCount = GetDefaultElementCount();
            UserSelectionConfiguratorListHelper.UpdateCount(model, element, defaultCount, this);
        }

        private static void ClearOptionalBool(UserSelectionConfiguratorOptionalBool element)
        {
            element.ClearValue();
        }

        private static void ClearOptionalDouble(UserSelectionConfiguratorOptionalDouble element)
        {
            element.ClearValue();
        }

        private static void ClearOptionalInt(UserSelectionConfiguratorOptionalInt element)
        {
            // ArticleCount is set to 0 instead of being unset, so a cleared row still holds a
            // number. That 0 is the same value passed to AddOptionInt in InitializeArticleRow. All
            // other int options become unset.
            switch (element.Name)
            {
                case "ArticleCount":
                    element.Value = 0;
                    break;
                default:
                    element.ClearValue();
                    break;
            }
        }

        private static void ClearOptionalString(UserSelectionConfiguratorOptionalString element)
        {
            // These named strings get a fixed default instead of being emptied. SelectedDataPoint
            // becomes the string form of DataPoint(100, 100), and the four code quality options
            // get the literal strings below. Any other name is unset.
            switch (element.Name)
            {
                case "SelectedDataPoint":
                    {
                        element.Value = new DataPoint(100, 100).ToString();
                        break;
                    }
                case "CodeQualityDmc":
                    {
                        element.Value = "CodeReaderConfigurator.System.Quality.DmcMedium";
                        break;
                    }
                case "CodeQualityBarcode":
                    {
                        element.Value = "CodeReaderConfigurator.System.Quality.BarcodeMedium";
                        break;
                    }
                case "CodeQualityText":
                    {
                        element.Value = "CodeReaderConfigurator.System.Quality.TextGood";
                        break;
                    }
                case "CodeQualityVerification":
                    {
                        element.Value = "CodeReaderConfigurator.System.Quality.VerificationDmc";
                        break;
                    }
                default:
                    element.ClearValue();
                    break;
            }
        }

        public void ClearSelection(IGraph model, UserSelectionConfiguratorBusinessObject element)
        {
            // The type checks run in this order and the first match wins. An element of none of
            // these types is left unchanged, with no error.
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
        /// Always returns an empty sequence, whatever object is passed in.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> ConvertOldProjectDevice(Business.Model.IBusinessObject identifiable)
        {
            yield break;
        }

        public ListElementViewModel CreateNewListElementViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
        {
            // The view model is chosen from the name of the parent list, not the element. The
            // order of checks matches InitializeListElement, so the view model fits the options
            // that method added.
            var listModel = core.GetParentList(listElementModel);

            if (IsArticleRow(listModel.Name))
            {
                return new ArticleRowViewModel(core, listElementModel, _productService);
            }

            if (IsOrderedArticleRow(listModel.Name))
            {
                return new OrderedArticleRowViewModel(core, listElementModel, _productService);
            }

            if (_commonForeignArticleRows.Contains(listModel.Name))
            {
                return new ForeignArticleRowViewModel(core, listElementModel);
            }

            // Reached only when the name is in none of the six sets, for example a list added to
            // the model without being registered here.
            throw new IdentConfiguratorException("Tried to create ViewModel for unknown list type.");
        }

        /// <summary>
        /// New lists start with zero elements, and ClearList resizes to this same count.
        /// </summary>
        public int GetDefaultElementCount()
        {
            return 0;
        }

        public void InitializeArticleRow(IGraph model, UserSelectionConfiguratorListElement element)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "ArticleMlfb", element, this);
            // The 0 passed here matches the value ClearOptionalInt writes back to ArticleCount
            // when a row is cleared.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "ArticleCount", element, this, 0, CommonConstants.DefaultMaxArticleCount);
        }

        private void InitializeForeignArticleRow(IGraph model, UserSelectionConfiguratorListElement element)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "ForeignArticleTextId", element, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "ForeignArticleDescriptionId", element, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "ForeignArticleImageId", element, this);
        }

        public void InitializeListElement(IGraph model, UserSelectionConfiguratorList list, UserSelectionConfiguratorListElement element)
        {
            // Plain article rows are tested before ordered rows, so a name placed in both groups
            // would get the plain layout. An unknown name throws instead of leaving the element
            // without options.
            if (IsArticleRow(list.Name))
            {
                InitializeArticleRow(model, element);
            }
            else if (IsOrderedArticleRow(list.Name))
            {
                InitializeOrderedArticleRow(model, element);
            }
            else if (_commonForeignArticleRows.Contains(list.Name))
            {
                InitializeForeignArticleRow(model, element);
            }
            else
            {
                throw new IdentConfiguratorException("Tried to create list element for unknown list type.");
            }
        }

        private void InitializeOrderedArticleRow(IGraph model, UserSelectionConfiguratorListElement element)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "ArticleMlfb", element, this);
            // Ordered rows get a boolean ordered flag in place of the count that plain article
            // rows have.
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "ArticleOrdered", element, this);
        }

        private bool IsArticleRow(string name)
        {
            return _codeReaderArticleRows.Contains(name) || _rfidArticleRows.Contains(name);
        }

        private bool IsOrderedArticleRow(string name)
        {
            return _codeReaderOrderedArticleRows.Contains(name) || _rfidOrderedArticleRows.Contains(name) || _commonOrderedArticleRows.Contains(name);
        }
    }
}
