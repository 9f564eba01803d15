/*
 * Holds one article entry: its Mlfb value, fixed at construction, and a writable flag for whether
 * it is selected.
 */
using System.Diagnostics.CodeAnalysis;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.ViewModels
{
	internal class ArticleViewModel : ViewModelBase
	{
		public ArticleViewModel(string mlfb, bool selected)
		{
			Selected = selected;
			Mlfb = mlfb;
		}

		public string Mlfb { get; private set; }

		public bool Selected { get; set; }
	}
}
