using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;
using Cyravex.Graph;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions.NetworkUnit
{
	/// <summary>
	/// Sets the Remote Network Unit Accessory for a KeyPlug depending of the Need Sinema Plattform Option.
	/// </summary>
	internal class SetKeyPlugAccessory : NetworkUnitTriggeredActionBase
	{
		private const string KeyPlugArticleGroup = "KPlug";

		/// <summary>
		/// Inits the triggered action with the given parameters.
		/// </summary>
		/// <param name="serviceWrapper"></param>
		public SetKeyPlugAccessory(ServiceWrapper serviceWrapper) : base(serviceWrapper)
		{
		}

		/// <summary>
		/// Gets the names of the options that trigger this action.
		/// </summary>
		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return StructureNames.NetworkUnit.NeedSinemaPlatform;
				yield return StructureNames.NetworkUnit.Device;
				yield return StructureNames.NetworkUnit.DataTransmission;
			}
		}

		/// <summary>
		/// Updates the given row depending on the Need Sinema Plattform Option.
		/// </summary>
		/// <param name="model"></param>
		/// <param name="row"></param>
		protected override void UpdateRow(IGraph model, UserSelectionConfiguratorListElement row)
		{
			var needSinemaPlatformOption = StructureHelper.GetNeedSinemaPlatformOption( model, row );

			// Until the platform option has a value the accessory rows are left exactly as they
			// are.
			if( !needSinemaPlatformOption.HasValue )
			{
				return;
			}

			var unitAccessoriesList = StructureHelper.GetAccessoriesList( model, row );

			foreach( var listElement in UserSelectionConfiguratorListHelper.GetOrderedChildren( model, unitAccessoriesList ).ToList() )
			{
				var accessoryMlfb = StructureHelper.GetAccessoryMlfbOption( model, listElement );
				var enabledOption = StructureHelper.GetAccessoryEnabledOption( model, listElement );

				// With a platform needed, only KeyPlug accessories are forced to ordered and
				// locked; every other accessory keeps its enabled state unchanged.
				if( needSinemaPlatformOption.Value )
				{
					if( !ServiceWrapper.ProductService.IsMemberOfArticleGroup( accessoryMlfb.Value, KeyPlugArticleGroup ) )
					{
						continue;
					}

					// Ordered is set before the row is disabled, so the KeyPlug stays ordered
					// while the user can no longer change it.
					StructureHelper.GetAccessoryOrderedOption( model, listElement ).Value = true;
					enabledOption.Value = false;
				}
				else
				{
					// Without a platform every accessory is unlocked again, including KeyPlugs
					// locked earlier; their ordered flag is left as it was.
					enabledOption.Value = true;
				}
			}
		}
	}
}
