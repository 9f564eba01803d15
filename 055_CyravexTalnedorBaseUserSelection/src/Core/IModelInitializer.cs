using System.Collections.Generic;
using Cyravex.Business.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Core
{
    /// <summary>
    /// Knows the structure of one configurator: what a new list element holds, what clearing an
    /// element means and which view model shows a list element.
    /// </summary>
    public interface IModelInitializer
    {
        void ClearSelection(IGraph model, UserSelectionConfiguratorBusinessObject element);

        /// <summary>
        /// Tree-id/value pairs read from a device stored by an older version.
        /// </summary>
        IEnumerable<KeyValuePair<string, string>> ConvertOldProjectDevice(IBusinessObject identifiable);

        ListElementViewModel CreateNewListElementViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel);

        int GetDefaultElementCount();

        void InitializeListElement(IGraph model, UserSelectionConfiguratorList list, UserSelectionConfiguratorListElement element);
    }
}
