using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.Limits.Views
{
	/// <summary>
	/// Shows the limits of the current device that <see cref="ViewModel.LimitsViewModel" /> lists.
	/// </summary>
	public partial class LimitsView : UserControl
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="LimitsView" /> class.
		/// </summary>
		public LimitsView()
		{
			InitializeComponent();
		}

		#endregion Constructors
	}
}
