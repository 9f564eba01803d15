using System.Collections.ObjectModel;
using System.Linq.Expressions;

using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.ViewModels.Details
{
	/// <summary>
	/// Base compare item view model.
	/// </summary>
	internal class CompareItemViewModel : ViewModelBase
	{
		#region Constructor(s)

		/// <summary>
		/// Ctor.
		/// Initial with compare item.
		/// </summary>
		/// <param name="compareItem">Catalog item</param>
		protected CompareItemViewModel(CatalogItem compareItem)
		{
			this.CompareItem = compareItem;
			this.DefineServices();
		}
		#endregion

		#region Property(s)

		/// <summary>
		/// <see langword="true" /> if compare list is invalid; otherwise, <see langword="false" />
		/// </summary>
		public bool IsInvalidToCompare
		{
			get
			{
				return this._isInvalidToCompare;
			}
			set
			{
				this._isInvalidToCompare = value;
				this.RaisePropertyChanged(() => this.IsInvalidToCompare);
			}
		}

		/// <summary>
		/// Compare item properties.
		/// </summary>
		public virtual ObservableCollection<PropertyViewModel> Properties
		{
			get
			{
				// Created on first read, so the list is never null for bindings or Dispose.
				return this._properties ?? (this._properties = new ObservableCollection<PropertyViewModel>());
			}
		}
		/// <summary>
		/// Text ot the compared item.
		/// </summary>
		public virtual string Text
		{
			get
			{
				// A null or empty catalog text falls back to the id text for the current culture.
				if (string.IsNullOrEmpty(this.CompareItem.Text))
				{
					// Set product text instead of key
					// Normally this should work, the fallback is the key!
					return this.ProductService.GetIdText(this.CompareItem.Id, this.LocaleAppComponent.CurrentCulture, false);
				}

				return this.CompareItem.Text;
			}
		}
		#endregion

		#region Method(s)

		/// <summary>
		/// Define services.
		/// </summary>
		private void DefineServices()
		{
			// Without a current service locator the services stay null, so Text and DisplayValue
			// would throw on first use.
			var serviceLocator = ServiceLocator.Current;
			if (serviceLocator == null)
			{
				return;
			}

			this.ProductService = serviceLocator.GetInstance<IProductService>();
			this.LocaleAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
		}
		#endregion

		#region Override method(s)

		public override void Dispose()
		{
			base.Dispose();
			// Properties is read before _properties so the lazy getter has created the collection
			// before it is cleared.
			this.Properties.ForEach(property => property.Dispose());
			this._properties.Clear();
		}

		#endregion

		#region Fields

		private bool _isInvalidToCompare;
		private ObservableCollection<PropertyViewModel> _properties;

		internal CatalogItem CompareItem;
		internal ILocaleAppComponent LocaleAppComponent;
		internal IProductService ProductService;
		#endregion
	}
}
