using System;
using System.Windows;
using Cyravex.SelectionTool.Product.DirectDeviceSelector.ViewModel;

namespace Cyravex.SelectionTool.Product.DirectDeviceSelector.View
{
	/// <summary>
	/// Interaction logic for DirectDeviceSelectorWindow.xaml
	/// </summary>
	public partial class DirectDeviceSelectorWindow
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DirectDeviceSelectorWindow"/> class.
		/// </summary>
		public DirectDeviceSelectorWindow()
		{
			InitializeComponent();
		}

		#endregion Constructors

		#region Methodes

		protected override void OnClosed(EventArgs e)
		{
			// The base close handling runs before the view model is told to close.
			base.OnClosed(e);

			var vm = DataContext as DirectDeviceSelectorViewModel;
			// Closing the window by its frame runs the view model's close command, so the module
			// still gets its close signal.
			vm?.ButtonCloseCommand.Execute();
		}

		#endregion Methodes
	}
}
