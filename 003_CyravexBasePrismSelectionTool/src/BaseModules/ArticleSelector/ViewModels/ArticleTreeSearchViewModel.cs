/*
 * Steps up and down through catalog search results for the article tree. A new search text queries
 * ProductService.GetSearchCatalogItemResult for the model's CurrentCatalogDeviceType and jumps to
 * the first or last hit, while repeating the same text moves to the next or previous hit, wrapping
 * at both ends. Every move raises PropertyChanged with the CurrentCatalogPositionChanged name,
 * which ArticleTreeViewModel answers by selecting that position in its tree or, if it is absent,
 * by calling RemoveNonUsedCatalogPosition and SelectCatalogPosition to skip it. Choosing an MLFB
 * in the summary also runs a downward search.
 */
using System.Collections.Generic;
using System.Globalization;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.Models;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.ViewModels
{
	public class ArticleTreeSearchViewModel : ViewModelBase
	{
		#region event's

		/// <summary>
		/// This is used as a PropertyChanged name rather than as the name of a real property, so
		/// listeners must compare against this constant.
		/// </summary>
		public const string CurrentCatalogPositionChanged = "CurrentCatalogPositionChanged";

		#endregion

		#region c'tor

		public ArticleTreeSearchViewModel( ArticleSelectorModel articleSelectorModel )
		{
			_articleSelectorModel = articleSelectorModel;
			_articleSelectorModel.SelectedSummaryMlfbChanged += OnSelectedSummaryMlfbChanged;
			CreateCommands();
		}

		#endregion

		#region properties

		public string CurrentCatalogPosition
		{
			get { return _currentCatalogPosition; }
		}

		public string SearchBoxText
		{
			get { return _searchBoxText; }
			set
			{
				_searchBoxText = value;
				// Both commands decide CanExecute from the box text, not from their parameter, so
				// both are re-queried on each change.
				StartSearchDown.RaiseCanExecuteChanged();
				StartSearchUp.RaiseCanExecuteChanged();
			}
		}

		public DelegateCommand<string> StartSearchDown { get; set; }

		public DelegateCommand<string> StartSearchUp { get; set; }

		#endregion

		#region help methods

		private void CreateCommands()
		{
			StartSearchDown = new DelegateCommand<string>( OnStartSearchDownExecute, OnStartSearchDownCanExecute );
			StartSearchUp = new DelegateCommand<string>( OnStartSearchUpExecute, OnStartSearchUpCanExecute );
		}

		private void OnSelectedSummaryMlfbChanged( string mlfb )
		{
			if( string.IsNullOrEmpty( mlfb ) )
			{
				return;
			}
			// The summary MLFB is used as the search text, and Wait blocks the caller until the
			// command's task completes.
			StartSearchDown.Execute( mlfb ).Wait();
		}

		private bool OnStartSearchDownCanExecute( string text )
		{
			return !string.IsNullOrEmpty( _searchBoxText );
		}

		private void OnStartSearchDownExecute( string text )
		{
			if( !string.IsNullOrEmpty( text ) )
			{
				// Only a changed text queries the service again; the same text reuses the cached
				// list and just advances.
				if( text != _currentSearchText )
				{
					_currentSearchText = text;
					_searchResultOfCatalogPositions =
						_articleSelectorModel.MetaInfos.ProductService.GetSearchCatalogItemResult(
								_articleSelectorModel.CurrentCatalogDeviceType,
								text,
								CultureInfo.CurrentCulture );
					if( _searchResultOfCatalogPositions.Count > 0 )
					{
						_currentCatalogPosition = _searchResultOfCatalogPositions[0];
					}
				}
				else
				{
					if( _searchResultOfCatalogPositions.Count > 0 )
					{
						// IndexOf gives -1 when the current position is not in the list, so the
						// step starts at the first hit. Example with 3 hits: a current index of 2
						// gives 3, which equals Count and wraps to index 0.
						int index = _searchResultOfCatalogPositions.IndexOf( _currentCatalogPosition ) + 1;
						_currentCatalogPosition = index == _searchResultOfCatalogPositions.Count
																? _searchResultOfCatalogPositions[0]
																: _searchResultOfCatalogPositions[index];
					}
				}

				// The direction is recorded only when a position is set, so SelectCatalogPosition
				// knows which neighbour to choose after a skip.
				if( !string.IsNullOrEmpty( _currentCatalogPosition ) )
				{
					_searchDirection = Down;
					OnPropertyChanged( CurrentCatalogPositionChanged );
				}
			}
			else
			{
				// Clearing the remembered text makes the next non-empty search query the service
				// again, even with the previous text.
				_currentSearchText = string.Empty;
			}
		}

		private bool OnStartSearchUpCanExecute( string text )
		{
			return !string.IsNullOrEmpty( _searchBoxText );
		}

		private void OnStartSearchUpExecute( string text )
		{
			if( !string.IsNullOrEmpty( text ) )
			{
				if( text != _currentSearchText )
				{
					_currentSearchText = text;
					_searchResultOfCatalogPositions =
						_articleSelectorModel.MetaInfos.ProductService.GetSearchCatalogItemResult(
								_articleSelectorModel.CurrentCatalogDeviceType,
								text,
								CultureInfo.CurrentCulture );
					if( _searchResultOfCatalogPositions.Count > 0 )
					{
						_currentCatalogPosition = _searchResultOfCatalogPositions[_searchResultOfCatalogPositions.Count - 1];
					}
				}
				else
				{
					if( _searchResultOfCatalogPositions.Count > 0 )
					{
						// Example with 3 hits: a current index of 0 gives -1 and wraps to the last
						// hit at index 2; a position not in the list gives -2 and also lands on
						// the last hit.
						int index = _searchResultOfCatalogPositions.IndexOf( _currentCatalogPosition ) - 1;
						_currentCatalogPosition = index < 0
																? _searchResultOfCatalogPositions[_searchResultOfCatalogPositions.Count - 1]
																: _searchResultOfCatalogPositions[index];
					}
				}

				if( !string.IsNullOrEmpty( _currentCatalogPosition ) )
				{
					_searchDirection = Up;
					OnPropertyChanged( CurrentCatalogPositionChanged );
				}
			}
			else
			{
				_currentSearchText = string.Empty;
			}
		}

		/// <summary>
		/// Returns the index the removed position had, which after Remove is the index of the entry
		/// that followed it; a position not in the list returns 0 and leaves the list unchanged.
		/// </summary>
		public int RemoveNonUsedCatalogPosition( string position )
		{
			if( _searchResultOfCatalogPositions.Contains( position ) )
			{
				int result = _searchResultOfCatalogPositions.IndexOf( position );
				_searchResultOfCatalogPositions.Remove( position );
				return result;
			}
			return 0;
		}

		public override void Reset()
		{
			// After unsubscribing, model events no longer call into this instance; with
			// _searchDirection null afterwards, SelectCatalogPosition matches neither case.
			StartSearchDown = null;
			StartSearchUp = null;
			if( _articleSelectorModel != null )
				_articleSelectorModel.SelectedSummaryMlfbChanged -= OnSelectedSummaryMlfbChanged;
			_articleSelectorModel = null;
			_searchBoxText = null;
			_currentCatalogPosition = null;
			_currentSearchText = null;
			_searchDirection = null;
			_searchResultOfCatalogPositions = null;
		}

		public void SelectCatalogPosition( int index )
		{
			// With no hits left there is nothing to select, which ends the skip loop driven by
			// ArticleTreeViewModel.
			if( _searchResultOfCatalogPositions.Count < 1 )
			{
				return;
			}
			switch( _searchDirection )
			{
				case Up:
					// Up goes to the entry before the removed one. Example: a removal at index 0
					// wraps to the last entry, and a removal at index 2 selects index 1.
					if( index - 1 < 0 )
					{
						_currentCatalogPosition = _searchResultOfCatalogPositions[_searchResultOfCatalogPositions.Count - 1];
						OnPropertyChanged( CurrentCatalogPositionChanged );
						break;
					}
					_currentCatalogPosition = _searchResultOfCatalogPositions[index - 1];
					OnPropertyChanged( CurrentCatalogPositionChanged );
					break;
				case Down:
					// Down keeps the index, which now points at the entry after the removed one,
					// and the modulo wraps past the end. Example: with 3 entries left, index 3
					// gives 0.
					int searchIndex = index % _searchResultOfCatalogPositions.Count;
					_currentCatalogPosition = _searchResultOfCatalogPositions[searchIndex];
					OnPropertyChanged( CurrentCatalogPositionChanged );
					break;
			}
		}
		#endregion

		#region help fields

		private const string Down = "Down";
		private const string Up = "Up";
		private ArticleSelectorModel _articleSelectorModel;
		private string _currentCatalogPosition;
		private string _currentSearchText;
		private string _searchBoxText;
		private string _searchDirection;
		private List<string> _searchResultOfCatalogPositions;
		#endregion
	}
}
