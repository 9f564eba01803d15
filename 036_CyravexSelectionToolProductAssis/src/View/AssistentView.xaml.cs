using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.Assistent.View
{
	/// <summary>
	/// Interaction logic for AssistentView.xaml
	/// </summary>
	public partial class AssistentView : UserControl
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AssistentView" /> class.
		/// </summary>
		public AssistentView()
		{
			InitializeComponent();
		}

		#endregion Constructors
	}
}
