using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.ProductSearch.ViewModels
{
	/// <summary>
	/// One device type offered for a selected search result.
	/// </summary>
	public class DeviceTypeViewModel : ViewModelBase
	{
	}
}
