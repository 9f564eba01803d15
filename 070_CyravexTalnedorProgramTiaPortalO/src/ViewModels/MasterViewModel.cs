/*
 * Shared base for the import and export popups. It holds the meta info and service wrapper passed
 * to its constructor, plus the module name that the import passes to its configurator.
 */
using Cyravex.Base.Prism.SelectionTool.Commands.Applications.ValueObjects;

using Cyravex.Talnedor.Program.TiaPortalOpenness.Core;

using Cyravex.Windows.Prism.Popup;


namespace Cyravex.Talnedor.Program.TiaPortalOpenness.ViewModels
{
	public class MasterViewModel : BasePopupViewModel
	{
		public const string ApplicationModuleName = "TiaPortalOpenness";

		#region Ctor

		protected MasterViewModel(TiaPortalOpennessMetaInfo metaInfo, ServiceWrapper serviceWrapper)
		{
			MetaInfo = metaInfo;
			ServiceWrapper = serviceWrapper;
		}

		#endregion

		#region Properties

		
		protected TiaPortalOpennessMetaInfo MetaInfo { get; private set; }

		protected ServiceWrapper ServiceWrapper { get; private set; }
		#endregion
	}
}
