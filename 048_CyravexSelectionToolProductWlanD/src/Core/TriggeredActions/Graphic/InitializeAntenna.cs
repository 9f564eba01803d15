/*
 * Gives both antenna pages their starting state. First, the panel feedthrough and lightning
 * protection flags of antenna 1 and antenna 2 are set to false wherever they hold no value. Then
 * SetVisibilityAntenna runs once per antenna page name and hides every cable option on that page
 * that has no value. Neither step reads what the other writes, and a value already present is
 * never overwritten.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.WlanDistanceConfigurator;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.TriggeredActions.Graphic
{
	internal class InitializeAntenna : WlanDistanceConfiguratorTriggeredAction
	{
		#region  Constructors
		public InitializeAntenna(WlanDistanceConfiguratorMetaInfos serviceWrapper) : base(serviceWrapper)
		{
		}
		#endregion

		#region  Properties
		public override IEnumerable<string> Triggers
		{
			get
			{
				// The root structure name is the only trigger, so this action is tied to that one
				// element and not to any page option.
				yield return WlanDistanceStructureNames.RootName;
			}
		}
		#endregion

		#region  Methods
		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			UserSelectionConfiguratorOptionalBool panelFeedthroughOption = WlanDistanceStructureHelper.GetPanelFeedthroughOption(model, WlanDistanceStructureNames.AntennaPage.NameAntenna1);

			// Only an empty flag is defaulted to false; a flag already set to true or false is
			// left alone.
			if (!panelFeedthroughOption.HasValue)
			{
				panelFeedthroughOption.Value = false;
			}

			// The same variable is reused, but the helper gets the antenna 2 page name, so this is
			// a separate option from the one set above.
			panelFeedthroughOption = WlanDistanceStructureHelper.GetPanelFeedthroughOption(model, WlanDistanceStructureNames.AntennaPage.NameAntenna2);
			if (!panelFeedthroughOption.HasValue)
			{
				panelFeedthroughOption.Value = false;
			}

			UserSelectionConfiguratorOptionalBool lightningProtectionOption = WlanDistanceStructureHelper.GetLightningProtectionOption(model, WlanDistanceStructureNames.AntennaPage.NameAntenna1);
			if (!lightningProtectionOption.HasValue)
			{
				lightningProtectionOption.Value = false;
			}

			lightningProtectionOption = WlanDistanceStructureHelper.GetLightningProtectionOption(model, WlanDistanceStructureNames.AntennaPage.NameAntenna2);
			if (!lightningProtectionOption.HasValue)
			{
				lightningProtectionOption.Value = false;
			}

			SetVisibilityAntenna(model, WlanDistanceStructureNames.AntennaPage.NameAntenna1);
			SetVisibilityAntenna(model, WlanDistanceStructureNames.AntennaPage.NameAntenna2);
		}

		/// <summary>
		/// Looks up six cable options on the given antenna page, one per cable segment between
		/// access point, panel feedthrough, lightning protection and antenna, and hides each one
		/// that has no value. It only ever sets Visible to false; a cable that already has a value
		/// keeps its current visibility.
		/// </summary>
		private static void SetVisibilityAntenna(IGraph model, string nameAntenna)
		{
			UserSelectionConfiguratorOptionalString cableOption = WlanDistanceStructureHelper.GetCableOption(model, nameAntenna, WlanDistanceStructureNames.AntennaPage.CableAccessPointToAntenna);
			if (!cableOption.HasValue)
			{
				cableOption.Visible = false;
			}

			cableOption = WlanDistanceStructureHelper.GetCableOption(model, nameAntenna, WlanDistanceStructureNames.AntennaPage.CableAccessPointToPanelFeedthrough);
			if (!cableOption.HasValue)
			{
				cableOption.Visible = false;
			}

			cableOption = WlanDistanceStructureHelper.GetCableOption(model, nameAntenna, WlanDistanceStructureNames.AntennaPage.CableAccessPointToLightningProtection);
			if (!cableOption.HasValue)
			{
				cableOption.Visible = false;
			}

			cableOption = WlanDistanceStructureHelper.GetCableOption(model, nameAntenna, WlanDistanceStructureNames.AntennaPage.CablePanelFeedthroughToAntenna);
			if (!cableOption.HasValue)
			{
				cableOption.Visible = false;
			}

			cableOption = WlanDistanceStructureHelper.GetCableOption(model, nameAntenna, WlanDistanceStructureNames.AntennaPage.CablePanelFeedthroughToLightningProtection);
			if (!cableOption.HasValue)
			{
				cableOption.Visible = false;
			}

			cableOption = WlanDistanceStructureHelper.GetCableOption(model, nameAntenna, WlanDistanceStructureNames.AntennaPage.CableLightningProtectionToAntenna);
			if (!cableOption.HasValue)
			{
				cableOption.Visible = false;
			}
		}
		#endregion
	}
}
