/*
 * Resets configurator elements according to their runtime type and answers the engine's list
 * queries with fixed values. ClearSelection sends lists to ClearList, which updates them to the
 * count from GetDefaultElementCount. Optional string, int and bool options each go to their own
 * ClearValue call. The remaining members return an empty sequence, null or zero, or do nothing.
 */
using System.Collections.Generic;

using Cyravex.Business.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core
{
    public class SiriusPlantModelInitializer : IModelInitializer
    {
        #region Public

        #region Methods

        /// <summary>
        /// The type checks run in order from list to bool. An element that matches none of the four
        /// types, and also null, fails every is test and is left unchanged.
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
            else if (element is UserSelectionConfiguratorOptionalInt)
            {
                ClearOptionalInt(element as UserSelectionConfiguratorOptionalInt);
            }
            else if (element is UserSelectionConfiguratorOptionalBool)
            {
                ClearOptionalBool(element as UserSelectionConfiguratorOptionalBool);
            }
        }

        public IEnumerable<KeyValuePair<string, string>> ConvertOldProjectDevice(IBusinessObject identifiable)
        {
            yield break;
        }

        public ListElementViewModel CreateNewListElementViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
        {
            return null;
        }

        /// <summary>
        /// ClearList passes this value as the target count to UpdateCount.
        /// </summary>
        public int GetDefaultElementCount()
        {
            return 0;
        }

        public void InitializeListElement(IGraph model, UserSelectionConfiguratorList list, UserSelectionConfiguratorListElement element)
        {
        }

        #endregion

        #endregion

        #region Private

        /// <summary>
        /// GetDefaultElementCount returns 0, so a list holding three elements, for example, is
        /// updated to a count of 0. This initializer is also passed along to the helper.
        /// </summary>
        private void ClearList(IGraph model, UserSelectionConfiguratorList list)
        {
            int defaultElementCount = GetDefaultElementCount();
            UserSelectionConfiguratorListHelper.UpdateCount(model, list, defaultElementCount, this);
        }

        private static void ClearOptionalBool(UserSelectionConfiguratorOptionalBool option)
        {
            option.ClearValue();
        }

        private static void ClearOptionalInt(UserSelectionConfiguratorOptionalInt option)
        {
            option.ClearValue();
        }

        private void ClearOptionalString(UserSelectionConfiguratorOptionalString option)
        {
            option.ClearValue();
        }

        #endregion
    }
}
