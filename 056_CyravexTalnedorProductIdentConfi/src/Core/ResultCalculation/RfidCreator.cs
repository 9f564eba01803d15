/*
 * Turns the RFID selections in RfidModel into devices in the result graph: at most one
 * transponder, plus the stationary and handheld readers. Each device gets its own model, whose
 * pages are copied from the shared model. Communication articles are then created for the selected
 * reader, and finally the transponder, communication and IO-Link connections are made.
 * CreatePlantDevices calls these in that order, because the connections need every device and
 * article to exist first.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Core.ResultCalculation
{
	public class RfidCreator : IdentDeviceCreator
	{
		private readonly ResultCalculator _resultCalculator;

		public RfidCreator(ResultCalculator resultCalculator) : base(resultCalculator)
		{
			_resultCalculator = resultCalculator;
		}

		private void CreateAllConnections(ICollection<Device> rfidReaders, ICollection<Device> handheldReaders, Device transponder, IEnumerable<Article> communicationArticles)
		{
			// The transponder and IO-Link steps get stationary and handheld readers together,
			// while ident communication connections get only the stationary readers.
			var readers = rfidReaders.Concat(handheldReaders).ToList();
			var modules = communicationArticles.ToList();

			CreateTransponderConnections(readers, transponder);
			CreateIdentCommunicationConnections(rfidReaders.ToList(), modules);
			CreateIoLinkConnections(readers, modules);
		}

		private IEnumerable<Device> CreateHandHeldDevices()
		{
			var mlfbOption = RfidStructureHelper.GetHandheldReaderMlfbOption(ResultCalculator.RfidModel);
			var countOption = RfidStructureHelper.GetHandheldReaderCountOption(ResultCalculator.RfidModel);

			// If either the MLFB or the count option is unset, no handheld devices are made.
			if (!AreOptionSet(mlfbOption, countOption))
				return Enumerable.Empty<Device>();

			var readers = new List<Device>();
			// One device is made per counted reader; for example, a count of 3 yields three
			// handheld devices.
			for (var index = 0; index < countOption.Value; index++)
			{
				var deviceFactory = ResultCalculator.DeviceFactoryService.GetFactory("HandheldSystems", _resultCalculator.ResultSolutionGraph);
				var device = CreateDevice(deviceFactory, "HandheldSystems");
				var core = CreateCore(device);
				var deviceModel = core.Model;
				CopyPage("PropertiesPage", RfidStructureNames.PropertiesPage.All, ResultCalculator.RfidModel, deviceModel);
				CopyPage("TransponderAndReaderPage", RfidStructureHelper.GetTransponderAndReaderOptionsForHandHeldReaders(), ResultCalculator.RfidModel, deviceModel);

				// Each device model stands for a single reader, so the count copied from the
				// shared model is overwritten with 1.
				var readerCountOption = RfidStructureHelper.GetHandheldReaderCountOption(deviceModel);
				readerCountOption.Value = 1;

				core.Reset();
				readers.Add(device);
			}

			return readers;
		}

		private void CreateIoLinkConnections(IReadOnlyList<Device> readers, IReadOnlyList<Article> communicationArticles)
		{
			// IO-Link connections are made only when the chosen connection type is the IO-Link
			// master.
			if (!CommonStructureHelper.GetConnectionTypeOption(ResultCalculator.RfidModel)
				.ValueIsEqualTo("RfidConfigurator.CommunicationPage.ConnectionType.SiemensIoLinkMaster"))
				return;

			// The filter keeps only stationary readers, so handheld readers are never wired to
			// IO-Link.
			var rfidDevices = readers.Where(device => device.DeviceTypeId == "RfidSystems").ToList();

			if (!rfidDevices.Any()) return;

			// Readers and modules are paired by index up to the shorter list; for example, 4
			// readers and 2 modules connect readers 0 and 1 to modules 0 and 1, and leave readers
			// 2 and 3 unconnected.
			var count = System.Math.Min(rfidDevices.Count, communicationArticles.Count);
			for (var index = 0; index < count; index++)
			{
				var device = rfidDevices[index];
				// The reader's IO-Link article is its first article in the IO-Link device type, or
				// null if it has none.
				var article = ResultCalculator.ResultSolutionGraph.GetArticles(device).FirstOrDefault(deviceArticle => ResultCalculator.ServiceWrapper.ProductService.IsMemberOfDeviceType(deviceArticle.Mlfb, @"IoLink"));

				// The as-cast gives null when the article at this index is not a Module.
				var modul = communicationArticles[index] as Module;

				ActionsHelper.CreateIoLinkSlaveMasterConnection(ResultCalculator.ResultSolutionGraph,
					device,
					"0",
					ResultCalculator.ServiceWrapper.ProductService,
					modul,
					article);

				// The device's stored user selections are rewritten after it has been connected,
				// so that they show the IO-Link port used.
				var options = GetIoLinkChangedUserSelections(device);
				UserSelectionPersistenceHelper.SetUserSelectionsProperty(device, options);
			}
		}

		public override void CreatePlantDevices()
		{
			var transponder = CreateTransponder();
			var readers = CreateReaders().ToList();
			var handheldReaders = CreateHandHeldDevices().ToList();

			var readerMlfbOption = RfidStructureHelper.GetReaderMlfbOption(ResultCalculator.RfidModel);

			// An empty string stands in for the reader MLFB when that option is unset.
			var communicationArticles = CreateCommunicationDevices(ResultCalculator.RfidModel, readerMlfbOption.HasValue ? readerMlfbOption.Value : string.Empty).ToList();

			CreateAllConnections(readers, handheldReaders, transponder, communicationArticles);
		}

		private IEnumerable<Device> CreateReaders()
		{
			var mlfbOption = RfidStructureHelper.GetReaderMlfbOption(ResultCalculator.RfidModel);
			var countOption = RfidStructureHelper.GetReaderCountOption(ResultCalculator.RfidModel);

			if (!AreOptionSet(mlfbOption, countOption))
				return Enumerable.Empty<Device>();

			var readers = new List<Device>();
			for (var index = 0; index < countOption.Value; index++)
			{
				var deviceFactory = ResultCalculator.DeviceFactoryService.GetFactory("RfidSystems", _resultCalculator.ResultSolutionGraph);
				var device = CreateDevice(deviceFactory, "RfidSystems");
				var core = CreateCore(device);
				var deviceModel = core.Model;
				CopyPage("PropertiesPage", RfidStructureNames.PropertiesPage.All, ResultCalculator.RfidModel, deviceModel);
				CopyPage("TransponderAndReaderPage", RfidStructureHelper.GetTransponderAndReaderOptionsForReaders(), ResultCalculator.RfidModel, deviceModel);
				// The connection page, including the cable group options, is copied and made
				// visible on every stationary reader.
				CopyPage("ConnectionPage", CommonStructureNames.ConnectionPage.All, ResultCalculator.RfidModel, deviceModel, CommonStructureNames.CableGroup.All).Visible = true;

				var readerCountOption = RfidStructureHelper.GetReaderCountOption(deviceModel);
				readerCountOption.Value = 1;

				var nonModuleConnectionOption = CommonStructureHelper.GetNonModuleConnectionOption(ResultCalculator.RfidModel);
				var connectionTypeOption = CommonStructureHelper.GetConnectionTypeOption(ResultCalculator.RfidModel);
				// Only with connection type Other and a chosen non-module connection does the
				// reader get communication type Other, together with the three communication
				// options copied here.
				if (nonModuleConnectionOption.HasValue && connectionTypeOption.HasValue &&
					connectionTypeOption.ValueIsEqualTo("RfidConfigurator.CommunicationPage.ConnectionType.Other"))
				{
					var readerCommunicationTypeOption = CommonStructureHelper.GetReaderCommunicationTypeOption(deviceModel);
					readerCommunicationTypeOption.Value = "RfidConfigurator.CommunicationPage.ReaderCommunicationType.Other";
					CopyPage("CommunicationPage",
						new List<string> 
						{
							"ConnectionType",
							"NonModuleConnection",
							"NonModuleCableGroup"
						}, ResultCalculator.RfidModel, deviceModel, CommonStructureNames.CableGroup.All);
				}

				core.Reset();
				readers.Add(device);
			}

			return readers;
		}

		private Device CreateTransponder()
		{
			var mlfbOption = RfidStructureHelper.GetTransponderMlfbOption(ResultCalculator.RfidModel);
			var countOption = RfidStructureHelper.GetTransponderCountOption(ResultCalculator.RfidModel);

			// Returns null when either option is unset; otherwise exactly one transponder device
			// is made, whatever the count value, and its properties page is hidden.
			if (!AreOptionSet(mlfbOption, countOption))
				return null;

			var deviceFactory = ResultCalculator.DeviceFactoryService.GetFactory("IdentTransponder", ResultCalculator.ResultSolutionGraph);
			var device = CreateDevice(deviceFactory, "IdentTransponder");
			var core = CreateCore(device);
			var deviceModel = core.Model;
			CopyPage("PropertiesPage", RfidStructureNames.PropertiesPage.All, ResultCalculator.RfidModel, deviceModel).Visible = false;
			CopyPage("TransponderAndReaderPage", RfidStructureHelper.GetTransponderAndReaderOptionsForTransponder(), ResultCalculator.RfidModel, deviceModel);

			core.Reset();
			return device;
		}

		private void CreateTransponderConnections(IEnumerable<Device> readers, Device transponder)
		{
			// Without a transponder, no reader gets a transponder connection or a transponder
			// reference.
			if (transponder == null) return;

			foreach (var reader in readers)
			{
				CreateConnection("IdentTransponder", transponder, reader);

				var core = CreateCore(reader);
				// Each reader's model stores the transponder's Id, so the reader's selections
				// point to the transponder it is connected to.
				RfidStructureHelper.GetIdentTransponderDeviceOption(core.Model).Value = transponder.Id;
				core.Reset();
			}
		}
		private static string GetIoLinkChangedUserSelections(Device rfidSystem)
		{
			// The device's stored selections are loaded as key/value pairs, so individual entries
			// can be removed and added.
			var options = UserSelectionPersistenceHelper.GetUserSelections(rfidSystem, device => Enumerable.Empty<KeyValuePair<string, string>>(), "UserSelections").ToList();
			// Every entry whose key ends in "IoLinkPort" is dropped, so exactly one port entry,
			// set to "1", remains after the Add below.
			options.RemoveAll(item => item.Key.EndsWith("IoLinkPort"));
			options.Add(new KeyValuePair<string, string>(CommonConstants.IoLinkPortOptionFullName, "1"));
			var userSelections = UserSelectionPersistenceHelper.GetFormattedUserSelections(options);
			return userSelections;
		}
	}
}
