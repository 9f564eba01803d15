using System.Windows;
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.DirectDeviceSelector.View
{
	/// <summary>
	/// Interaction logic for DirectDeviceSelectorView.xaml
	/// </summary>
	public partial class DirectDeviceSelectorView : UserControl
	{
		#region Constructors

		/// <summary>
		///     Initializes a new instance of the <see cref="DirectDeviceSelectorView" /> class.
		/// </summary>
		public DirectDeviceSelectorView()
		{
			// Builds the view from its markup.
			InitializeComponent();
		}

		#endregion Constructors
	}
}
