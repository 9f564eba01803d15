namespace Cyravex.Product.ConfigurationWizard.ViewModels
{
	#region namespaces

	using System;
	using System.Collections.Generic;

	using Cyravex.Business.Model;
	using Cyravex.Product.ConfigurationWizard.Core;

	#endregion

	/// <summary>
	/// One choosable article of an article option, with the quantity ordered of it.
	/// </summary>
	public class ArticleValueViewModel : ListValueViewModel
	{
		#region fields

		private ConfigurationWizardModel _configurationWizardModel;
		private IBusinessObject _parentOption;

		#endregion

		#region constructor...

		/// <summary>
		/// The quantity starts from the graph; the empty item (no value) has none.
		/// </summary>
		public ArticleValueViewModel(ConfigurationWizardModel configurationWizardModel, IBusinessObject articleOptionValue, IBusinessObject parentOption)
			: base(configurationWizardModel, articleOptionValue, parentOption)
		{
			this._configurationWizardModel = configurationWizardModel;
			this._parentOption = parentOption;
			if (articleOptionValue != null)
			{
				this._valueCount = configurationWizardModel.ConfigurationWizardService.GetArticleCount(
					configurationWizardModel.ProductDefinitionGraph, articleOptionValue);
			}

			this.ValueCountChanged += this.OnValueCountChanged;
		}

		#endregion

		#region properties

		public IBusinessObject ArticleOptionValue
		{
			get { return this.OptionListValue; }
		}

		#endregion

		#region methods...

		/// <summary>
		/// Sends the quantity the selection mode gives: Single 1 (0 for the empty item), SingleCount
		/// the count but at least 1, MultiCount the count as it stands, Multi 1; each 0 when not
		/// selected, except MultiCount.
		/// </summary>
		protected override void ChangedOptionListValueState()
		{
			if (this._parentOption == null)
			{
				return;
			}

			int itemCount;
			string selectionMode = ConfigurationWizardHelper.GetSelectionMode(this._parentOption);
			switch (selectionMode)
			{
				case OptionSelectionModes.Single:
					itemCount = this.IsSelected && this.ArticleOptionValue != null ? 1 : 0;
					break;
				case OptionSelectionModes.SingleCount:
					itemCount = this.IsSelected ? Math.Max(1, this.ValueCount) : 0;
					break;
				case OptionSelectionModes.MultiCount:
					itemCount = this.ValueCount;
					break;
				case OptionSelectionModes.Multi:
					itemCount = this.IsSelected ? 1 : 0;
					break;
				default:
					throw new ConfigurationWizardException("unknown selection mode of article option: " + selectionMode);
			}

			IEnumerable<IArticle> articles = this._configurationWizardModel.ConfigurationWizardService.EditOption(
				this._configurationWizardModel.ProductDefinitionGraph, this._parentOption, this.ArticleOptionValue, this.IsSelected, itemCount);
			this._configurationWizardModel.ApplyOptionEdit(this.ArticleOptionValue, articles);
		}

		public override void Dispose()
		{
			this.ValueCountChanged -= this.OnValueCountChanged;
			base.Dispose();
			this._configurationWizardModel = null;
			this._parentOption = null;
		}

		/// <summary>
		/// A new quantity of the chosen article is sent again; one of another article chooses it.
		/// </summary>
		private void OnValueCountChanged(int newCount)
		{
			if (this.IsSelected)
			{
				this.ChangedOptionListValueState();
				return;
			}

			this.IsSelected = true;
		}

		#endregion
	}
}
