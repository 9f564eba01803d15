/*
 * Places articles into rack slots or directly onto devices of a solution graph, builds unique
 * names for devices, projects and other graph elements, clears network properties, turns a
 * selected element into a state machine message and stamps last write times. CreateArticlesToSlot
 * fills the chosen slot, replacing what sits there, and then uses GetNextFreeSlot for each further
 * copy. GetNextFreeSlot walks successor slots and then the device's other racks, and copies that
 * find no slot are added to the device without one. Every created article receives the caller's
 * properties except "Id", the device's IsOrder flag, network interfaces and the requested
 * accessories. The write paths end with UpdateLastWriteTime, which stamps the solution, the device
 * and its project with one shared timestamp.
 */
namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Globalization;

	using Cyravex.Base.SelectionTool.Helper;
	using Cyravex.Base.Text;
	using Cyravex.Business.SelectionTool.Helper;
	using Cyravex.Business.SelectionTool.Messages;
	using Cyravex.Business.SelectionTool.Model;
	using Cyravex.Business.SelectionTool.Model.Network;
	using Cyravex.Business.SelectionTool.Services;
	using Cyravex.Graph;
	using Cyravex.State;

	using Exceptions;

	public static class BusinessCommandHelper
	{
		/// <summary>
		/// Name format handed to ModelHelper.CreateGraphElementName; it joins its two values with
		/// an underscore.
		/// </summary>
		private const string IdentifiableNameFormat = "{0}_{1}";

		/// <summary>
		/// True when the graph links the article to more than one slot, meaning it occupies several
		/// slots of a rack.
		/// </summary>
		private static bool ArticleSpansMultipleSlots(ISolutionGraph graph, Article articleInSlot)
		{
			return graph.GetSlots(articleInSlot).Count() > 1;
		}

		/// <summary>
		/// Adds counter copies of the module to the device without assigning a slot and returns
		/// them in creation order. A null device, empty mlfb, null properties or a counter below 1
		/// yields an empty list and leaves the graph untouched.
		/// </summary>
		private static IEnumerable<Article> CreateArticlesToDevice(Device targetDevice, IProductService productService, ISolutionGraph solutionGraph, string moduleMlfb,
			Dictionary<string, object> properties, IEnumerable<string> accessories, int counter)
		{
			if (null == targetDevice || string.IsNullOrEmpty(moduleMlfb) || properties == null || counter < 1)
			{
				return new List<Article>();
			}

			var result = new List<Article>();

			for (var i = 0; i < counter; i++)
			{
				var module = SolutionProductHelper.CreateArticle(moduleMlfb, productService, targetDevice.DeviceTypeId);
				DeviceHelper.AddArticle(solutionGraph, targetDevice, module);

				foreach (var item in properties)
				{
					// The "Id" entry is never copied, so the new article keeps its own identifier.
					if (item.Key != "Id")
					{
						module.Properties.Add(item.Key, item.Value);
					}
				}

				// Module and accessories take the ordered flag of the device they belong to.
				module.IsOrder = targetDevice.IsOrder;
				SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(module, solutionGraph, productService);

				if (null != accessories)
				{
					foreach (var accessoryMlfb in accessories)
					{
						var accessory = SolutionFactory.CreateAccessory(accessoryMlfb);
						ArticleHelper.AddAccessory(solutionGraph, module, accessory);
						accessory.IsOrder = targetDevice.IsOrder;
						SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(accessory, solutionGraph, productService);
					}
				}

				result.Add(module);
			}

			// One timestamp update after all copies rather than one per copy.
			UpdateLastWriteTime(solutionGraph, targetDevice);

			return result;
		}

		/// <summary>
		/// Creates the property space (if necessary) and an article with the given mlfb number and given properties, adding
		/// the a certain number of modules at the give slot position.
		/// </summary>
		public static IEnumerable<Article> CreateArticlesToSlot(this Slot targetSlot, IProductService productService, ISolutionGraph solutionGraph, string articleMlfb,
			Dictionary<string, object> properties, IEnumerable<string> accessories, int multiplyCount)
		{
			// Same guards as the device variant; any failing guard returns an empty list without
			// touching the graph.
			if (null == targetSlot || string.IsNullOrEmpty(articleMlfb) || properties == null || multiplyCount < 1)
			{
				return new List<Article>();
			}

			var commDevice = solutionGraph.GetParent<Device>(targetSlot);
			var result = new List<Article>();
			// Only the first copy replaces an existing article in the chosen slot, because it
			// passes true as the override flag.
			var slotArticle = CreateArticleToSlot(commDevice, productService, solutionGraph, targetSlot, articleMlfb, properties, accessories, true);

			if (null == slotArticle)
			{
				return new List<Article>();
			}

			result.Add(slotArticle);

			// Example with multiplyCount 3: the first copy goes into targetSlot, and each further
			// copy goes into the next free slot found after the last filled one. Once no slot is
			// found, targetSlot stays null, GetNextFreeSlot returns null again at once, and every
			// remaining copy is added to the device without a slot.
			for (var i = 1; i < multiplyCount; i++)
			{
				targetSlot = GetNextFreeSlot(targetSlot, productService, solutionGraph, articleMlfb, commDevice);

				if (null == targetSlot)
				{
					// The one-element list from the device path is unwrapped; that call also
					// stamps the device's write time itself.
					result.Add(CreateArticlesToDevice(commDevice, productService, solutionGraph, articleMlfb, properties, accessories, 1).FirstOrDefault());
				}
				else
				{
					// With override false an occupied slot is left alone, the call returns null,
					// and that null is added to the result as is.
					result.Add(CreateArticleToSlot(commDevice, productService, solutionGraph, targetSlot, articleMlfb, properties, accessories, false));
				}
			}

			UpdateLastWriteTime(solutionGraph, commDevice);

			return result;
		}

		/// <summary>
		/// Throws ArgumentNullException for a null device and CommandException for a missing mlfb
		/// or slot. With overrideExistingArticle the slot's master article is removed first;
		/// without it, an occupied slot makes the method return null.
		/// </summary>
		private static Article CreateArticleToSlot(Device device, IProductService productService, ISolutionGraph solutionGraph,
			Slot slot, string articleMlfb, Dictionary<string, object> properties, IEnumerable<string> accessories, bool overrideExistingArticle = false)
		{
			if (null == device)
			{
				throw new System.ArgumentNullException("device");
			}
			if (string.IsNullOrEmpty(articleMlfb))
			{
				throw new CommandException("mlfb not set as command property");
			}

			if (null == slot)
			{
				throw new CommandException("slot not set as command property");
			}

			var existingArticle = SlotHelper.GetMasterArticle(solutionGraph, slot);

			if (null != existingArticle && overrideExistingArticle)
			{
				// A multi-slot article is either removed or merely unplugged from this slot,
				// depending on which end of its slot range the slot is.
				if (ArticleSpansMultipleSlots(solutionGraph, existingArticle))
				{
					RemoveMultipleSlotArticleFromSlot(solutionGraph, existingArticle, slot);
				}
				else
				{
					List<Device> affectedDevices;
					// Network properties are cleared before the article leaves the graph; the list
					// of affected devices is not used here.
					ResetAllNetworkProperties(solutionGraph, existingArticle, out affectedDevices);
					solutionGraph.Remove(existingArticle, true);
				}
			}
			else if (null != existingArticle)
			{
				return null;
			}

			var projectCreatedArticle = SolutionProductHelper.CreateArticle(articleMlfb, productService, device.DeviceTypeId);

			SlotHelper.AddArticle(solutionGraph, slot, projectCreatedArticle);

			foreach (var item in properties)
			{
				if (item.Key != "Id")
				{
					projectCreatedArticle.Properties.Add(item.Key, item.Value);
				}
			}

			projectCreatedArticle.IsOrder = device.IsOrder;
			SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(projectCreatedArticle, solutionGraph, productService);

			if (null != accessories)
			{
				foreach (var accessoryMlfb in accessories)
				{
					var accessory = SolutionFactory.CreateAccessory(accessoryMlfb);
					ArticleHelper.AddAccessory(solutionGraph, projectCreatedArticle, accessory);
					accessory.IsOrder = device.IsOrder;
					SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(accessory, solutionGraph, productService);
				}
			}

			return projectCreatedArticle;
		}

		/// <summary>
		/// Creates a new unique identifiable by checking identifiables of the same type in the given projects.
		/// </summary>
		public static string CreateDeviceName(IProductService productService, ISolutionGraph solutionGraph, Identifiable parentIdentifiable, string deviceTypeId, CultureInfo culture, string optionalTextId = null)
		{
			// The optional text id, when given, replaces the device type's short text as the base
			// name; either lookup falls back to the raw id.
			var baseName = string.IsNullOrEmpty(optionalTextId) ? GetDeviceBaseName(productService, deviceTypeId, culture) : GetOptionalText(productService, culture, optionalTextId);
			// Uniqueness is checked only against the direct children of parentIdentifiable.
			return CreateIdentifiableName(solutionGraph, parentIdentifiable, baseName, false);
		}

		/// <summary>
		/// Creates a unique name for a new device on top level, following the rules:
		/// project.Name+"_"+"Neu"+"bla"
		/// </summary>
		public static string CreateDeviceName(ISolutionGraph graph, Project project, string baseName)
		{
			if (null == graph)
			{
				throw new System.ArgumentNullException("graph");
			}
			if (null == project)
			{
				throw new System.ArgumentNullException("project");
			}
			if (null == baseName)
			{
				throw new System.ArgumentNullException("baseName");
			}
			// Uniqueness is checked against the project's direct devices, and true is passed as
			// the default-name flag.
			return ModelHelper.CreateGraphElementName(ProjectHelper.GetDirectDevices(graph, project, false), IdentifiableNameFormat, baseName, true);
		}

		/// <summary>
		/// Creates a unique name for a new identifiable by checking identifiables of the same type in the given projects.
		/// </summary>
		public static string CreateIdentifiableName(ISolutionGraph graph, Identifiable parentIdentifiable, string baseName, bool isDefaultName)
		{
			if (null == graph)
			{
				throw new System.ArgumentNullException("graph");
			}
			if (null == parentIdentifiable)
			{
				throw new System.ArgumentNullException("parentIdentifiable");
			}
			if (null == baseName)
			{
				throw new System.ArgumentNullException("baseName");
			}

			// Only direct children count, so equal names deeper in the tree do not make a name
			// non-unique.
			var identifiables = graph.GetDirectChildren<Identifiable>(parentIdentifiable, false);

			return ModelHelper.CreateGraphElementName(identifiables, IdentifiableNameFormat, baseName, isDefaultName);
		}

		/// <summary>
		/// Creates a unique name for a new project, if the supplied project is null.
		/// If the supplied project is not null, the project name follows the rules:
		/// parentProject.Name+" "+"default location id"
		/// </summary>
		public static string CreateProjectName(ITextAppComponent textAppComponent, ISolutionGraph solutionGraph, Project parent, string defaultProjectNameId = "NAVI.SN.12")
		{
			return ModelHelper.CreateDefaultProjectName(solutionGraph, parent, defaultProjectNameId, textAppComponent);
		}

		private static string GetDeviceBaseName(IProductService productService, string deviceTypeId, CultureInfo culture)
		{
			// An empty or null short text falls back to the device type id itself.
			var shortTextFromDeviceTypeId = productService.GetTextShort(deviceTypeId, culture);

			if (!string.IsNullOrEmpty(shortTextFromDeviceTypeId))
			{
				return shortTextFromDeviceTypeId;
			}

			return deviceTypeId;
		}

		/// <summary>
		/// Moves forward from targetSlot and returns the first slot that is allowed for the mlfb
		/// and holds no articles, or null. Example: starting at slot 4 where slot 5 is occupied and
		/// slot 6 is allowed and empty, it steps to 5, finds articles there, steps to 6 and returns
		/// it.
		/// </summary>
		private static Slot GetNextFreeSlot(Slot targetSlot, IProductService productService, ISolutionGraph solutionGraph, string articleMlfb, Device device)
		{
			IEnumerable<Article> containedArticles = null;

			// Starting with null forces at least one step, so the starting slot itself is never
			// returned.
			while (containedArticles == null || containedArticles.Any())
			{
				if (null == targetSlot)
				{
					break;
				}

				var nextRackSlot = SlotHelper.GetSuccessorSlot(solutionGraph, targetSlot);
				if (nextRackSlot == null)
				{
					// At the end of the rack the search jumps to another rack; that slot passes
					// the allowance and emptiness checks below again, which ends the loop.
					targetSlot = GetNextRackFreeSlot(targetSlot, solutionGraph, productService, device, articleMlfb);

					if (null == targetSlot)
					{
						break;
					}
				}
				else
				{
					targetSlot = nextRackSlot;
				}

				if (productService.AllowToSelectSlot(targetSlot, articleMlfb, true, device.DeviceTypeId, solutionGraph))
				{
					containedArticles = SlotHelper.GetArticles(solutionGraph, targetSlot, false, false);
				}
				else
				{
					// Null marks a slot that is not allowed, which keeps the loop running.
					containedArticles = null;
				}
			}

			return targetSlot;
		}

		/// <summary>
		/// Scans the slots of every rack of the device except the slot's own rack, so racks before
		/// the current one are searched too. Returns the first slot that is allowed and empty,
		/// throws CommandException if the device has no racks, and returns null if no slot
		/// qualifies.
		/// </summary>
		private static Slot GetNextRackFreeSlot(Slot slot, ISolutionGraph solutionGraph, IProductService productService, Device device, string mlfb)
		{
			Rack currentRack = SlotHelper.GetRack(solutionGraph, slot);

			var racks = DeviceHelper.GetRacks(solutionGraph, device, false).ToList();

			if (!racks.Any())
			{
				throw new CommandException("no racks available.");
			}

			racks.Remove(currentRack);
			foreach (var slotsOfRack in racks.SelectMany(rack => RackHelper.GetSlots(solutionGraph, rack)))
			{
				if (productService.AllowToSelectSlot(slotsOfRack, mlfb, true, device.DeviceTypeId, solutionGraph) && !SlotHelper.GetArticles(solutionGraph, slotsOfRack, false, false).Any())
				{
					return slotsOfRack;
				}
			}

			return null;
		}

		private static string GetOptionalText(IProductService productService, CultureInfo culture, string optionalTextId)
		{
			var optionalTextFromDeviceTypeId = productService.GetTextShort(optionalTextId, culture);
			// A short text that is empty or merely echoes the id is treated as missing, and the
			// long text is used instead; if that is null too, the id itself is returned.
			if (string.IsNullOrEmpty(optionalTextFromDeviceTypeId) || optionalTextFromDeviceTypeId == optionalTextId)
			{
				optionalTextFromDeviceTypeId = productService.GetText(optionalTextId, culture);
			}

			return optionalTextFromDeviceTypeId ?? optionalTextId;
		}

		/// <summary>
		/// Adjusts the name of a device so that the device name is unique in the projecttree in which the device is supposed to be moved to.
		/// </summary>
		public static string AdjustDeviceName(ISolutionGraph solutionGraph, Project parent, string text, string postFix = "")
		{
			// Tries base names truncated with an ellipsis to 80, 79, and so on characters until
			// the unique name built from them fits in 80 characters. postFix is appended after
			// that check, so the result can be longer than 80 by postFix's length. The method
			// throws once the lengths down to postFix.Length + 1 are exhausted.
			for (var i = 0; i < 80 - postFix.Length; i++)
			{
				var ellipsisText = AddCharacterEllipsis(text, 80 - i);
				var createIdentifiableName = CreateIdentifiableName(solutionGraph, parent, ellipsisText, false);
				if (createIdentifiableName.Length <= 80)
				{
					return createIdentifiableName + postFix;
				}
			}

			throw new CommandException("Could not create unique name.");
		}

		/// <summary>
		/// Adds a character ellipsis at the end if the text length is greater than the given max length
		/// text "Vorzugsschütz für Sinamics" with 20 is converted to "Vorzugsschütz für…"
		/// </summary>
		/// <param name="text">Text to check</param>
		/// <param name="maxLength">Max text length</param>
		/// <returns>Same text or with attached ellipsis</returns>
		public static string AddCharacterEllipsis(string text, int maxLength)
		{
			// Text within maxLength, before or after trimming trailing spaces, is returned
			// unchanged.
			if (text.Length <= maxLength)
			{
				return text;
			}

			var trimmedText = text.TrimEnd();
			if (trimmedText.Length <= maxLength)
			{
				return trimmedText;
			}

			// One character more than the room left for the ellipsis is taken, so a cut that falls
			// on a word boundary shows up after TrimEnd. Example with a one-character ellipsis:
			// "abcde fg" with maxLength 6 gives "abcde " and then "abcde", length 5, which returns
			// "abcde…".
			var substring = trimmedText.Substring(0, maxLength - Localization.CharacterEllipsis.Length + 1).TrimEnd();
			if (substring.Length <= maxLength - Localization.CharacterEllipsis.Length)
			{
				return substring + Localization.CharacterEllipsis;
			}

			// Otherwise the text is cut at the last space, dropping the partial word: "abc defgh"
			// with maxLength 6 gives "abc de" and then "abc…".
			var endOfWord = substring.LastIndexOf(' ');
			if (endOfWord == -1)
			{
				// Without any space the text is cut hard: "abcdefgh" with maxLength 5 becomes
				// "abcd…".
				return substring.Substring(0, maxLength - Localization.CharacterEllipsis.Length) + Localization.CharacterEllipsis;
			}

			return substring.Substring(0, endOfWord) + Localization.CharacterEllipsis;
		}

		/// <summary>
		/// Returns every slot of the rack that holds the given slot, including that slot.
		/// </summary>
		public static IEnumerable<Slot> GetSlots(this ISolutionGraph solutionGraph, Slot slot)
		{
			var rack = solutionGraph.GetRack(slot);
			return solutionGraph.GetSlots(rack);
		}

		private static void RemoveMultipleSlotArticleFromSlot(ISolutionGraph graph, Article articleInSlot, Slot slotToBeFreed)
		{
			var slots = graph.GetSlots(articleInSlot).ToList();

			// Example for an article in slots 3 to 5: freeing slot 3, the lowest, resets the
			// article's network properties and removes the whole article. Freeing slot 5, the
			// highest, only unplugs that slot, and freeing slot 4 changes nothing here. A
			// single-slot article is always removed.
			if (slots.Count == 1 || slots.Min(slot => slot.SlotPositionInRack) == slotToBeFreed.SlotPositionInRack)
			{
				List<Device> affectedDevices;
				ResetAllNetworkProperties(graph, articleInSlot, out affectedDevices);
				graph.Remove(articleInSlot, true);
			}
			else if (slots.Max(slot => slot.SlotPositionInRack) == slotToBeFreed.SlotPositionInRack)
			{
				graph.UnplugSlot(slotToBeFreed);
			}
		}

		/// <summary>
		/// devices starts empty and collects the devices affected by the physical network reset.
		/// Only a Device or an Article is reset; for any other type the list stays empty.
		/// </summary>
		public static void ResetAllNetworkProperties(ISolutionGraph graph, Identifiable identifiable, out List<Device> devices)
		{
			if (null == graph)
			{
				throw new System.ArgumentNullException("graph");
			}
			if (null == identifiable)
			{
				throw new System.ArgumentNullException("identifiable");
			}

			devices = new List<Device>();

			if (identifiable is Device)
			{
				Device device = identifiable as Device;
				NetworkHelper.ResetLogicalNetworkingProperties(graph, device);
				NetworkHelper.ResetDc24VoltNetworkingProperties(graph, device);
				List<Device> affectedDevicesFromPhysicalReset;
				NetworkHelper.ResetPhysicalNetworkingProperties(graph, device, out affectedDevicesFromPhysicalReset);
				devices.AddRange(affectedDevicesFromPhysicalReset);
			}

			if (identifiable is Article)
			{
				Article article = identifiable as Article;
				NetworkHelper.ResetLogicalNetworkingProperties(graph, article, true);
				NetworkHelper.ResetDc24VoltNetworkingProperties(graph, article, true);
				List<Device> affectedDevicesFromPhysicalResetArticle;
				NetworkHelper.ResetPhysicalNetworkingProperties(graph, article, out affectedDevicesFromPhysicalResetArticle);
				devices.AddRange(affectedDevicesFromPhysicalResetArticle);
			}
		}

		/// <summary>
		/// Sends the selection message that matches the element's type; any other type, including
		/// null, sends a waiting-for-input message instead.
		/// </summary>
		public static void SelectIdentifiable(IStateMachineClientBusiness stateMachineClientBusiness, BaseCommand sender, IIdentifiable<string> identifiable)
		{
			if (identifiable is Project)
			{
				stateMachineClientBusiness.Process(new ProjectsSelectedMessage(sender, identifiable as Project));
				return;
			}

			if (identifiable is Device)
			{
				stateMachineClientBusiness.Process(new DevicesSelectedMessage(sender, identifiable as Device));
				return;
			}

			if (identifiable is Rack)
			{
				stateMachineClientBusiness.Process(new RackSelectedMessage(sender, identifiable as Rack));
				return;
			}

			if (identifiable is Slot)
			{
				stateMachineClientBusiness.Process(new SlotsSelectedMessage(sender, identifiable as Slot));
				return;
			}

			if (identifiable is Article)
			{
				stateMachineClientBusiness.Process(new ModuleSelectedMessage(sender, identifiable as Module));
				return;
			}

			stateMachineClientBusiness.Process(new BusinessWaitingForInputMessage(sender));
		}

		/// <summary>
		/// One local-time value stamps the solution, when present, and the targets chosen below. A
		/// Project is stamped itself and a Network only touches the solution. For any other element
		/// the device it is or belongs to is stamped together with that device's project, and
		/// nothing further happens if no device is found.
		/// </summary>
		public static void UpdateLastWriteTime(this ISolutionGraph graph, Identifiable identifiable)
		{
			var time = System.DateTime.Now;

			var solution = graph.GetSolution();
			if (null != solution)
			{
				solution.LastWriteTime = time;
			}

			if (identifiable is Project)
			{
				((Project)identifiable).LastWriteTime = time;
				return;
			}

			if (identifiable is Network)
			{
				return;
			}

			var device = identifiable as Device ?? graph.GetDevice(identifiable);

			if (null == device)
			{
				return;
			}

			device.LastWriteTime = time;

			var project = graph.GetProject(device);
			if (null != project)
			{
				project.LastWriteTime = time;
			}
		}
	}
}
