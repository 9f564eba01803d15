/*
 * Wraps an ArticleValueViewModel together with a selection flag, and reports each change of the
 * flag both as a property change and through the SelectionStateChanged event.
 */
using Cyravex.Windows.Prism;

namespace Cyravex.Product.ConfigurationWizard.ViewModels.AdditionalInformations
{
	#region namespaces

	using System;

	#endregion

	public class ArticleChoiceViewModel : ViewModelBase
	{
		#region fields

		private bool _isSelected;

		#endregion

		#region constructor...

		public ArticleChoiceViewModel(ArticleValueViewModel articleValueViewModel, bool isSelected)
		{
			this.ArticleValueViewModel = articleValueViewModel;
			// This goes through the property, but no handler can be attached yet, so
			// SelectionStateChanged never fires from here.
			this.SelectionState = isSelected;
		}

		#endregion

		#region properties

		public ArticleValueViewModel ArticleValueViewModel { get; private set; }

		public bool SelectionState
		{
			get { return this._isSelected; }
			set
			{
				if (value.Equals(this._isSelected))
				{
					return;
				}

				this._isSelected = value;

				this.RaisePropertyChanged(() => this.SelectionState);

				// Handlers run after the property notification, and only when the value really
				// changed.
				if (this.SelectionStateChanged != null)
				{
					this.SelectionStateChanged(this);
				}
			}
		}

		#endregion

		#region events...

		public event Action<ArticleChoiceViewModel> SelectionStateChanged;

		#endregion
	}
}
