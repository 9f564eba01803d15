using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel
{
	/// <summary>
	/// View model for one interface entry. Its only content is the list of antennas bound to the
	/// "AntennaList" model list.
	/// </summary>
	public class InterfaceViewModel : IwlanListElementViewModelBase
	{
		#region Constructor

		///<summary>
		///Initializes a new instance of the <see cref="InterfaceViewModel"/> class.
		///</summary>
		///
		///<param name="core">The core, which is injected by the software factory.</param>
		///<param name="listElementModel">The list element model, which is injected by the software factory.</param>
		public InterfaceViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel) : base(core, listElementModel)
		{
			// Noop
		}

		#endregion Constructor



		#region Public properties

		///<summary>Gets or sets the AntennaViewModel list.</summary>
		///
		///<value><see cref="ObservableUserSelectionList"/>.</value>
		[UserSelectionList("AntennaList")]
		public ObservableUserSelectionList AntennaViewModels { get; set; }

		#endregion Public properties
	}
}
