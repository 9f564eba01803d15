/*
 * Declares what the configurator view models call on the engine: the graph model with its
 * initializer and text and locale components, and reading pages, composition children and list
 * elements. It also covers adding and removing list elements, transactions, prices, and requests
 * for popups, edit areas, waiting popups and technical compares. Some request methods take the
 * same arguments an event carries, such as OpenPopup with OpenPopupRequested and
 * RequestTechnicalCompare with TechnicalCompareRequested.
 */
using System;
using System.Collections.Generic;
using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.Prism.ViewModels;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Core
{
    /// <summary>
    /// The configurator engine as seen by the view models: the option model, list editing,
    /// transactions, prices and the requests for popups, edit areas and technical compares.
    /// </summary>
    public interface IUserSelectionConfiguratorCore
    {
        event Action AvailableProjectsChanged;
        event Action CurrentIdentifiableRemoved;
        event Action CurrentIdentifiableUpdated;
        event Action<BaseEditAreaViewModel> EditAreaChanged;
        event Action ModelChanged;
        event Action<BasePopupViewModel, Action<BasePopupViewModel, PopupCloseStates>> OpenPopupRequested;
        event Action PricesUpdated;
        event Action PricesVisibilityChanged;
        event Action<IEnumerable<string>, Action<string>> TechnicalCompareRequested;

        bool CanGetPrices { get; }

        ILocaleAppComponent LocaleAppComponent { get; }

        IGraph Model { get; }

        IModelInitializer ModelInitializer { get; }

        ITextAppComponent TextAppComponent { get; }

        UserSelectionConfiguratorListElement AddNewListElement(UserSelectionConfiguratorList list);

        void CloseEditArea();

        void CloseTransaction();

        /// <summary>
        /// CompositionViewModel adds each row returned here to its collection and only then
        /// refreshes it.
        /// </summary>
        ListElementViewModel CreateNewListElementViewModel(UserSelectionConfiguratorListElement listElementModel);

        /// <summary>
        /// CompositionViewModel builds its rows in the order this sequence returns the elements.
        /// </summary>
        IEnumerable<UserSelectionConfiguratorListElement> GetChildren(UserSelectionConfiguratorList list);

        /// <summary>
        /// Callers cast the result to the option type they expect, so a child of that name must
        /// have that type or the cast throws.
        /// </summary>
        UserSelectionConfiguratorBusinessObject GetCompositionChild(UserSelectionConfiguratorComposition composition, string name);

        Device GetCurrentDevice();

        UserSelectionConfiguratorComposition GetPage(string name);

        UserSelectionConfiguratorList GetParentList(UserSelectionConfiguratorListElement listElement);

        CommercialData GetPrice(string articleNumber);

        void OpenPopup(BasePopupViewModel popup, Action<BasePopupViewModel, PopupCloseStates> onPopupClosed);

        void OpenTransaction();

        void RemoveListElement(UserSelectionConfiguratorListElement element);

        void RequestPrices(IEnumerable<string> articleNumbers);

        void RequestTechnicalCompare(IEnumerable<string> mlfbsToCompare, Action<string> articleSelectedAction);

        void Reset();

        void ShowEditArea(BaseEditAreaViewModel editAreaViewModel);

        void StartWaitingPopup(string titleId, string textId);

        void StopWaitingPopup();

        void UpdateListCount(UserSelectionConfiguratorList list, int count);
    }
}
