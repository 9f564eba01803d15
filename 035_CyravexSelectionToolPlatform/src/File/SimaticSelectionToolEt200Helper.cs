/*
 * Normalises I/O-system devices in a solution graph. It removes articles that are flagged or not
 * allowed for their device type, splits multi-module devices of two types into one device per
 * module, fills missing rack article numbers, reserves and names slots, and translates legacy
 * property keys and values into current keys. The public Rectify selects every device whose type
 * is in DeviceTypes.IoSystems.All and passes them to a private pipeline that runs the per-device
 * steps in a fixed order. That pipeline collects an ErrorTuple for each removed article. Every
 * step changes the graph in place through the helper classes, and an exception is logged and ends
 * the pipeline early.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Specific = Cyravex.Business.SelectionTool.Specific;
using static Cyravex.SelectionTool.Platform.File.SimaticSelectionToolProtocol;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Module = Cyravex.Business.SelectionTool.Model.Module;

namespace Cyravex.SelectionTool.Platform.File
{
	public class SimaticSelectionToolEt200Helper
	{
		/// <summary>
		/// The device filter is lazy; the private overload evaluates it with ToList before
		/// splitting, so the set is fixed before any new devices are added.
		/// </summary>
		public static IEnumerable<ErrorTuple> Rectify(
			ISolutionGraph graph, Cyravex.Business.SelectionTool.Services.IProductService productService)
		{
			var devices =
				graph.GetIdentifiables<Device>().
					Where(d => DeviceTypes.IoSystems.All.Contains(d.DeviceTypeId));
			return Rectify(graph, devices, productService);
		}

		private static IEnumerable<ErrorTuple> Rectify(
			ISolutionGraph graph, IEnumerable<Device> devices, Cyravex.Business.SelectionTool.Services.IProductService productService)
		{
            // The graph-wide pass runs first and eagerly: ToList forces the lazy iterator, so
            // articles are removed now and their errors are kept even if a later step throws.
            IEnumerable<ErrorTuple> errorTuples = RemoveInvalidArticles(graph).ToList();
			try
			{
				// Splitting adds new devices to the project, so the device list is queried again
				// below to include them in the per-device steps.
				devices.ToList().ForEach(d => SplitDevices(graph, d));
				
				// recalculate devices
				devices = graph.GetIdentifiables<Device>().Where(d => DeviceTypes.IoSystems.All.Contains(d.DeviceTypeId)).ToList();

				// Order matters: RectifyPowerSupplySlot shifts slot positions before SetSlotNames
				// names them, and SetImFailsave must read an interface module's
				// MODULE_USAGE_FILTER before SetArticleProperties removes that key from every
				// module.
				foreach (var device in devices)
				{
					SetRackMlfb(graph, device);

				    // ToList is needed here as well; without it the removals would wait until the
				    // caller enumerates the result and would run again on each enumeration.
				    var invalidArticlesOfDevice = RemoveInvalidArticles(graph, device, productService).ToList();
                    errorTuples = errorTuples.Concat(invalidArticlesOfDevice);

					RectifyPowerSupplySlot(graph, productService, device);
					SetSlotNames(graph, device);
					SetImFailsave(graph, productService, device);
					SetArticleProperties(graph, productService, device);
					SetBooleansOfDevice(device);
					RectifyRedundanceBundle(graph, device);
				}
			}
			catch (Exception e)
			{
				// Any exception, for example from bool.Parse on an unexpected value or the
				// NotImplementedException from SetRackMlfb, is only logged. The remaining devices
				// are skipped, and the errors gathered so far are still returned.
				ServiceLocator.Current.GetInstance<ILogger>().Warning(e, e);
    		}

		    return errorTuples;
		}

        /// <summary>
        /// Ensures each slot holding a module from the bundle list is followed by a slot with the
        /// same Source and Target, inserting that second slot when the bundle module is in the last
        /// slot.
        /// </summary>
        private static void RectifyRedundanceBundle(
            ISolutionGraph graph, Device device)
        {
            foreach (var rack in graph.GetRacks(device).ToList())
            {
                var slots = graph.GetSlots(rack).OrderBy(s => s.SlotPositionInRack).ToList();

                foreach (var slot in slots.Where(s =>
                    s.Target is Module &&
                    Mlfbs.Et200M.InterfaceRedundanzBundles.Contains(((Module)s.Target).Mlfb))
                    .ToList())
                {
                    // The index is into the position-ordered snapshot, so the neighbour is the
                    // next slot in that order, not a slot looked up by position plus one.
                    var slot1Index = slots.IndexOf(slot);
                    
                    // A bundle module in the last slot has no neighbour, so a new slot is inserted.
                    var slot2 = slot1Index + 1 < slots.Count ? slots[slot1Index+1] : null;

                    // only if slot2 does not have the same edges
                    if (slot2 != null && slot2.Source == slot.Source && slot2.Target == slot.Target)
                        continue;
                    
                    // Insert new slot, if there is no slot2 or source and target of slot2 differ
                    if (slot2 == null || slot2.Source != slot2.Target)
                    {
                        // Example: a bundle module at position 2 in a rack with slots 0 to 2 gets
                        // a new slot inserted at position 3 that carries slot 2's name.
                        var newSlot = SolutionFactory.CreateSlot(slot.Name, slot.SlotPositionInRack);
                    
                        RackHelper.InsertSlot(graph, rack, slot.SlotPositionInRack + 1, newSlot);

                        slot2 = newSlot;
                    }

                    // Use slot2, because service assumes this behaviour for plugging redundant interface modules in slots (an empty is=than inserted)
                    slot2.Source = slot.Source;
                    slot2.Target = slot.Target;
                }
            }
        }

        /// <summary>
        /// For the two listed types, reserves the lowest slot for a power supply. If that slot
        /// holds an article outside the "PowerSupply" group, every slot moves up one position and
        /// an empty slot is added at 0. An empty first slot, or one holding a rack, is left alone.
        /// Example: slots 0 to 3 with a non-supply module at 0 become 1 to 4, plus a new slot 0.
        /// </summary>
        private static void RectifyPowerSupplySlot(ISolutionGraph graph, Cyravex.Business.SelectionTool.Services.IProductService productService,
				Device device)
		{
			switch (device.DeviceTypeId)
			{
				case "ET200_M":
				case "ET200_PRO":
					var racks = graph.GetRacks(device).ToList();
					foreach (var rack in racks)
					{
						// This is a deferred OrderBy; the shifting loop below enumerates it again,
						// which happens before the new slot is added, so the new slot is not
						// shifted.
						var slots = RackHelper.GetSlots(graph, rack).OrderBy(s => s.SlotPositionInRack);
						var slot = slots.FirstOrDefault();
						if (null != slot && !(slot.Target is Rack))
						{
							var article = slot.Target as Article;
							if (null != article && !productService.IsMemberOfArticleGroup(article.Mlfb, "PowerSupply"))
							{
								foreach (var s in slots)
								{
									s.SlotPositionInRack += 1;
								}
								var newSlot = SolutionFactory.CreateSlot();
								RackHelper.AddSlot(graph, rack, 0, newSlot);
							}
						}
					}
					break;
			}
		}

		/// <summary>
		/// Takes a snapshot of the slots first because removing slots while the live query is being
		/// enumerated could disturb the iteration.
		/// </summary>
		private static void RemoveAllSlotsButThis(
				ISolutionGraph graph, Rack rack, Slot slot)
		{
			foreach (var s in RackHelper.GetSlots(graph, rack).ToList())
			{
				if (s == slot)
				{
					continue;
				}

				RackHelper.RemoveSlot(graph, rack, s);
			}
		}

        /// <summary>
        /// Graph-wide cleanup of articles whose article number begins with "invalid", whatever the
        /// device type. As an iterator it removes nothing until enumerated. The candidate list is
        /// taken first so that removals do not change the query being iterated. The parent device
        /// is read before removal and reported together with the article.
        /// </summary>
        private static IEnumerable<ErrorTuple> RemoveInvalidArticles(ISolutionGraph graph)
        {
            List<Article> invalidArticles = graph.GetIdentifiables<Article>()
                .Where(article => article.Mlfb.StartsWith("invalid")).ToList();

            foreach (Article invalidArticle in invalidArticles)
            {
                var parent = graph.GetParent<Device>(invalidArticle);
                graph.Remove(invalidArticle);
                yield return new ErrorTuple(parent, invalidArticle,
                    "SimaticSelectionTool.ArticleNotInDeviceType");
            }
        }

        /// <summary>
        /// Removes each article of the device whose number is missing from the product service's
        /// list for that device type, yielding one error per removal. It is also lazy, so callers
        /// must enumerate it for anything to happen.
        /// </summary>
        private static IEnumerable<ErrorTuple> RemoveInvalidArticles(ISolutionGraph graph, Device device,
            Cyravex.Business.SelectionTool.Services.IProductService productService)
        {
            var articlesForDevice = graph.GetArticles<Article>(device).ToList();
            var articleMlfbs = productService.GetArticlesForDeviceType(device.DeviceTypeId, false, EditionsFilterMode.None).ToList();
            foreach (var article in articlesForDevice)
            {
                if (!articleMlfbs.Contains(article.Mlfb))
                {
                    graph.Remove(article);
                    yield return new ErrorTuple(device, article,
                        "SimaticSelectionTool.ArticleNotInDeviceType");
                }
            }
        }

        /// <summary>
        /// Rewrites legacy per-module property keys as current keys for the modules plugged in the
        /// device's racks. Each case translates the value only for the device types and article
        /// groups it names. For any other type, group or unmapped value, the old key is still
        /// removed and no new key is written. The property list is copied so that keys can be added
        /// and removed during the loop.
        /// </summary>
        private static void SetArticleProperties(ISolutionGraph graph, Cyravex.Business.SelectionTool.Services.IProductService productService, Device device)
		{
			foreach (var module in graph.GetModulesPluggedInRacks(device))
			{
				foreach (var pair in module.Properties.ToList())
				{
					switch (pair.Key)
					{
						case "ET200S_PME_Adresse_Raum":
							switch (device.DeviceTypeId)
							{
								case "ET200_S":
									switch (pair.Value as string)
									{
										case "0":
											module.Properties.SetKeyValue("AddressSpacePowermodule", "None");
											break;
										case "1":
											module.Properties.SetKeyValue("AddressSpacePowermodule", "Statusbyte");
											break;
										case "2":
											module.Properties.SetKeyValue("AddressSpacePowermodule", "Optionshandling");
											break;
										case "3":
											module.Properties.SetKeyValue("AddressSpacePowermodule", "StatusbyteAndOptionshandling");
											break;
									}
									break;
							}
							module.Properties.Remove("ET200S_PME_Adresse_Raum");
							break;
						case "MODULE_USAGE_CHANNEL":
							if ("ET200_ISP" == device.DeviceTypeId)
							{
								switch (pair.Value as string)
								{
									case "0":
										module.Properties.SetKeyValue("DigitalInputChannelUsage", "DigitalInput8");
										break;
									case "1":
										module.Properties.SetKeyValue("DigitalInputChannelUsage", "DigitalInput6Counter2");
										break;
									case "2":
										module.Properties.SetKeyValue("DigitalInputChannelUsage", "DigitalInput6FrequencyMeter2");
										break;
								}
							}
							module.Properties.Remove("MODULE_USAGE_CHANNEL");
							break;
						case "MODULE_USAGE_FILTER":
							switch (device.DeviceTypeId)
							{
								case "ET200_M":
									// Only modules whose SeparatorModuleRequired article property
									// is true get a FailsafeType, and values other than "4" and
									// "8" set nothing.
									if (productService.GetArticlePropertyValue(module.Mlfb, 
											"SeparatorModuleRequired").AsBool())
									{
										switch (pair.Value as string)
										{
											case "4":
												module.Properties.SetKeyValue("FailsafeType", "Sil2");
												break;
											case "8":
												module.Properties.SetKeyValue("FailsafeType", "Sil3");
												break;
										}
									}
									break;
							}
							module.Properties.Remove("MODULE_USAGE_FILTER");
							break;
						case "MODULE_USAGE_GEBER_CURRENT":
							switch (device.DeviceTypeId)
							{
								case "ET200_ECOPN":
									if (productService.IsMemberOfArticleGroup(module.Mlfb, "DigitalInput") ||
											productService.IsMemberOfArticleGroup(module.Mlfb, "AnalogInput"))
									{
										module.Properties.SetKeyValue("EncoderCurrent", pair.Value);
									}
									else
									if (productService.IsMemberOfArticleGroup(module.Mlfb, "DigitalOutput") ||
											productService.IsMemberOfArticleGroup(module.Mlfb, "DigitalInputOutput") ||
											productService.IsMemberOfArticleGroup(module.Mlfb, "IoLinkMaster"))
									{
										var value = Convert.ToDouble(pair.Value);
										module.Properties.SetKeyValue("SumCurrent1L", value / 1000.0);
									}
									break;
								case "ET200_PRO":
									if (productService.IsMemberOfArticleGroup(module.Mlfb, "DigitalInput") ||
											productService.IsMemberOfArticleGroup(module.Mlfb, "AnalogInput"))
									{
										module.Properties.SetKeyValue("EncoderCurrent", pair.Value);
									}
									break;
							}
							module.Properties.Remove("MODULE_USAGE_GEBER_CURRENT");
							break;
						case "MODULE_USAGE_HART_VARIABLE":
							if ("ET200_ISP" == device.DeviceTypeId)
							{
								module.Properties.SetKeyValue("AnalogModuleHartVariables", pair.Value);
							}
							module.Properties.Remove("MODULE_USAGE_HART_VARIABLE");
							break;
						case "MODULE_USAGE_OPTIONENHANDLING_WITHOUT_RESERVEMODULE":
							if ("ET200_S" == device.DeviceTypeId)
							{
								// bool.Parse accepts "true" or "false" in any letter case and
								// throws on anything else; the value is written back as "True" or
								// "False". This is the one legacy key that the method leaves in
								// place.
								module["ConfigurationControl"] = bool.Parse(pair.Value as string).ToString(CultureInfo.InvariantCulture);
							}
							break;
						case "MODULE_USAGE_SUM_CURRENT":
							switch (device.DeviceTypeId)
							{
								case "ET200_ECOPN":
									// For this type the value is copied unchanged, without an
									// article-group check.
									module.Properties.SetKeyValue("SumCurrent2L", pair.Value);
									break;
								case "ET200_PRO":
								case "ET200_S":
									if (productService.IsMemberOfArticleGroup(module.Mlfb, "DigitalOutput") || 
											productService.IsMemberOfArticleGroup(module.Mlfb, "DigitalInputOutput"))
									{
										module.Properties.SetKeyValue("SumCurrent", pair.Value);
									}
									else
									if (productService.IsMemberOfArticleGroup(module.Mlfb, "ReverseStarter") ||
											productService.IsMemberOfArticleGroup(module.Mlfb, "DirectStarter") || 
											productService.IsMemberOfArticleGroup(module.Mlfb, "FrequencyConverter") || 
											productService.IsMemberOfArticleGroup(module.Mlfb, "RepairSwitch"))
									{
										module.Properties.SetKeyValue("SumCurrent400V", pair.Value);
									}
									break;
							}
							module.Properties.Remove("MODULE_USAGE_SUM_CURRENT");
							break;
						case "MODULE_USAGE_TENSION_VALUE":
							switch (device.DeviceTypeId)
							{
								case "ET200_S":
									if (productService.IsMemberOfArticleGroup(module.Mlfb, "Powermodule24V48Vdc"))
									{
										switch (pair.Value as string)
										{
											case "1":
												module.Properties.SetKeyValue("SupplyVoltage24V48Vdc", "Dc24");
												break;
											case "2":
												module.Properties.SetKeyValue("SupplyVoltage24V48Vdc", "Dc48");
												break;
										}
									} 
									else
									if (productService.IsMemberOfArticleGroup(module.Mlfb, "Powermodule24V48Vdc230Vac"))
									{
										switch (pair.Value as string)
										{
											case "1":
												module.Properties.SetKeyValue("SupplyVoltage24V48Vdc230Vac", "Dc24");
												break;
											case "2":
												module.Properties.SetKeyValue("SupplyVoltage24V48Vdc230Vac", "Dc48");
												break;
											case "3":
												module.Properties.SetKeyValue("SupplyVoltage24V48Vdc230Vac", "Ac24");
												break;
											case "4":
												module.Properties.SetKeyValue("SupplyVoltage24V48Vdc230Vac", "Ac48");
												break;
											case "6":
												module.Properties.SetKeyValue("SupplyVoltage24V48Vdc230Vac", "Ac120");
												break;
											case "7":
												module.Properties.SetKeyValue("SupplyVoltage24V48Vdc230Vac", "Ac230");
												break;
										}
									}
									break;
							}
							module.Properties.Remove("MODULE_USAGE_TENSION_VALUE");
							break;
						case "PROP_KEY_MOD_USAGE_ADRESSRAUM_4SI_IO_LINK":
							switch (device.DeviceTypeId)
							{
								case "ET200_S":
									switch (pair.Value as string)
									{
										// Matching uses the exact legacy text, so any difference
										// in spelling or spacing leaves AddressSpaceIoLinkMaster
										// unset.
										case "16 Byte Input / 16 Byte Output":
											module.Properties.SetKeyValue("AddressSpaceIoLinkMaster", "16ByteInput16ByteOutput");
											break;
										case "1 Byte Input":
											module.Properties.SetKeyValue("AddressSpaceIoLinkMaster", "1ByteInput");
											break;
										case "1 Byte Input / 1 Byte Output":
											module.Properties.SetKeyValue("AddressSpaceIoLinkMaster", "1ByteInput1ByteOutput");
											break;
										case "32 Byte Input / 32 Byte Output":
											module.Properties.SetKeyValue("AddressSpaceIoLinkMaster", "32ByteInput32ByteOutput");
											break;
										case "4 Byte Input":
											module.Properties.SetKeyValue("AddressSpaceIoLinkMaster", "4ByteInput");
											break;
										case "4 Byte Input / 4 Byte Output":
											module.Properties.SetKeyValue("AddressSpaceIoLinkMaster", "4ByteInput4ByteOutput");
											break;
										case "8 Byte Input / 8 Byte Output":
											module.Properties.SetKeyValue("AddressSpaceIoLinkMaster", "8ByteInput8ByteOutput");
											break;
										case "1 Byte Output":
											module.Properties.SetKeyValue("AddressSpaceIoLinkMaster", "1ByteOutput");
											break;
										case "4 Byte Output":
											module.Properties.SetKeyValue("AddressSpaceIoLinkMaster", "4ByteOutput");
											break;
									}
									break;
							}
							module.Properties.Remove("PROP_KEY_MOD_USAGE_ADRESSRAUM_4SI_IO_LINK");
							break;
						case "PROP_KEY_MOD_USAGE_ET200S_SI_ADRESSRAUM":
							switch (device.DeviceTypeId)
							{
								case "ET200_S":
									switch (pair.Value as string)
									{
										case "0":
											module.Properties.SetKeyValue("AddressSpaceSerialInterface", "4Byte");
											break;
										case "1":
											module.Properties.SetKeyValue("AddressSpaceSerialInterface", "8Byte");
											break;
										case "2":
											module.Properties.SetKeyValue("AddressSpaceSerialInterface", "32Byte");
											break;
									}
									break;
							}
							module.Properties.Remove("PROP_KEY_MOD_USAGE_ET200S_SI_ADRESSRAUM");
							break;
					}
				}
			}
		}

		/// <summary>
		/// Derives the device-level Failsafe and FailsafeType from the first interface module that
		/// carries MODULE_USAGE_FILTER. It then removes that key from the module and returns, so
		/// later interface modules are not consulted. Codes not listed still mark the device
		/// StandardAndFailsafe but set no FailsafeType.
		/// </summary>
		private static void SetImFailsave(
				ISolutionGraph graph, Cyravex.Business.SelectionTool.Services.IProductService productService, Device device)
		{
			switch (device.DeviceTypeId)
			{
				case "ET200_ISP":
				case "ET200_M":
				case "ET200_PRO":
				case "ET200_S":
					foreach (var module in graph.GetModulesPluggedInRacks(device))
					{
						if (productService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule"))
						{
							if (module.Properties.ContainsKey("MODULE_USAGE_FILTER"))
							{
								switch (module.Properties.GetKeyValue("MODULE_USAGE_FILTER") as string)
								{
									case "1":
										device.Properties.SetKeyValue("Failsafe", "Standard");
										break;
									case "10":
									case "12":
										device.Properties.SetKeyValue("Failsafe", "StandardAndFailsafe");
										device.Properties.SetKeyValue("FailsafeType", "ProfiSafe");
										break;
									case "18":
									case "20":
										device.Properties.SetKeyValue("Failsafe", "StandardAndFailsafe");
										device.Properties.SetKeyValue("FailsafeType", "SolutionLocal");
										break;
									case "34":
									case "36":
										device.Properties.SetKeyValue("Failsafe", "StandardAndFailsafe");
										device.Properties.SetKeyValue("FailsafeType", "ProfiSafeAndSolutionLocal");
										break;
									default:
										device.Properties.SetKeyValue("Failsafe", "StandardAndFailsafe");
										break;
								}
								module.Properties.Remove("MODULE_USAGE_FILTER");
								return;
							}
						}
					}
					break;
			}
		}
		
		/// <summary>
		/// Converts three legacy device flags of one type into current keys, passing each through
		/// bool.Parse so the result is "True" or "False". A value that is not a string fails the
		/// cast, and text other than true or false makes bool.Parse throw.
		/// </summary>
		private static void SetBooleansOfDevice(Device device)
		{
			switch (device.DeviceTypeId)
			{
				case "ET200_S":
					foreach (var property in device.Properties.ToList())
					{
						switch (property.Key)
						{
							case "PACK_ADDRESS_ROOM":
								device["AdressSpacePack"] = bool.Parse((string) property.Value).ToString(CultureInfo.InvariantCulture);
								device.Properties.Remove("PACK_ADDRESS_ROOM");
								break;
							case "OPTIONENHANDLING":
								device["ConfigurationControl"] = bool.Parse((string) property.Value).ToString(CultureInfo.InvariantCulture);
								device.Properties.Remove("OPTIONENHANDLING");
								break;
							case "OPTIONENHANDLING_RESERVE":
								device["ConfigurationControlReserve"] = bool.Parse((string) property.Value).ToString(CultureInfo.InvariantCulture);
								device.Properties.Remove("OPTIONENHANDLING_RESERVE");
								break;
						}
					}
					break;
			}
		}
		
		/// <summary>
		/// Assigns an article number only to racks that have none; racks that already have one are
		/// left untouched, including their RackLength.
		/// </summary>
		private static void SetRackMlfb(ISolutionGraph graph, Device device)
		{
			foreach (var rack in graph.GetRacks(device))
			{
				if (string.IsNullOrEmpty(rack.Mlfb))
				{
					switch (device.DeviceTypeId)
					{
						case "ET200_ECO":
						case "ET200_ECOPN":
						case "ET200_S":
						case "ET200_SP":
							rack.Mlfb = "6ES5710-8MA11";
							break;
						case "ET200_ISP":
							rack.Mlfb = "6ES7390-1AE80-0AA0";
							break;
						case "ET200_M":
							// The comparison with bool.TrueString is exact and case-sensitive, so
							// only "True" selects the first number, and any other value selects
							// the second.
							rack.Mlfb =
								(string)device.Properties.GetKeyValue("ActiveBackplaneBus") == bool.TrueString
									? "6ES7195-1GA00-0XA0"
									: "6ES7390-1AB60-0AA0";
							break;
						case "ET200_PRO":
							rack.Mlfb = "6ES7194-4GA00-0AA0";
							break;
						default:
							// Reached for I/O-system types not listed here; Rectify catches the
							// exception and logs it.
							throw new NotImplementedException(
								string.Format("device.DeviceTypeId={0}", device.DeviceTypeId));
					}
					// A rack that already carries RackLength keeps its existing value.
					if (!rack.Properties.ContainsKey("RackLength"))
						rack.Properties.Add("RackLength", "Auto");
				}
			}
		}
		
		/// <summary>
		/// Reads the two redundancy flags, treating an absent flag as false, and names each slot
		/// using the type's naming helper. It creates a slot for each named position that has none.
		/// The number of names is the slot count or a per-type minimum, whichever is larger.
		/// Example: an ET200_M rack with 5 slots gets 12 names, so slots 0 to 4 are renamed and
		/// slots 5 to 11 are created.
		/// </summary>
		public static void SetSlotNames(ISolutionGraph graph, Device device)
		{
			var redundantInterfacemodule = false;
			var redundantPowerSupply = false;
			var redundancyString = device.Properties.GetKeyValue("RedundantInterfacemodule") as string;
			if (redundancyString != null)
			{
				redundantInterfacemodule = bool.Parse(redundancyString);
			}
			var powerRedundantString = device.Properties.GetKeyValue("RedundantPowerSupply") as string;
			if (powerRedundantString != null)
			{
				redundantPowerSupply = bool.Parse(powerRedundantString);
			}

			foreach (var rack in graph.GetRacks(device).ToList())
			{
				var slots = graph.GetSlots(rack).OrderBy(s => s.SlotPositionInRack).ToList();
				IList<string> slotNames;
				int length;
				switch (device.DeviceTypeId)
				{
					case "ET200_ISP":
						length = Math.Max(slots.Count, 36);
						slotNames = Specific.IoSystems.Isp.Helper.CreateSlotNames(redundantInterfacemodule,
							redundantPowerSupply, length).ToList();
						break;
					case "ET200_M":
						length = Math.Max(slots.Count, 12);
						slotNames = Specific.IoSystems.M.Helper.CreateSlotNames(redundantInterfacemodule, redundantPowerSupply,
							Math.Max(slots.Count, 12)).ToList();
						break;
					case "ET200_PRO":
						length = Math.Max(slots.Count, 18);
						slotNames = Specific.IoSystems.Pro.Helper.CreateSlotNames(Math.Max(slots.Count, 18)).ToList();
						break;
					case "ET200_S":
						length = Math.Max(slots.Count, 64);
						slotNames = Specific.IoSystems.S.Helper.CreateSlotNames(Math.Max(slots.Count, 64)).ToList();
						break;
					default:
						// This returns rather than continues, which ends the method for all racks;
						// every rack shares the device's type, so the outcome is the same.
						return;
				}

				for (var i = 0; i < slotNames.Count; i++)
				{
					// Slots are matched by position, not by list index, so gaps in positions get
					// new slots. A slot whose position is at or beyond the number of names keeps
					// its name.
					var slot = slots.FirstOrDefault(s => s.SlotPositionInRack == i);
					if (null != slot)
					{
						slot.Name = slotNames[i];
					}
					else
					{
						var newSlot = SolutionFactory.CreateSlot(slotNames[i], i);
						RackHelper.AddSlot(graph, rack, i, newSlot);
					}
				}
			}
		}
		
		/// <summary>
		/// For the two listed types, leaves each rack with a single module. A rack with more than
		/// one plugged module keeps the first and moves every other module into a new device of the
		/// same type in the same project. Each new device has one rack with a single slot "0" at
		/// position 0. Example: a rack with three modules produces two new devices.
		/// </summary>
		private static void SplitDevices(ISolutionGraph graph, Device device)
		{
			switch (device.DeviceTypeId)
			{
				case "ET200_ECO":
				case "ET200_ECOPN":
					var project = graph.GetParent<Project>(device);

					var racks = graph.GetRacks(device).ToList();
					foreach (var rack in racks)
					{
						var modules = graph.GetPluggedModules(rack).ToList();
						if (modules.Count > 1)
						{
							for (var i = 1; i < modules.Count; i++)
							{
								var module = modules[i];
								var newDevice = SolutionFactory.CreateDevice(module.Name, device.DeviceTypeId);
								ProjectHelper.AddDevice(graph, project, newDevice);

								// The new rack gets the same article number that SetRackMlfb
								// assigns to these types.
								var newRack = SolutionFactory.CreateRack("6ES5710-8MA11");
								DeviceHelper.AddRack(graph, newDevice, newRack, 0);

								var slot = SolutionFactory.CreateSlot("0", 0);
								RackHelper.AddSlot(graph, newRack, 0, slot);

								// The module's outgoing-edge subgraph is captured before the
								// module is removed, and a clone of it is attached under the new
								// slot.
								var subgraph = graph.CreateSubGraphFromOutgoingEdges(module);
								graph.Remove(module);
								var subGraph = (IGraph) subgraph.Clone();
								graph.AddSubGraph(subGraph, slot);
							}
							// The lowest-positioned slot still holding a module is renamed "0",
							// and every other slot of the original rack is removed.
							var s = graph.GetSlots(rack).Where(slot => slot.Target is Module).OrderBy(slot => slot.SlotPositionInRack).First();
							s.Name = "0";
							RemoveAllSlotsButThis(graph, rack, s);
						}
					}
					break;
			}
		}
	}
}
