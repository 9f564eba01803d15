using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.Assistent.View
{
	/// <summary>
	/// Interaction logic for AssistentMasterView.xaml
	/// </summary>
	public partial class AssistentMasterView : UserControl
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AssistentMasterView" /> class.
		/// </summary>
		public AssistentMasterView()
		{
			InitializeComponent();
		}

		#endregion Constructors
	}
}
