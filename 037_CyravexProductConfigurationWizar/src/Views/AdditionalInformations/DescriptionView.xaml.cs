using System.Windows.Controls;

namespace Cyravex.Product.ConfigurationWizard.Views.AdditionalInformations
{
	/// <summary>
	/// Interaction logic for DescriptionView.xaml
	/// </summary>
	public partial class DescriptionView : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DescriptionView" /> class.
		/// </summary>
		public DescriptionView()
		{
			this.InitializeComponent();
		}
	}
}
