using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.ViewModels
{
	/// <summary>
	/// The single page of the energy transformer selector, over the "FirstPage" composition.
	/// </summary>
	public class FirstPageViewModel : CompositionViewModel
	{
		#region Public Constructors

		public FirstPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel) : base(core, compositionModel)
		{
		}

		#endregion Public Constructors
	}
}
