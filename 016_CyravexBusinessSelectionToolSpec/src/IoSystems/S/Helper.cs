/*
 * Provides static helpers for I/O system configurations: building a rack with numbered slots,
 * splitting the modules plugged into a device's racks into load groups, and comparing two articles
 * by catalogue properties and article groups. All lookups go through an ISolutionGraph for placed
 * structure (racks, slots, modules, accessories) and an IProductService for catalogue data keyed
 * by Mlfb. The three load-group builders share one pattern. A running module list is collected,
 * and when a new group opens, or at the end, that list is stored on the latest LoadGroupModule,
 * found at listLoadGroups[listIndex - 1]. Most Same* predicates return false when catalogue data
 * needed for the comparison is missing.
 */
namespace Cyravex.Business.SelectionTool.Specific.IoSystems.S
{
	using System.Collections.Generic;
	using System.Linq;

	using Business.SelectionTool.Model;
	using Business.SelectionTool.Services;

	using Collections;
	using Collections.Generic;

	using Units;

	public static class Helper
	{
		/// <summary>
		/// Number of slots CreateRackAndSlots creates and the default for CreateSlotNames, giving
		/// slot names "0" through "63".
		/// </summary>
		public const int DefaultSlotQuantity = 64;

		/// <summary>
		/// Reports whether adding module to moduleList would overflow the additional terminal on
		/// the group's supply module. It returns true only when the summed widths exceed the
		/// terminal width. It sets loadGroupIsOpen to false when they reach or exceed it. Example:
		/// terminal width 60 and list total 45. A module of width 15 gives 60, so it returns false
		/// and closes the group, and the caller adds the module and marks the group full. A module
		/// of width 20 gives 65, so it returns true.
		/// </summary>
		private static bool AdditionalTerminalIsFull(
			Module module, LoadGroupModule loadGroupList, List<Module> moduleList, ISolutionGraph solutionGraph,
			IProductService productService, out bool loadGroupIsOpen)
		{
			// Defaults to open so that every early false return leaves the group open.
			loadGroupIsOpen = true;
			// The group's opener arrives here with an empty list, so it is always accepted without
			// a width check.
			if (!moduleList.Any())
			{
				return false;
			}

			var loadGroupModule = loadGroupList.ModuleWithSupply;
			if (null == loadGroupModule)
			{
				return false;
			}

			var additionalTerminal = solutionGraph.GetAccessories(loadGroupModule).FirstOrDefault(ac => productService.IsMemberOfArticleGroup(ac.Mlfb, "AdditionalTerminal"));
			if (null == additionalTerminal)
			{
				return false;
			}

			// Widths missing from the catalogue are dropped, and if none remain, Sum receives one
			// null meter value instead of an empty sequence.
			var currentLoadGroupWidth = moduleList.Select(
					moduleInList => { return productService.GetArticlePropertyValue(moduleInList.Mlfb, "Width"); }).Where(
					x => x != null)
				.DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Meter)).Sum();

			var moduleWidth = productService.GetArticlePropertyValue(module.Mlfb, "Width");
			var additionalTerminalWidth = productService.GetArticlePropertyValue(additionalTerminal.Mlfb, "Width");

			// Exact fill closes the group but still accepts the module; only the strict overflow
			// below rejects it.
			if (currentLoadGroupWidth + moduleWidth == additionalTerminalWidth)
			{
				loadGroupIsOpen = false;
			}

			if (currentLoadGroupWidth + moduleWidth > additionalTerminalWidth)
			{
				loadGroupIsOpen = false;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Places the rack with the fixed article number on the device, sets its proposed order
		/// quantity to zero and sets its "RackLength" property to "Auto".
		/// </summary>
		public static Rack CreateRack(ISolutionGraph solutionGraph, Device device)
		{
			var rack = solutionGraph.CreateRack(device, "6ES5710-8MA11");
			rack.ProposedOrderQuantity = 0;
			rack.Properties.Add("RackLength", "Auto");
			return rack;
		}

		public static Rack CreateRackAndSlots(Device device, ISolutionGraph solutionGraph)
		{
			var rack = CreateRack(solutionGraph, device);
			var slotNames = CreateSlotNames(DefaultSlotQuantity);
			solutionGraph.CreateSlots(rack, slotNames);
			return rack;
		}

		/// <summary>
		/// Lazy iterator of plain decimal names, e.g. quantity 3 yields "0", "1", "2"; zero or a
		/// negative quantity yields nothing.
		/// </summary>
		public static IEnumerable<string> CreateSlotNames(int quantity = DefaultSlotQuantity)
		{
			if (quantity == 0)
			{
				yield break;
			}

			for (var i = 0; i < quantity; i++)
			{
				yield return $"{i:d}";
			}
		}

		/// <summary>
		/// Walks every rack's slots in order and groups modules behind additional terminals. A
		/// group opens at a module that is in one of the start groups and carries an
		/// AdditionalTerminal accessory, but only while no group is open. Later modules join it
		/// until AdditionalTerminalIsFull closes it. A module that would overflow is left out of
		/// every group. Modules met after a group closes are skipped until the next qualifying
		/// opener.
		/// </summary>
		public static IEnumerable<LoadGroupModule> GetAdditionalTerminal(
			Device currentDevice, ISolutionGraph solutionGraph, IProductService productService)
		{
			// Shared across racks, so a group left open at the end of one rack continues into the
			// next.
			var loadGroupIsOpen = false;

			var listLoadGroups = new List<LoadGroupModule>();
			var listIndex = 0;
			var listLoadGroup = new List<Module>();

			var listModulesCanStart = new List<string> { "ElectronicModule", "FunctionModule", "IoLinkMaster", "Reservemodule" };

			foreach (var rack in solutionGraph.GetRacks(currentDevice))
			{
				foreach (var plaggedModule in solutionGraph.GetSlots(rack).Select(solutionGraph.GetModule))
				{
					// GetModule yields null for empty slots.
					if (null == plaggedModule)
					{
						continue;
					}

					var moduleGroupNames = productService.GetArticleGroupNames(plaggedModule.Mlfb).ToList();
					// A qualifying module met while a group is still open joins that group rather
					// than starting a new one.
					if (moduleGroupNames.Intersect(listModulesCanStart).Any() && ModuleHasAdditionalTerminal(plaggedModule, solutionGraph, productService) && !loadGroupIsOpen)
					{
						// Stores the previous group's collected modules before the running list is
						// replaced.
						if (listLoadGroup.Count > 0 && listIndex > 0)
						{
							listLoadGroups[listIndex - 1].Modules = listLoadGroup;
						}

						listLoadGroup = new List<Module>();

						listIndex++;
						// Indexes are 1-based, so the newest group is always at listIndex - 1.
						listLoadGroups.Add(new LoadGroupModule(plaggedModule, listIndex));
						loadGroupIsOpen = true;
					}

					if (loadGroupIsOpen)
					{
						if (!AdditionalTerminalIsFull(plaggedModule, listLoadGroups[listIndex - 1], listLoadGroup, solutionGraph, productService, out loadGroupIsOpen))
						{
							listLoadGroup.Add(plaggedModule);
							// Exact fill: the module is kept and the group is marked full;
							// loadGroupIsOpen is now false, so the next qualifying module opens a
							// new group.
							if (!loadGroupIsOpen)
							{
								listLoadGroups[listIndex - 1].IsFull = true;
							}
						}
						else
						{
							// Overflow: the module is not added, and the group is marked full and
							// closed.
							listLoadGroups[listIndex - 1].IsFull = true;
						}
					}
				}
			}

			// Stores the last running list, which no later opener would have flushed.
			if (listIndex > 0 && listLoadGroup.Any())
			{
				listLoadGroups[listIndex - 1].Modules = listLoadGroup;
			}

			return listLoadGroups;
		}

		/// <summary>
		/// Returns the module in slot 0 of the first rack DeviceHelper.GetRacks returns, or null
		/// when there is no rack, slot or module.
		/// </summary>
		public static Module GetInterfacemodule(Device device, ISolutionGraph solutionGraph)
		{
			var rack = DeviceHelper.GetRacks(solutionGraph, device, false).FirstOrDefault();
			if (null == rack)
			{
				return null;
			}

			var slot = RackHelper.GetSlot(solutionGraph, rack, 0);
			if (null == slot)
			{
				return null;
			}

			return SlotHelper.GetModule(solutionGraph, slot);
		}

		/// <summary>
		/// Walks the modules in the device's racks as one sequence. A PowermoduleMotorstarter
		/// member opens a group and is also its first member, because it is in the start list.
		/// Example: [A motor starter, P power module, B motor starter, Y other]. A is collected
		/// while listIndex is 0 and is never stored. P opens group 1, and P and B are collected. Y
		/// stores [P, B] on group 1 and starts an empty list.
		/// </summary>
		public static IEnumerable<LoadGroupModule> GetLoadGroupsMotorStarter(
			Device currentDevice, ISolutionGraph solutionGraph, IProductService productService)
		{
			var listLoadGroups = new List<LoadGroupModule>();
			var listIndex = 0;
			var listLoadGroup = new List<Module>();

			var listModulesCanStart = new List<string>
			{
				"MotorStarter", "ContactMultiplier", "PowermoduleMotorstarter", "DistanceModule", "BrakeControl"
			};

			foreach (var plaggedModule in DeviceHelper.GetModulesPluggedInRacks(solutionGraph, currentDevice))
			{
				var moduleGroupNames = productService.GetArticleGroupNames(plaggedModule.Mlfb).ToList();
				if (moduleGroupNames.Contains("PowermoduleMotorstarter"))
				{
					// Flushes the previous group's list before the new power module starts its
					// own.
					if (listLoadGroup.Count > 0 && listIndex > 0)
					{
						listLoadGroups[listIndex - 1].Modules = listLoadGroup;
					}

					listLoadGroup = new List<Module>();

					listIndex++;
					listLoadGroups.Add(new LoadGroupModule(plaggedModule, listIndex));
				}

				// A module in none of these groups ends the current run: the list is stored on the
				// latest group and a fresh list is started.
				if (!moduleGroupNames.Intersect(listModulesCanStart).Any())
				{
					if (listLoadGroup.Count > 0 && listIndex > 0)
					{
						listLoadGroups[listIndex - 1].Modules = listLoadGroup;
					}

					listLoadGroup = new List<Module>();
				}
				else
				{
					listLoadGroup.Add(plaggedModule);
				}
			}

			if (listIndex > 0 && listLoadGroup.Any())
			{
				listLoadGroups[listIndex - 1].Modules = listLoadGroup;
			}

			return listLoadGroups;
		}

		/// <summary>
		/// Returns no groups at all when the device's FailsafeType property is "ProfiSafe".
		/// Otherwise, a module accepted by ModuleForOpenSolutionLocalLoadGroup opens a group. While
		/// the group is open, every module outside ElectronicModule is collected, including the
		/// opener. A PowermoduleConnectionPmx module closes the group when its predecessor slot
		/// holds a module other than "3RK1903-0BA00". It is added as the group's last member before
		/// the group closes.
		/// </summary>
		public static IEnumerable<LoadGroupModule> GetLoadGroupsSolutionLocal(
			Device currentDevice, ISolutionGraph solutionGraph, IProductService productService)
		{
			var loadGroupIsOpen = false;

			var listLoadGroups = new List<LoadGroupModule>();
			var listIndex = 0;
			var listLoadGroup = new List<Module>();

			var failsafeType = currentDevice.Properties.GetKeyValue("FailsafeType") as string;
			if (failsafeType == "ProfiSafe")
			{
				return listLoadGroups;
			}

			foreach (var plaggedModule in DeviceHelper.GetModulesPluggedInRacks(solutionGraph, currentDevice))
			{
				int variant;
				// variant is filled by the check but not read here.
				if (ModuleForOpenSolutionLocalLoadGroup(plaggedModule, solutionGraph, productService, out variant))
				{
					if (listLoadGroup.Count > 0 && listIndex > 0)
					{
						listLoadGroups[listIndex - 1].Modules = listLoadGroup;
					}

					listLoadGroup = new List<Module>();

					listIndex++;
					listLoadGroups.Add(new LoadGroupModule(plaggedModule, listIndex));
					loadGroupIsOpen = true;
				}

				// A PMX module without a predecessor slot or module neither closes the group nor
				// is added here.
				if (productService.IsMemberOfArticleGroup(plaggedModule.Mlfb, "PowermoduleConnectionPmx"))
				{
					var slot = ArticleHelper.GetSlot(solutionGraph, plaggedModule);

					var slotBefore = SlotHelper.GetPredecessorSlot(solutionGraph, slot, true);
					if (null != slotBefore)
					{
						var moduleBefore = SlotHelper.GetModule(solutionGraph, slotBefore);
						// When the predecessor is "3RK1903-0BA00", that pair itself opened the
						// group, so the PMX module only joins it below.
						if (null != moduleBefore && moduleBefore.Mlfb != "3RK1903-0BA00")
						{
							listLoadGroup.Add(plaggedModule);

							if (listLoadGroup.Count > 0 && listIndex > 0)
							{
								listLoadGroups[listIndex - 1].Modules = listLoadGroup;
							}

							listLoadGroup = new List<Module>();
							// Closing here also keeps the PMX module from being added a second
							// time below.
							loadGroupIsOpen = false;
						}
					}
				}

				if (!productService.IsMemberOfArticleGroup(plaggedModule.Mlfb, "ElectronicModule")
					& loadGroupIsOpen)
				{
					listLoadGroup.Add(plaggedModule);
				}
			}

			if (listIndex > 0 && listLoadGroup.Any())
			{
				listLoadGroups[listIndex - 1].Modules = listLoadGroup;
			}

			return listLoadGroups;
		}

		/// <summary>
		/// Returns four counts in fixed order: DigitalInputCount, DigitalOutputCount,
		/// AnalogInputCount, AnalogOutputCount.
		/// </summary>
		public static IEnumerable<int> GetSignalCounts(IProductService productService, string mlfb)
		{
			var dqcc = productService.GetArticlePropertyValue(mlfb, "DigitalInputCount").AsInt();
			var dqac = productService.GetArticlePropertyValue(mlfb, "DigitalOutputCount").AsInt();
			var aqec = productService.GetArticlePropertyValue(mlfb, "AnalogInputCount").AsInt();
			var aqac = productService.GetArticlePropertyValue(mlfb, "AnalogOutputCount").AsInt();

			var result = new List<int> { dqcc, dqac, aqec, aqac };

			return result;
		}

		/// <summary>
		/// Splits a power module voltage code, e.g. "Ac230" gives "230" with voltageType "AC". Any
		/// other value, including null, gives two empty strings, which
		/// ModuleIsAllowedForPowerModule treats as not allowed.
		/// </summary>
		public static string GetVoltagePm(string pmVoltageString, out string voltageType)
		{
			switch (pmVoltageString)
			{
				case "Dc24":
					voltageType = "DC";
					return "24";
				case "Dc48":
					voltageType = "DC";
					return "48";
				case "Ac24":
					voltageType = "AC";
					return "24";
				case "Ac48":
					voltageType = "AC";
					return "48";
				case "Ac120":
					voltageType = "AC";
					return "120";
				case "Ac230":
					voltageType = "AC";
					return "230";
				default:
					voltageType = string.Empty;
					return string.Empty;
			}
		}

		public static bool IsCpuModule(IProductService productService, string mlfb)
		{
			return productService.IsMemberOfArticleGroup(mlfb, "Cpu");
		}

		/// <summary>
		/// Checks are tried in order, so a module in several lists takes the first match. PMD
		/// F1/F2/F4 groups, or "3RK1903-0BA00" directly followed by a PMX module, give variant 1.
		/// PowermodulePmdFX1 gives variant 2. Any other module gives false with variant 0.
		/// </summary>
		private static bool ModuleForOpenSolutionLocalLoadGroup(
			Module module, ISolutionGraph solutionGraph, IProductService productService, out int variant)
		{
			variant = 0;
			var listPowerModules = new List<string> { "PowermodulePmdF1", "PowermodulePmdF2", "PowermodulePmdF4" };

			var articleGroupNames = productService.GetArticleGroupNames(module.Mlfb).ToList();
			if (articleGroupNames.Intersect(listPowerModules).Any())
			{
				variant = 1;
				return true;
			}

			if (module.Mlfb == "3RK1903-0BA00")
			{
				var loadingPowerModulSlot = ArticleHelper.GetSlot(solutionGraph, module);
				if (null != loadingPowerModulSlot)
				{
					// The article opens a group only when its successor slot holds a
					// PowermoduleConnectionPmx module.
					var slot = SlotHelper.GetSuccessorSlot(solutionGraph, loadingPowerModulSlot);
					if (null != slot)
					{
						var pluggedModule = SlotHelper.GetModule(solutionGraph, slot);
						if (null != pluggedModule && productService.IsMemberOfArticleGroup(pluggedModule.Mlfb, "PowermoduleConnectionPmx"))
						{
							variant = 1;
							return true;
						}
					}
				}
			}

			if (articleGroupNames.Contains("PowermodulePmdFX1"))
			{
				variant = 2;
				return true;
			}

			return false;
		}

		/// <summary>
		/// A null accessory collection counts as having no additional terminal.
		/// </summary>
		private static bool ModuleHasAdditionalTerminal(
			Module module, ISolutionGraph solutionGraph, IProductService productService)
		{
			var accessories = solutionGraph.GetAccessories(module);
			return accessories != null && accessories.Any(ac => productService.IsMemberOfArticleGroup(ac.Mlfb, "AdditionalTerminal"));
		}

		/// <summary>
		/// A module without Voltage or VoltageType data is allowed with any power module.
		/// Otherwise, the power module's voltage comes from the first supply property it has, or
		/// else from its catalogue lists. Example: module voltages {24 V}, types {"UC"}, widened to
		/// {AC, DC}, with a power module property "Dc24" that gives ("24", "DC"). 24 V and DC both
		/// match, so the result is true.
		/// </summary>
		public static bool ModuleIsAllowedForPowerModule(
			string moduleMlfb, Module powerModule, IProductService productService)
		{
			string voltageType;
			var voltages = productService.GetArticlePropertyValues(moduleMlfb, "Voltage").ToList();
			if (!voltages.Any())
			{
				return true;
			}

			var voltageTypes = productService.GetArticlePropertyValues(moduleMlfb, "VoltageType").ToList();
			if (!voltageTypes.Any())
			{
				return true;
			}

			// Universal "UC" or "AC/DC" modules are widened to match both AC and DC supplies.
			if (voltageTypes.Contains(ValueWithUnit.Create("UC", Unit.String))
				|| voltageTypes.Contains(ValueWithUnit.Create("AC/DC", Unit.String)))
			{
				voltageTypes = new List<ValueWithUnit>
				{
					ValueWithUnit.Create("AC", Unit.String), ValueWithUnit.Create("DC", Unit.String)
				};
			}

			// A supply property set on the power module instance overrides its catalogue data.
			// This key is checked first, so it wins if both keys are present.
			if (powerModule.Properties.ContainsKey("SupplyVoltage24V48Vdc"))
			{
				string voltage = GetVoltagePm(
						powerModule.Properties.GetKeyValue("SupplyVoltage24V48Vdc") as string, out voltageType);

				if (string.IsNullOrEmpty(voltage) || string.IsNullOrEmpty(voltageType))
				{
					return false;
				}

				// The voltage is compared using Unit.Volt, so it matches only if the catalogue
				// stores voltages with that unit.
				return voltages.Contains(ValueWithUnit.Create(voltage, Unit.Volt))
					&& voltageTypes.Contains(ValueWithUnit.Create(voltageType, Unit.String));
			}

			if (powerModule.Properties.ContainsKey("SupplyVoltage24V48Vdc230Vac"))
			{
				string voltage = GetVoltagePm(
						powerModule.Properties.GetKeyValue("SupplyVoltage24V48Vdc230Vac") as string, out voltageType);

				if (string.IsNullOrEmpty(voltage) || string.IsNullOrEmpty(voltageType))
				{
					return false;
				}

				return voltages.Contains(ValueWithUnit.Create(voltage, Unit.Volt))
					&& voltageTypes.Contains(ValueWithUnit.Create(voltageType, Unit.String));
			}

			var voltageListPm = productService.GetArticlePropertyValues(powerModule.Mlfb, "Voltage").ToList();
			var voltageTypeListPm = productService.GetArticlePropertyValues(powerModule.Mlfb, "VoltageType").ToList();

			// Unlike the module, a power module without catalogue voltage data is rejected.
			if (!voltageTypeListPm.Any() || !voltageListPm.Any())
			{
				return false;
			}

			// A universal power module needs only a shared voltage; the type is ignored.
			if (voltageTypeListPm.Contains(ValueWithUnit.Create("UC", Unit.String))
				|| voltageTypeListPm.Contains(ValueWithUnit.Create("AC/DC", Unit.String)))
			{
				return voltageListPm.Intersect(voltages).Any();
			}

			return voltageListPm.Intersect(voltages).Any() && voltageTypeListPm.Intersect(voltageTypes).Any();
		}

		/// <summary>
		/// True when both articles have article groups and either both or neither belong to
		/// articleGroup; an empty group list on either side gives false.
		/// </summary>
		private static bool SameArticleGroupInternal(
			IProductService productService, Article basisCompareArticle, Article compareArticle, string articleGroup)
		{
			var basisArticleGroups = productService.GetArticleGroupNames(
				basisCompareArticle.Mlfb).ToList();
			if (!basisArticleGroups.Any())
			{
				return false;
			}

			var articleGroups = productService.GetArticleGroupNames(
				compareArticle.Mlfb).ToList();
			if (!articleGroups.Any())
			{
				return false;
			}

			if (basisArticleGroups.Contains(articleGroup))
			{
				return articleGroups.Contains(articleGroup);
			}

			return !articleGroups.Contains(articleGroup);
		}

		/// <summary>
		/// Both values must have a non-empty string form; they are then compared with ==.
		/// </summary>
		public static bool SameDigitalOutputCurrent(
			IProductService productService, Article basisCompareArticle, Article compareArticle)
		{
			var basisDigiatlOutputCurrent = productService.GetArticlePropertyValue(
				basisCompareArticle.Mlfb, "DigitalOutputCurrent");
			if (string.IsNullOrEmpty(basisDigiatlOutputCurrent.AsString()))
			{
				return false;
			}

			var digiatlOutputCurrent = productService.GetArticlePropertyValue(
				compareArticle.Mlfb, "DigitalOutputCurrent");
			if (string.IsNullOrEmpty(digiatlOutputCurrent.AsString()))
			{
				return false;
			}

			return basisDigiatlOutputCurrent == digiatlOutputCurrent;
		}

		/// <summary>
		/// Takes the first of the base article's groups, in the order returned, that is one of the
		/// four I/O types, and requires the compare article to share it. Example: base groups
		/// ["Failsafe", "DigitalOutput"] give "DigitalOutput". electronicModuleType is set whenever
		/// such a type is found, even if the result is false.
		/// </summary>
		public static bool SameElectronicModuleType(
			IProductService productService, Article basisCompareArticle, Article compareArticle, out string electronicModuleType)
		{
			electronicModuleType = string.Empty;
			var basisArticleGroups = productService.GetArticleGroupNames(basisCompareArticle.Mlfb).ToList();
			if (!basisArticleGroups.Any())
			{
				return false;
			}

			var articleGroups = productService.GetArticleGroupNames(compareArticle.Mlfb).ToList();
			if (!articleGroups.Any())
			{
				return false;
			}

			var electronicModuleTypes = new List<string> { "DigitalInput", "AnalogInput", "DigitalOutput", "AnalogOutput" };
			var foundModuleType = string.Empty;
			foreach (var findModuleType in
				basisArticleGroups.Select(
					articleGroup =>
						electronicModuleTypes.FirstOrDefault(
							item =>
							{
								return item == articleGroup;
							})).Where(find => !string.IsNullOrEmpty(find)))
			{
				foundModuleType = findModuleType;
				break;
			}

			if (string.IsNullOrEmpty(foundModuleType))
			{
				return false;
			}

			electronicModuleType = foundModuleType;

			return articleGroups.Contains(foundModuleType);
		}

		/// <summary>
		/// Same rule as SameArticleGroupInternal, applied to "Failsafe".
		/// </summary>
		public static bool SameFailSafeType(
			IProductService productService, Article basisCompareArticle, Article compareArticle)
		{
			var basisArticleGroups = productService.GetArticleGroupNames(basisCompareArticle.Mlfb).ToList();
			if (!basisArticleGroups.Any())
			{
				return false;
			}

			var articleGroups = productService.GetArticleGroupNames(compareArticle.Mlfb).ToList();
			if (!articleGroups.Any())
			{
				return false;
			}

			if (basisArticleGroups.Contains("Failsafe"))
			{
				return articleGroups.Contains("Failsafe");
			}

			return !articleGroups.Contains("Failsafe");
		}

		public static bool SameHiFeatureType(
			IProductService productService, Article basisCompareArticle, Article compareArticle)
		{
			return SameArticleGroupInternal(productService, basisCompareArticle, compareArticle, "HighFeature");
		}

		public static bool SameHiSpeed(
			IProductService productService, Article baseArticle, Article compareArticle)
		{
			return SameArticleGroupInternal(productService, baseArticle, compareArticle, "AvailableForIm1513PNHighSpeed");
		}

		/// <summary>
		/// True only when both are MotorStarter members; two non-motor-starters give false, unlike
		/// the group-matching predicates.
		/// </summary>
		public static bool SameMotorStarterModule(IProductService productService, Article baseArticle, Article compareArticle)
		{
			var isMotorstarter = productService.IsMemberOfArticleGroup(baseArticle.Mlfb, "MotorStarter");
			var isCompareMotorstarter = productService.IsMemberOfArticleGroup(
				compareArticle.Mlfb,
				"MotorStarter");

			return isMotorstarter && isCompareMotorstarter;
		}

		/// <summary>
		/// Compares the first Terminalmodule member among each article's direct articles. The
		/// result is true when neither article has direct articles or neither has a terminal
		/// module. It is false when only one has a terminal module. Otherwise, the two Mlfbs must
		/// be equal.
		/// </summary>
		public static bool SameTerminalModule(
			IProductService productService, ISolutionGraph sourceGraph, Article basisCompareArticle, Article compareArticle)
		{
			var accessoriesList = ArticleHelper.GetDirectArticles(sourceGraph, basisCompareArticle).ToList();
			var compareAccessoriesList = ArticleHelper.GetDirectArticles(sourceGraph, compareArticle).ToList();

			if (!accessoriesList.Any() && !compareAccessoriesList.Any())
			{
				return true;
			}

			var terminalModule = accessoriesList.FirstOrDefault(
				article => productService.IsMemberOfArticleGroup(
					article.Mlfb,
					"Terminalmodule"));

			var compareTerminalModule = compareAccessoriesList.FirstOrDefault(
				article => productService.IsMemberOfArticleGroup(
					article.Mlfb,
					"Terminalmodule"));

			if (null == terminalModule && null == compareTerminalModule)
			{
				return true;
			}

			return null != terminalModule && null != compareTerminalModule && terminalModule.Mlfb == compareTerminalModule.Mlfb;
		}

		/// <summary>
		/// All four values must have a non-empty string form, and both voltage and voltage type
		/// must be equal.
		/// </summary>
		public static bool SameVoltage(IProductService productService, Article basisCompareArticle, Article compareArticle)
		{
			var basisVoltage = productService.GetArticlePropertyValue(basisCompareArticle.Mlfb, "Voltage");
			if (string.IsNullOrEmpty(basisVoltage.AsString()))
			{
				return false;
			}

			var basisVoltageType = productService.GetArticlePropertyValue(basisCompareArticle.Mlfb, "VoltageType");
			if (string.IsNullOrEmpty(basisVoltageType.AsString()))
			{
				return false;
			}

			var voltage = productService.GetArticlePropertyValue(compareArticle.Mlfb, "Voltage");
			if (string.IsNullOrEmpty(voltage.AsString()))
			{
				return false;
			}

			var voltageType = productService.GetArticlePropertyValue(compareArticle.Mlfb, "VoltageType");
			if (string.IsNullOrEmpty(voltageType.AsString()))
			{
				return false;
			}

			return basisVoltage == voltage && basisVoltageType == voltageType;
		}
	}
}
