/*
 * Hosts the technical comparison of the articles offered by one article option. Refresh builds a
 * fresh compare area from the model's service, fills it with the internal names of the option's
 * visible article values, and only then creates the close command. When the area reports a chosen
 * article, ArticleSelectedAction finds the matching list value and hands it to
 * ConfigurationWizardHelper's close call, while the close command sends null instead. CleanUp
 * disposes the area and drops the command, both before each rebuild and on Dispose.
 */
namespace Cyravex.Product.ConfigurationWizard.ViewModels.AdditionalInformations
{
	#region namespaces

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;

	using Cyravex.Base.AppComponents;
	using Cyravex.Product.ConfigurationWizard.Core;
	using Cyravex.Windows.Prism;

	using Microsoft.Practices.Prism.Commands;

	#endregion

	public class TechnicalCompareWrapperViewModel : ViewModelBase
	{
		#region fields

		private readonly ConfigurationWizardModel _configurationWizardModel;
		private readonly OptionViewModel _articleOptionViewModel;
		private ITechnicalCompareArea _compareArea;

		#endregion

		#region constructor.

		public TechnicalCompareWrapperViewModel(ConfigurationWizardModel configurationWizardModel, object information)
		{
			this._configurationWizardModel = configurationWizardModel;
			// The information must be an OptionViewModel whose OptionType equals
			// OptionShortTypes.Article. Otherwise ConfigurationWizardException is thrown before
			// Refresh creates any compare area.
			OptionViewModel optionViewModel = information as OptionViewModel;
			if (optionViewModel == null)
			{
				throw new ConfigurationWizardException("No information available to display");
			}
			if (optionViewModel.OptionType != OptionShortTypes.Article)
			{
				throw new ConfigurationWizardException("the option has no relation to articles.");
			}
			this._articleOptionViewModel = optionViewModel;

			this.Refresh();
		}

		#endregion

		#region properties

		public DelegateCommand CloseTechnicalCompareCommand { get; set; }

		public ITechnicalCompareArea CompareArea
		{
			get { return this._compareArea; }
			set
			{
				this._compareArea = value;
				this.RaisePropertyChanged(() => this.CompareArea);
			}
		}

		#endregion

		#region methods...

		private void ArticleSelectedAction(string selectedMlfb)
		{
			// Yields null when no list value carries that internal name, and that null is passed
			// on as the selection.
			ValueViewModel selection =
				this._articleOptionViewModel.OptionListValues.FirstOrDefault(olv => olv.OptionInternalName == selectedMlfb);

			ConfigurationWizardHelper.RaiseCloseAdditionalInfo(
				ConfigurationWizardConstants.AdditionalInfoTypes.TechnicalCompare, selection);
		}

		private void CleanUp()
		{
			if (this.CompareArea != null)
			{
				this.CompareArea.Dispose();
			}
			this.CompareArea = null;

			this.CloseTechnicalCompareCommand = null;
		}

		private void DefineCompareArea()
		{
			this.CleanUp();

			// TaskScheduler.FromCurrentSynchronizationContext throws InvalidOperationException
			// when the current thread has no synchronization context. Refresh, and with it the
			// constructor, must therefore run on a thread that has one.
			this.CompareArea = this._configurationWizardModel.ConfigurationWizardService.GetTechnicalCompareArea(true,
			                                                                                                    new Object[]
				                                                                                                    {
					                                                                                                    TaskScheduler.
					                                                                                                    FromCurrentSynchronizationContext
					                                                                                                    (),
					                                                                                                    TechnicalCompareOptions
					                                                                                                    .ShowComparedArticleList
				                                                                                                    }, this.ArticleSelectedAction);
		}

		public override void Dispose()
		{
			base.Dispose();

			this.CleanUp();
		}

		private IEnumerable<string> GetAllArticles()
		{
			// Any element that is not an ArticleValueViewModel, including a null entry, makes this
			// check fail and throws. OptionListValues itself must not be null.
			if (
				!this._articleOptionViewModel.OptionListValues.All(
					optionValue => optionValue is ArticleValueViewModel))
			{
				throw new ConfigurationWizardException("Some non-ArticleValueViewModel found.");
			}
			// The query is lazy and runs only when Refresh calls ToList. It drops values whose
			// GetValue returns null and values that are not visible.
			return
				this._articleOptionViewModel.OptionListValues.Where(value => value != null && value.GetValue() != null).OfType
				<ArticleValueViewModel>().Where(vm => ConfigurationWizardHelper.GetVisibleStatus(vm.ArticleOptionValue))
				                         .Select(vm => vm.OptionInternalName);
		}

		private void OnCloseTechnicalCompareCommandExecute()
		{
			ConfigurationWizardHelper.RaiseCloseAdditionalInfo(
				ConfigurationWizardConstants.AdditionalInfoTypes.TechnicalCompare, null);
		}

		public override void Refresh()
		{
			base.Refresh();

			this.DefineCompareArea();

			// A null area also leaves CloseTechnicalCompareCommand null, because CleanUp cleared
			// it and RegisterCommands is skipped.
			if (this.CompareArea == null)
			{
				return;
			}

			IEnumerable<string> mlfbs = this.GetAllArticles();
			// The article list is the only argument with content: the second list is empty and
			// both flags are false.
			this.CompareArea.Refresh(mlfbs.ToList(), new List<string>(), false, false);

			this.RegisterCommands();
		}

		private void RegisterCommands()
		{
			this.CloseTechnicalCompareCommand = new DelegateCommand(this.OnCloseTechnicalCompareCommandExecute);
		}
		#endregion
	}
}
