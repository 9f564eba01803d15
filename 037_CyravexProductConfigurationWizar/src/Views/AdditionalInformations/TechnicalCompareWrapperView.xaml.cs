using System.Windows.Controls;

namespace Cyravex.Product.ConfigurationWizard.Views.AdditionalInformations
{
	/// <summary>
	/// Interaction logic for TechnicalCompareWrapperView.xaml
	/// </summary>
	public partial class TechnicalCompareWrapperView : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TechnicalCompareWrapperView" /> class.
		/// </summary>
		public TechnicalCompareWrapperView()
		{
			this.InitializeComponent();
		}
	}
}
