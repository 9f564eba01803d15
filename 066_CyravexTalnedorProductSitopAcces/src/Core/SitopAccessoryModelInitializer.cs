/*
 * Tells the selection engine how to reset options and how to build and present elements of the
 * SelectivityModules list. ClearSelection checks the element's runtime type and does one of two
 * things. A list is resized to GetDefaultElementCount through
 * UserSelectionConfiguratorListHelper.UpdateCount, with this initializer passed along. An optional
 * string, int or bool value is cleared. InitializeListElement and CreateNewListElementViewModel
 * both switch on the list's name, know only SelectivityModules, and throw a
 * SitopAccessoryConfiguratorException for any other name. Each module element gets a ModuleMlfb
 * string and a ModuleCount int, which SitopHelper and StructureHelper read back.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Configurator.ViewModels;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core
{
    public class SitopAccessoryModelInitializer : IModelInitializer
    {
        private void ClearList(
            IGraph model,
            UserSelectionConfiguratorList list
        )
        {
            // GetDefaultElementCount returns zero, so clearing resizes the list to empty; this
            // instance is handed to UpdateCount as the initializer for the resize.
            int defaultElementCount = GetDefaultElementCount();

            UserSelectionConfiguratorListHelper.UpdateCount(model, list, defaultElementCount, this);
        }

        private static void ClearOptionalBool(
            UserSelectionConfiguratorOptionalBool option
        )
        {
            option.ClearValue();
        }

        private static void ClearOptionalInt(
            UserSelectionConfiguratorOptionalInt option
        )
        {
            option.ClearValue();
        }

        private void ClearOptionalString(
            UserSelectionConfiguratorOptionalString option
        )
        {
            option.ClearValue();
        }

        /// <summary>
        /// The type checks run in order and only the first match is handled; an element of none of
        /// these types is left unchanged.
        /// </summary>
        public void ClearSelection(
            IGraph model,
            UserSelectionConfiguratorBusinessObject element
        )
        {
            var list = element as UserSelectionConfiguratorList;
            if (null != list)
            {
                ClearList(model, list);
                return;
            }

            var stringOption = element as UserSelectionConfiguratorOptionalString;
            if (null != stringOption)
            {
                ClearOptionalString(stringOption);
                return;
            }

            var intOption = element as UserSelectionConfiguratorOptionalInt;
            if (null != intOption)
            {
                ClearOptionalInt(intOption);
                return;
            }

            var boolOption = element as UserSelectionConfiguratorOptionalBool;
            if (null != boolOption)
            {
                ClearOptionalBool(boolOption);
            }
        }

        /// <summary>
        /// Yields no pairs, so nothing is converted for an old project device.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> ConvertOldProjectDevice(
            Business.Model.IBusinessObject identifiable
        )
        {
            yield break;
        }

        public ListElementViewModel CreateNewListElementViewModel(
            IUserSelectionConfiguratorCore core,
            UserSelectionConfiguratorListElement listElementModel
        )
        {
            // The view model is chosen by the name of the list that owns the element, not by
            // anything on the element itself.
            string parentName = core.GetParentList(listElementModel).Name;

            switch (parentName)
            {
                case "SelectivityModules":
                    return new ModuleViewModel(core, listElementModel);

                default:
                    throw new SitopAccessoryConfiguratorException(
                        "Tried to create ViewModel for unknown list type."
                    );
            }
        }

        public int GetDefaultElementCount()
        {
            return 0;
        }

        public void InitializeListElement(
            IGraph model,
            UserSelectionConfiguratorList list,
            UserSelectionConfiguratorListElement element
        )
        {
            var name = list.Name;

            switch (name)
            {
                case "SelectivityModules":
                    InitializeModules(model, element);
                    break;

                default:
                    throw new SitopAccessoryConfiguratorException(
                        "Tried to create list element for unknown list type."
                    );
            }
        }

        private void InitializeModules(
            IGraph model,
            UserSelectionConfiguratorListElement element
        )
        {
            // These two child names are what StructureHelper.GetModuleMlfbOption and
            // GetModuleCountOption look up on each element.
            UserSelectionConfiguratorCompositionHelper.AddOptionString(
                model,
                "ModuleMlfb",
                element,
                this,
                false
            );
            // ModuleCount is bounded by Constants.MinModulesCount and Constants.MaxModulesCount.
            // SitopHelper.UpdateModules sets it to 0 when a module's article changes or when it
            // has no count.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(
                model,
                "ModuleCount",
                element,
                this,
                Constants.MinModulesCount,
                Constants.MaxModulesCount,
                false
            );
        }
    }
}
