/*
 * Supplies name and description text for one article number, looked up through the product service
 * in the locale component's current culture. The derived properties are computed anew on every
 * read. Setting Mlfb to a new value raises notifications for all four bound properties.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Cyravex.Base.Locale;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ViewModels
{
	public class ArticleChooserDetailsViewModel : ViewModelBase
	{
		#region Fields

		private readonly ILocaleAppComponent _localeAppComponent;
		private readonly IProductService _productService;
		private string _mlfb;

		#endregion

		#region Constructors

		public ArticleChooserDetailsViewModel(IProductService productService, ILocaleAppComponent localeAppComponent)
		{
			_productService = productService;
			_localeAppComponent = localeAppComponent;
		}

		#endregion

		#region Properties

		public string Description
		{
			get
			{
				if (string.IsNullOrEmpty(Mlfb))
				{
					return null;
				}

				// A specific description is preferred unless it is empty or merely repeats the
				// number, in which case the general description is returned.
				var productDescription = _productService.GetDescription(Mlfb, _localeAppComponent.CurrentCulture, "DescriptionSpecific");
				if (!string.IsNullOrEmpty(productDescription) && productDescription != Mlfb)
				{
					return productDescription;
				}
				return _productService.GetDescription(Mlfb, _localeAppComponent.CurrentCulture);
			}
		}

		public bool HasDescription
		{
			get
			{
				// This is false when the description only echoes the article number, for example a
				// product whose stored description is its own number.
				return !string.IsNullOrEmpty(Description) &&
					   Mlfb != Description;
			}
		}

		public string Mlfb
		{
			get { return _mlfb; }

			set
			{
				// An unchanged value returns early, so no change notifications fire.
				if (value == _mlfb)
				{
					return;
				}

				_mlfb = value;

				RaisePropertyChanged(() => Mlfb);
				RaisePropertyChanged(() => Name);
				RaisePropertyChanged(() => Description);
				RaisePropertyChanged(() => HasDescription);
			}
		}

		public string Name
		{
			get { return !string.IsNullOrEmpty(Mlfb) ? _productService.GetArticleText(Mlfb, _localeAppComponent.CurrentCulture) : null; }
		}

		#endregion
	}
}
