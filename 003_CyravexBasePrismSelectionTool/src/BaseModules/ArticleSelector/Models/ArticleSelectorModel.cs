/*
 * Holds the shared state of the article selector: the current device, the catalog device type, the
 * current article, the article count and the MLFB picked in the summary, plus the meta infos it
 * was built with. View models read and write these properties and listen to the three events to
 * follow each other's changes. ArticleTreeSearchViewModel, for example, starts a search when
 * SelectedSummaryMlfbChanged fires.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.ValueObjects;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.Models
{
	public class ArticleSelectorModel
	{

		#region Eventhandler

		public delegate void ArticleCountInIdentifiableChangedEventHandler( int oldCount, int newCount );

		public delegate void CurrentArticleChangedEventHandler( CatalogItem catalogItem );

		public delegate void SelectedSummaryMlfbChangedEventHandler( string mlfb );

		/// <summary>
		/// Event, informing that the article count of the current identifiable has changed.
		/// </summary>
		public event ArticleCountInIdentifiableChangedEventHandler ArticleCountInIdentifiableChanged;

		/// <summary>
		/// event informing about the changing of the current article
		/// </summary>
		public event CurrentArticleChangedEventHandler CurrentArticleChanged;

		public event SelectedSummaryMlfbChangedEventHandler SelectedSummaryMlfbChanged;
		#endregion

		public ArticleSelectorModel( ArticleSelectorMetaInfos metaInfos )
		{
			MetaInfos = metaInfos;
		}

		/// <summary>
		/// Anzahl der Artikel im aktuellen Knoten. 
		/// </summary>
		public int ArticleCountInIdentifier
		{
			get { return _articleCountInIdentifiable; }
			set
			{
				// The old value is kept so handlers receive both; setting the same count, for
				// example 5 to 5, stores it but raises nothing.
				int oldValue = _articleCountInIdentifiable;
				_articleCountInIdentifiable = value;
				if( oldValue != value )
				{
					OnArticleCountChanged( oldValue, value );
				}
			}
		}

		public CatalogItem CurrentArticle
		{
			get { return _currentArticle; }
			set
			{
				// Unlike the other two setters this one has no equality check, so assigning the
				// same article raises CurrentArticleChanged again.
				_currentArticle = value;

				OnArticleChanged( _currentArticle );
			}
		}

		public Device CurrentDevice { get; set; }

        public string CurrentCatalogDeviceType { get; set; }

		public ArticleSelectorMetaInfos MetaInfos { get; private set; }

		public string SelectedSummaryArticleMlfb
		{
			get { return _selectedSummaryArticleMlfb; }
			set
			{
				// Equal strings return early, so the event fires only on a real change; null and
				// empty count as different values.
				if( value == _selectedSummaryArticleMlfb )
				{
					return;
				}
				_selectedSummaryArticleMlfb = value;
				OnSelectedSummaryMlfb( _selectedSummaryArticleMlfb );
			}
		}


		private void OnArticleChanged( CatalogItem catalogItem )
		{
			// The handler is copied to a local before the null test, so a subscriber removed in
			// between cannot turn the call into a null invocation; the other two raisers work the
			// same way.
			CurrentArticleChangedEventHandler handler = CurrentArticleChanged;
			if( null != handler ) handler( catalogItem );
		}

		private void OnArticleCountChanged( int oldValue, int newValue )
		{
			ArticleCountInIdentifiableChangedEventHandler handler = ArticleCountInIdentifiableChanged;
			if( null != handler ) handler( oldValue, newValue );
		}

		private void OnSelectedSummaryMlfb( string mlfb )
		{
			SelectedSummaryMlfbChangedEventHandler handler = SelectedSummaryMlfbChanged;
			if( handler != null ) handler( mlfb );
		}

		public void Reset()
		{
			// Only drops the price-change subscribers held by MetaInfos; the properties of this
			// model keep their values.
			MetaInfos.Reset();
		}

		private int _articleCountInIdentifiable;

		private CatalogItem _currentArticle;

		private string _selectedSummaryArticleMlfb;
	}
}
