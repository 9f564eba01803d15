/*
 * Popup view model that shows a compare area for a list of article numbers and closes itself when
 * the user picks one. Each Refresh disposes the previous area and builds a new one from
 * IUserSelectionService. The new area gets a callback that closes the popup with the Action state
 * and the chosen article number as the result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cyravex.Base.AppComponents;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels.Popups
{
	public class TechnicalCompareViewModel : BasePopupViewModel
	{
		private readonly IUserSelectionService _userSelectionService;

		private ITechnicalCompareArea _compareArea;

		public TechnicalCompareViewModel(IUserSelectionService userSelectionService)
		{
			_userSelectionService = userSelectionService;
		}

		public ITechnicalCompareArea CompareArea
		{
			get
			{
				return _compareArea;
			}
			set
			{
				_compareArea = value;
				RaisePropertyChanged(() => CompareArea);
			}
		}

		private void ArticleSelectedAction(string mlfb)
		{
			// The article number becomes the popup's result info, which the caller reads after the
			// popup closes.
			ClosePopup(PopupCloseStates.Action, mlfb);
		}

		private void CleanUp()
		{
			CompareArea?.Dispose();
			CompareArea = null;
		}

		private void DefineCompareArea()
		{
			CleanUp();
			// FromCurrentSynchronizationContext throws InvalidOperationException when no
			// synchronization context is current, so this must run on a thread that has one, such
			// as the UI thread.
			CompareArea = _userSelectionService.GetTechnicalCompareArea(true, new object[] { TaskScheduler.FromCurrentSynchronizationContext(), TechnicalCompareOptions.SelectArticle }, ArticleSelectedAction);
		}

		public override void Dispose()
		{
			// CleanUp then disposes the compare area.
			base.Dispose();
			CleanUp();
		}

		public void Refresh(IEnumerable<string> mlfbsToCompare)
		{
			base.Refresh();
			DefineCompareArea();
			// ToList throws ArgumentNullException for a null list. The extra list passed is always
			// empty.
			CompareArea?.Refresh(mlfbsToCompare.ToList(), new List<string>(), resetAll: false, ignoreProductGroups: false);
		}
	}
}
