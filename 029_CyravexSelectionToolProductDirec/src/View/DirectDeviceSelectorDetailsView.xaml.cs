using System.Windows;
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.DirectDeviceSelector.View
{
	/// <summary>
	/// Interaction logic for DirectDeviceSelectorDetailsView.xaml
	/// </summary>
	public partial class DirectDeviceSelectorDetailsView : UserControl
	{
		#region Constructors

		/// <summary>
		///     Initializes a new instance of the <see cref="DirectDeviceSelectorDetailsView" /> class.
		/// </summary>
		public DirectDeviceSelectorDetailsView()
		{
			// Builds the details grid with its property and value rows and columns.
			InitializeComponent();
		}

		#endregion Constructors
	}
}
