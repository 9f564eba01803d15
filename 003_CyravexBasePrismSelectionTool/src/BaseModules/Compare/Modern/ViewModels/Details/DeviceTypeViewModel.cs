using System.Diagnostics;

using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.ViewModels.Details
{
	/// <summary>
	/// DevcieType view model.
	/// </summary>
	[DebuggerDisplay("Text={Text}, Properties-Count={Properties.Count}")]
	internal class DeviceTypeViewModel : CompareItemViewModel
	{
		/// <summary>
		/// Ctor.
		/// Initial for devicetype item.
		/// </summary>
		/// <param name="compareItem">Device Type item</param>
		public DeviceTypeViewModel(CatalogItem compareItem) : base(compareItem)
		{
		}
	}
}
