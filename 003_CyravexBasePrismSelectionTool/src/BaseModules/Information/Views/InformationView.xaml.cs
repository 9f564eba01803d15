/*
 * Code-behind for the information popup, which only loads its XAML content in the constructor.
 */
using System.Windows;
using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Information.Views
{
	/// <summary>
	///     Interaction logic for InformationView.xaml
	/// </summary>
	public partial class InformationView : PopupControl
	{
		public InformationView()
		{
			InitializeComponent();
		}
	}
}
