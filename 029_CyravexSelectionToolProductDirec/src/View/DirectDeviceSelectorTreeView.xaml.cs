using System.Windows;
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.DirectDeviceSelector.View
{
	/// <summary>
	/// Interaction logic for DirectDeviceSelectorTreeView.xaml
	/// </summary>
	public partial class DirectDeviceSelectorTreeView : UserControl
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DirectDeviceSelectorTreeView"/> class.
		/// </summary>
		public DirectDeviceSelectorTreeView()
		{
			// Builds the view holding the catalog tree view.
			InitializeComponent();
		}

		#endregion Constructors
	}
}
