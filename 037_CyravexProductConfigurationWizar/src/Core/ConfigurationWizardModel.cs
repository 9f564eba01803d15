namespace Cyravex.Product.ConfigurationWizard.Core
{
	#region namespaces

	using System.Collections.Generic;

	using Cyravex.Base.Services;
	using Cyravex.Business.Model;
	using Cyravex.Graph;

	#endregion

	/// <summary>
	/// State of one wizard run shared by all its view models: the service, the product definition
	/// graph, the business object the articles are built for and the mode of the run.
	/// </summary>
	public class ConfigurationWizardModel
	{
		#region constructor...

		public ConfigurationWizardModel(IConfigurationWizardService configurationWizardService, IXGraph productDefinitionGraph,
		                                IBusinessObject selectedBusinessObject, string wizzardType, bool isAssistent)
		{
			this.ConfigurationWizardService = configurationWizardService;
			this.ProductDefinitionGraph = productDefinitionGraph;
			this.SelectedBusinessObject = selectedBusinessObject;
			this.WizzardType = wizzardType;
			this.IsAssistent = isAssistent;
		}

		#endregion

		#region properties

		public IConfigurationWizardService ConfigurationWizardService { get; private set; }

		/// <summary>
		/// Set by an option edit before the articles are rebuilt, so the tracking update that follows
		/// does not copy the selection back from the business object; the master clears it again.
		/// </summary>
		public bool GraphChangedByOption { get; set; }

		public bool IsAssistent { get; private set; }

		public IXGraph ProductDefinitionGraph { get; private set; }

		public IBusinessObject SelectedBusinessObject { get; private set; }

		public string WizzardType { get; private set; }

		#endregion

		#region methods...

		/// <summary>
		/// Follows an option edit: in assistent mode only the change is announced; otherwise the
		/// articles are built for the selected business object, once graph and object are known.
		/// </summary>
		public void ApplyOptionEdit(IBusinessObject editedObject, IEnumerable<IArticle> articles)
		{
			if (this.IsAssistent)
			{
				ConfigurationWizardHelper.RaiseOptionChanged(editedObject);
				return;
			}

			if (this.ProductDefinitionGraph == null || this.SelectedBusinessObject == null)
			{
				return;
			}

			this.GraphChangedByOption = true;
			this.ConfigurationWizardService.CreateArticle(this.ProductDefinitionGraph, articles, this.SelectedBusinessObject);
		}

		#endregion
	}
}
