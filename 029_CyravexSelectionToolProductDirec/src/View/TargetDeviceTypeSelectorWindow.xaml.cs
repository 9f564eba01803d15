namespace Cyravex.SelectionTool.Product.DirectDeviceSelector.View
{
	/// <summary>
	/// Lets the user pick the device type an article is put into when more than one fits.
	/// </summary>
	public partial class TargetDeviceTypeSelectorWindow
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TargetDeviceTypeSelectorWindow"/> class.
		/// </summary>
		public TargetDeviceTypeSelectorWindow()
		{
			InitializeComponent();
		}

		#endregion Constructors
	}
}
