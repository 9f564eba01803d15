using System.Windows.Controls;

namespace Cyravex.Product.ConfigurationWizard.Views
{
	/// <summary>
	/// Interaction logic for MasterView.xaml
	/// </summary>
	public partial class MasterView : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MasterView" /> class.
		/// </summary>
		public MasterView()
		{
			this.InitializeComponent();
		}
	}
}
