/*
 * Holds the article chosen from the search results for display: its Mlfb, text, price,
 * foreign-product flag and related device type view models. Only ArticlePrice raises
 * PropertyChanged, so a price filled in later updates bindings. The other values change without
 * any notice.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Cyravex.SelectionTool.Product.ProductSearch.ViewModels;

namespace Cyravex.SelectionTool.Product.ProductSearch.ValueObjects
{
	public class SelectedSearchResult : INotifyPropertyChanged
	{
		private string _articlePrice;

		public SelectedSearchResult(string mlfb, string text, string price, bool isForeignProduct)
		{
			ArticleMlfb = mlfb;
			ArticleText = text;
			ArticlePrice = price;
			IsForeignProduct = isForeignProduct;
		}

		public string ArticleMlfb { get; private set; }

		/// <summary>
		/// Raises the event on every set, even when the value is unchanged.
		/// </summary>
		public string ArticlePrice
		{
			get { return _articlePrice; }
			set
			{
				_articlePrice = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("ArticlePrice"));
				}
			}
		}

		public string ArticleText { get; private set; }

		public IEnumerable<DeviceTypeViewModel> DeviceTypes { get; set; }

		public bool IsForeignProduct { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
