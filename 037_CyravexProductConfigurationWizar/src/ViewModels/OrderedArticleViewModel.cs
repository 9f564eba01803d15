namespace Cyravex.Product.ConfigurationWizard.ViewModels
{
	#region namespaces

	using System.Collections.Generic;

	using Cyravex.Business.Model;
	using Cyravex.Windows.Prism;

	#endregion

	/// <summary>
	/// One line of the wizard's article list: an order number with the articles that carry it.
	/// </summary>
	public class OrderedArticleViewModel : ViewModelBase
	{
		#region constructor...

		public OrderedArticleViewModel(string mlfb, IEnumerable<IArticle> articles)
		{
			this.Mlfb = mlfb;
			this.Articles = articles;
		}

		#endregion

		#region properties

		public IEnumerable<IArticle> Articles { get; private set; }

		public string Mlfb { get; private set; }

		#endregion
	}
}
