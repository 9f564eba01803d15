/*
 * Ties one area of a graphic option to the configuration wizard. When the area becomes selected,
 * the edit is sent to the wizard service against the product definition graph, and the returned
 * articles are applied to the model.
 */
namespace Cyravex.Product.ConfigurationWizard.ViewModels
{
	#region namespaces

	using System.Collections.Generic;

	using Cyravex.Business.Model;
	using Cyravex.Product.ConfigurationWizard.Core;

	#endregion

	/// <summary>
	/// One choosable area of a graphic option.
	/// </summary>
	public class GraphicAreaViewModel : ListValueViewModel
	{
		#region fields

		private readonly ConfigurationWizardModel _configurationWizardModel;
		private readonly IBusinessObject _parentOption;

		#endregion

		#region constructor...

		public GraphicAreaViewModel(ConfigurationWizardModel configurationWizardModel, IBusinessObject graphicArea, IBusinessObject parentOption)
			: base(configurationWizardModel, graphicArea, parentOption)
		{
			this._configurationWizardModel = configurationWizardModel;
			this._parentOption = parentOption;
		}

		#endregion

		#region methods...

		/// <summary>
		/// Only choosing an area is written; leaving one is not.
		/// </summary>
		protected override void ChangedOptionListValueState()
		{
			if (!this.IsSelected)
			{
				return;
			}

			// Edits the parent option with this area's list value, and the articles returned are
			// passed together with that same value to ApplyOptionEdit.
			IEnumerable<IArticle> articles = this._configurationWizardModel.ConfigurationWizardService.EditOption(
				this._configurationWizardModel.ProductDefinitionGraph, this._parentOption, this.OptionListValue, true, 0);
			this._configurationWizardModel.ApplyOptionEdit(this.OptionListValue, articles);
		}

		#endregion
	}
}
