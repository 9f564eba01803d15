/*
 * Implements the model initializer for the runtime-options selection graph, where clearing an
 * element means dispatching on its concrete type. A list is resized to the default element count
 * through UserSelectionConfiguratorListHelper.UpdateCount, with this initializer passed along.
 * That count is zero, so clearing leaves the list empty. Optional string, int, double and bool
 * elements simply have their value cleared. Converting old project devices yields no pairs.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using System;
using Cyravex.Business.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RuntimeOptions.Core
{
    public class RuntimeOptionModelInitializer : IModelInitializer
    {
        private void ClearList(IGraph model, UserSelectionConfiguratorList element)
        {
            int defaultCount = GetDefaultElementCount();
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
            element.ClearValue();
        }

        private static void ClearOptionalString(UserSelectionConfiguratorOptionalString element)
        {
            element.ClearValue();
        }

        public void ClearSelection(IGraph model, UserSelectionConfiguratorBusinessObject element)
        {
            // Checks run in order and stop at the first match. An element of none of these types,
            // or a null element, is left unchanged because an is test on null is false.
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

            if (element is UserSelectionConfiguratorOptionalDouble)
            {
                ClearOptionalDouble(element as UserSelectionConfiguratorOptionalDouble);
                return;
            }

            if (element is UserSelectionConfiguratorOptionalBool)
            {
                ClearOptionalBool(element as UserSelectionConfiguratorOptionalBool);
            }
        }

        public IEnumerable<KeyValuePair<string, string>> ConvertOldProjectDevice(IBusinessObject identifiable)
        {
            // An iterator with only yield break, so callers always get an empty sequence of
            // key/value pairs.
            yield break;
        }

        public ListElementViewModel CreateNewListElementViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Used by ClearList. Zero means clearing a list removes all of its elements.
        /// </summary>
        public int GetDefaultElementCount()
        {
            return 0;
        }

        public void InitializeListElement(IGraph model, UserSelectionConfiguratorList list, UserSelectionConfiguratorListElement element)
        {
            throw new NotImplementedException();
        }
    }
}
