namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels
{
   using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
   using Cyravex.Windows.Prism;
   using Cyravex.Windows.Prism.Popup;
   using Microsoft.Practices.Prism.Commands;

   /// <summary>
   ///   Wrapper around the popupservice for Catalogpresenter-Control.
   /// </summary>
   public class PopupServiceWrapperViewModel : BasePopupViewModel
   {
      /// <summary>Initializes a new instance of the <see cref="PopupServiceWrapperViewModel" /> class.</summary>
      /// <param name="popupTitleId">popup-title</param>
      /// <param name="catalogPresenter">catalog-presenter with indepth view for catalogitem</param>
      public PopupServiceWrapperViewModel(string popupTitleId, ICatalogPresenter catalogPresenter)
      {
         PopupTitleId = popupTitleId;
         Content = catalogPresenter;

         // The presenter's events drive the popup's close; each handler detaches both
         // subscriptions so only the first of finish or cancel closes the popup.
         Content.CatalogFinished += OnCatalogFinished;
         Content.CatalogCanceled += OnCatalogCanceled;
      }

      /// <summary>Gets result from catalog.</summary>
      public CatalogResult CatalogResult { get; private set; }

      /// <summary>Gets catalog-presenter with indepth view of catalogitems.</summary>
      public ICatalogPresenter Content { get; }

      /// <summary>Gets popup-title of catalogpopup.</summary>
      public string PopupTitleId { get; }

      /// <summary>Called when Catalogpresenter raises the <see cref="ICatalogPresenter.CatalogCanceled" /> event.</summary>
      private void OnCatalogCanceled()
      {
         // Both handlers are removed before closing, so a later event from the same presenter
         // cannot close the popup a second time.
         Content.CatalogFinished -= OnCatalogFinished;
         Content.CatalogCanceled -= OnCatalogCanceled;
         // A cancel leaves a null result, which callers read as no selection.
         CatalogResult = null;
         ClosePopup(PopupCloseStates.AbortTask);
      }

      /// <summary>Called when Catalogpresenter raises the <see cref="ICatalogPresenter.CatalogFinished" /> event.</summary>
      /// <param name="catalogResult">result of catalog(popup-window)-process</param>
      private void OnCatalogFinished(CatalogResult catalogResult)
      {
         Content.CatalogFinished -= OnCatalogFinished;
         Content.CatalogCanceled -= OnCatalogCanceled;
         CatalogResult = catalogResult;
         // The result is passed to the popup service as the close payload; ShowPopup reads it back
         // from ResultInfos.
         ClosePopup(PopupCloseStates.Confirm, CatalogResult);
      }

      /// <summary>Refreshes this instance.</summary>
      public override void Refresh()
      {
         // Base state is refreshed before the presenter, while Reset runs in the reverse order.
         base.Refresh();

         Content.Refresh();
      }

      /// <summary>Resets this instance.</summary>
      public override void Reset()
      {
         Content.Reset();
         // The presenter is reset before the base, the mirror of the order used in Refresh.
         base.Reset();
      }
   }
}
