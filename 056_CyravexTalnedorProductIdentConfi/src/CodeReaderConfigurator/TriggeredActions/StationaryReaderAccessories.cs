/*
 * Fills the accessory lists and options for the selected stationary code reader. Execute loads
 * every accessory for that reader once, then filters the list by article group into mounting, web
 * interface cable, lens cover, lens accessory, power supply and DiDoCable selections, and writes
 * each one back through UpdateArticleList or SetAvailableValuesAndTrySelectValue. Power cables and
 * DiDoCable entries also depend on how the reader is connected. For Ident2 systems this is read
 * from the model's own options; otherwise it comes from the IdentCommunication target's user
 * selections. The cable and general accessory lists are hidden on every run that gets past the
 * reader check.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
	internal class StationaryReaderAccessories : AccessoriesBase
	{
		public StationaryReaderAccessories( ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice )
			: base( serviceWrapper, modelInitializer, solutionGraph, currentDevice )
		{
		}
				
		public override IEnumerable<string> Triggers
		{
			get
			{
				// The base triggers come first, followed by the camera page, reader and
				// communication device triggers added here.
				foreach ( string trigger in base.Triggers )
				{
					yield return trigger;
				}
				yield return "CameraAndLensPage";
				yield return "CodeReaderMlfb";
				yield return "IdentCommunicationDevice";
			}
		}

		public override void Execute( IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions )
		{
			string reader = CodeReaderHelper.GetSelectedStationaryReader(model);

			// Without a selected reader the method returns before touching any list, so every
			// accessory list keeps its earlier contents and visibility.
			if ( reader == null )
			{
				return;
			}

			// The list is materialised once because each filter below enumerates it again.
			var allAccessories = GetAllAccessories(model, reader).ToList();

			UpdateArticleList(model, CodeReaderStructureHelper.GetMountingAccessoryList(model), GetMounting(allAccessories));

			UpdateArticleList(model, CodeReaderStructureHelper.GetWebInterfaceCableList(model), GetWebInterfaceCables(allAccessories));

			UpdateLensCoversOptions(model, GetLensCovers(allAccessories));

			UpdateArticleList(model, CodeReaderStructureHelper.GetLensAccessoryList(model), GetLensAccessories(allAccessories));

			UpdateArticleList(model, CodeReaderStructureHelper.GetPowerSupplyAccessoryList(model), GetPowerSupplyAccessories(model, allAccessories));

			UpdateArticleList(model, CodeReaderStructureHelper.GetDiDoCableList(model), GetDiDoCables(model, allAccessories));

			// These two lists are hidden unconditionally whenever a reader is selected.
			CodeReaderStructureHelper.GetCableAccessoryList(model).Visible = false;

			CodeReaderStructureHelper.GetGeneralAccessoryList(model).Visible = false;
		}

		void UpdateLensCoversOptions( IGraph model, IEnumerable<string> articles )
		{
			// Lens covers that belong to the Accessory group feed the extender option, and the
			// rest feed the cover option. For example, covers {K1, K2, K3} with only K2 in
			// Accessory give extender {K2} and covers {K1, K3}.
			var fromLensPartsGroup = articles.Where(article => ServiceWrapper.IsMemberOfArticleGroup(article, "Accessory")).ToList();
			var lensCoverExtenderOption = CodeReaderStructureHelper.GetLensCoverExtenderOption(model);
			lensCoverExtenderOption.Visible = fromLensPartsGroup.Any();
			SetAvailableValuesAndTrySelectValue(lensCoverExtenderOption, fromLensPartsGroup);

			var remainingPartsMlfbs = articles.Except(fromLensPartsGroup).ToList();
			var lensCoversOption = CodeReaderStructureHelper.GetLensCoverOption(model);
			lensCoversOption.Visible = remainingPartsMlfbs.Any();
			SetAvailableValuesAndTrySelectValue(lensCoversOption, remainingPartsMlfbs);
		}

		/// <summary>
		/// Because this is an iterator, the option checks run only when the caller enumerates the
		/// result. Each branch yields nothing when no communication selection exists; otherwise it
		/// yields the DiDoCable members.
		/// </summary>
		IEnumerable<string> GetDiDoCables( IGraph model, IEnumerable<string> allAccessories )
		{
			if ( IdentSystemType == IdentSystemType.Ident2 )
			{
				var communicationMlfbOpt = CommonStructureHelper.GetCommunicationModuleMlfbOption(model);
				if ( !communicationMlfbOpt.Visible || !communicationMlfbOpt.HasValue )
				{
					yield break;
				}
				foreach ( var mlfb in allAccessories.Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, "DiDoCable")) )
				{
					yield return mlfb;
				}
			}
			else
			{
				var communicationMlfbOpt = CommonStructureHelper.GetIdentCommunicationDeviceOption(model);
				// Item2 of the returned tuple decides whether a communication device counts as
				// selected; Item1 is not used here.
				if ( !TryGetCommunicationOption(communicationMlfbOpt).Item2 )
				{
					yield break;
				}
				foreach ( var mlfb in allAccessories.Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, "DiDoCable")) )
				{
					yield return mlfb;
				}
			}

		}

		IEnumerable<string> GetLensAccessories( IEnumerable<string> allAccessories )
		{
			return allAccessories.Where(article => ServiceWrapper.IsMemberOfArticleGroup(article, "LensAccessory"));
		}

		IEnumerable<string> GetLensCovers( IEnumerable<string> allAccessories )
		{
			return allAccessories.Where(article => ServiceWrapper.IsMemberOfArticleGroup(article, "LensCover"));
		}

		IEnumerable<string> GetMounting( IEnumerable<string> allAccessories )
		{
			return allAccessories.Where(article => ServiceWrapper.IsMemberOfArticleGroup(article, "MountingAccessory"));
		}

		IEnumerable<string> GetPowerSupplyAccessories( IGraph model, IEnumerable<string> allAccessories )
		{
			string nonModuleConnection = GetSelectedNonModuleConnection(model);

			// Power cables are offered only for the DirectOrSwitch non-module connection. A null
			// result, meaning the connection could not be determined, also gives an empty list.
			if ( nonModuleConnection != "RfidConfigurator.CommunicationPage.NonModuleConnection.DirectOrSwitch" )
			{
				return Enumerable.Empty<string>();
			}

			return allAccessories.Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, "PowerCable"));
		}

		/// <summary>
		/// Returns the chosen non-module connection, or null when it cannot be determined. For
		/// Ident2 it reads the model's own option and requires it to be visible and set. Otherwise
		/// it searches the user selections of the IdentCommunication target, matching entries by
		/// key suffix.
		/// </summary>
		string GetSelectedNonModuleConnection( IGraph model )
		{
			UserSelectionConfiguratorOptionalString nonModuleConnectionOption;
			if ( IdentSystemType == IdentSystemType.Ident2 )
			{
				nonModuleConnectionOption = CommonStructureHelper.GetNonModuleConnectionOption(model);
				if ( !nonModuleConnectionOption.Visible || !nonModuleConnectionOption.HasValue )
				{
					return null;
				}

				return nonModuleConnectionOption.Value;
			}

			var targetSelections = GetUserSelectionFromTarget("IdentCommunication");
			if ( !targetSelections.Any() )
			{
				return null;
			}

			var connectionType = targetSelections.First(item => item.Key.EndsWith("ConnectionType"));
			if ( connectionType.Value == null )
			{
				return null;
			}

			// The non-module connection is looked up only when the connection type selection is
			// Other; an unset or different type gives null.
			if ( connectionType.Value != "RfidConfigurator.CommunicationPage.ConnectionType.Other" )
			{
				return null;
			}

			return targetSelections.FirstOrDefault(item => item.Key.EndsWith("NonModuleConnection")).Value;
		}

		IEnumerable<string> GetWebInterfaceCables( IEnumerable<string> allAccessories )
		{
			return allAccessories.Where(article => ServiceWrapper.IsMemberOfArticleGroup(article, "WebInterfaceCable"));
		}
	}
}
