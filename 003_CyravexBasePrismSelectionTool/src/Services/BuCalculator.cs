/*
 * Chooses the base unit MLFB for a single module of an ET200_SP device. GetBuMlfb first rules out
 * interface modules, CPUs and DP master interfaces. It then tries fixed or accessory-reader
 * answers for special module groups. Only after that does it build a property set and query the
 * product service for matching base units. The property set starts from defaults without infeed
 * and is extended by the selection's plug-type choices and by a load-group calculation that may
 * demand infeed. Slot, predecessor and load-group information all come from the solution graph
 * passed in by the caller.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Business.ValueObjects;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;

namespace Cyravex.Base.Prism.SelectionTool.Services
{
    internal partial class BuCalculator
    {
        private static readonly DeviceType Et200SpDeviceType = new DeviceType("ET200_SP",
            new DeviceFamily("IoSystems"));

        private readonly IAccessoryTypeService _accessoryTypeService;
        private readonly IProductService _productService;

        public BuCalculator(IAccessoryTypeService accessoryTypeService, IProductService productService)
        {
            _accessoryTypeService = accessoryTypeService;
            _productService = productService;
        }

        /// <summary>
        /// Returns null for modules that need no base unit and when neither step finds a candidate;
        /// a non-empty special-group answer is returned without running the property search.
        /// </summary>
        public string GetBuMlfb(ISolutionGraph solutionGraph, Device device, Module module, BaseUnitSelection selection,
            bool preferInfeed)
        {
            var articleGroups = _productService.GetArticleGroupNames(module.Mlfb).ToList();
            if (!RequiresBaseUnit(module.Mlfb))
            {
                return null;
            }

            var mlfb = TryGetSpecialModuleBaseUnit(solutionGraph, articleGroups, device, module);
            if (!string.IsNullOrEmpty(mlfb))
            {
                return mlfb;
            }

            var buArticleProperties = GetRequiredBaseUnitPropertiesByModule(articleGroups, module, device, selection,
                solutionGraph, preferInfeed);

            mlfb = GetResultMlfb(articleGroups, device, module, buArticleProperties, solutionGraph);
            if (!string.IsNullOrEmpty(mlfb))
            {
                return mlfb;
            }

            return null;
        }

        private static IDictionary<string, string> GetAnalogInputAuxBaseUnitsProperties(
            IEnumerable<string> articleGroups, BaseUnitSelection selection)
        {
            return GetAuxBaseUnitProperties(articleGroups, "AnalogInput", selection.AiPlugType);
        }

        private IDictionary<string, string> GetAnalogOutputAuxBaseUnitsProperties(IEnumerable<string> articleGroups,
            BaseUnitSelection selection)
        {
            return GetAuxBaseUnitProperties(articleGroups, "AnalogOutput", selection.AqPlugType);
        }

        /// <summary>
        /// Returns an empty set when the module is not in the given group; for a member, only a
        /// Plugable plug type adds AuxTerminal True, and any other plug type adds nothing.
        /// </summary>
        private static Dictionary<string, string> GetAuxBaseUnitProperties(IEnumerable<string> articleGroups,
            string articleGroup, PlugType expectedPlugType)
        {
            var buProperties = new Dictionary<string, string>();
            if (!articleGroups.Contains(articleGroup))
            {
                return buProperties;
            }

            if (expectedPlugType == PlugType.Plugable)
            {
                buProperties.SetKeyValue("AuxTerminal", bool.TrueString);
            }

            return buProperties;
        }

        /// <summary>
        /// Baseline for every property search: no aux terminal, no temperature capture and
        /// Einspeisung Ohne; the later property sets supply the same keys where a module needs
        /// other values.
        /// </summary>
        private static Dictionary<string, string> GetBaseUnitDefaultPropertiesWithoutInfeed()
        {
            var buProperties = new Dictionary<string, string>();
            buProperties.SetKeyValue("AuxTerminal", bool.FalseString);
            buProperties.SetKeyValue("TemperatureCapture", bool.FalseString);
            buProperties.SetKeyValue("Einspeisung", "Ohne");
            return buProperties;
        }

        /// <summary>
        /// An invalid reader yields no candidates; otherwise the reader is filtered for this device
        /// and slot before its additional accessories are returned.
        /// </summary>
        private IEnumerable<string> GetBaseUnitsByReader(Device device, string moduleMlfb, Slot slot,
            ISolutionGraph solutionGraph)
        {
            var accessoryTypeReader = _accessoryTypeService.GetAccessoryTypeReader(moduleMlfb);
            if (!accessoryTypeReader.IsValid)
            {
                return Enumerable.Empty<string>();
            }

            accessoryTypeReader.Filter(solutionGraph, device, slot);
            return accessoryTypeReader.GetAdditionalAccessory();
        }

        private static IDictionary<string, string> GetDigitalInputAuxBaseUnitsProperties(
            IEnumerable<string> articleGroups, BaseUnitSelection selection)
        {
            return GetAuxBaseUnitProperties(articleGroups, "DigitalInput", selection.DiPlugType);
        }

        private static Dictionary<string, string> GetDigitalOutputAuxBaseUnitsProperties(
            IEnumerable<string> articleGroups, BaseUnitSelection selection)
        {
            return GetAuxBaseUnitProperties(articleGroups, "DigitalOutput", selection.DqPlugType);
        }

        /// <summary>
        /// Adds Einspeisung Mit when the caller prefers infeed or when the load group is full up to
        /// this module; otherwise it adds no keys.
        /// </summary>
        private Dictionary<string, string> GetInfeedBaseUnitsPropertiesByCalculation(Device device, Module module,
            ISolutionGraph solutionGraph, bool preferInfeed)
        {
            var buProperties = new Dictionary<string, string>();

            var moduleRequiresNewLoadGroup = ModuleRequiresNewLoadGroup(device, module, solutionGraph);
            if (!preferInfeed && !moduleRequiresNewLoadGroup)
            {
                return buProperties;
            }

            buProperties.SetKeyValue("Einspeisung", "Mit");
            return buProperties;
        }

        /// <summary>
        /// Cases: no motor-starter predecessor, or both load groups full, gives 0AP0; only the load
        /// group full gives 0BP0; only the 500V load group full gives 0CP0; neither full gives
        /// 0DP0.
        /// </summary>
        private string GetMotorStarterBaseUnit(ISolutionGraph solutionGraph, Device device, Module module, Slot slot)
        {
            var isPredecessorModuleMotorStarter = IsPredecessorModuleMotorStarter(solutionGraph, _productService, slot);
            var isLoadGroupFull = CalculationServiceEt200Sp.CalculateLoadGroupIsFull(device, solutionGraph, module, _productService);
            var isLoadGroup500VFull = CalculationServiceEt200Sp.CalculateLoadGroup500VIsFull(device, solutionGraph, module, _productService);

            if (!isPredecessorModuleMotorStarter || (isLoadGroupFull && isLoadGroup500VFull))
            {
                return "3RK1908-0AP00-0AP0";
            }

            if (isLoadGroupFull)
            {
                return "3RK1908-0AP00-0BP0";
            }

            if (isLoadGroup500VFull)
            {
                return "3RK1908-0AP00-0CP0";
            }

            return "3RK1908-0AP00-0DP0";
        }

        private Dictionary<string, string> GetRequiredBaseUnitPropertiesByModule(ICollection<string> articleGroups,
            Module module, Device device, BaseUnitSelection selection, ISolutionGraph solutionGraph,
            bool preferInfeed)
        {
            var buDefaultProperteis = GetBaseUnitDefaultPropertiesWithoutInfeed();
            var digitalInputAuxBuProperties = GetDigitalInputAuxBaseUnitsProperties(articleGroups, selection);
            var digitalOutputAuxBuProperties = GetDigitalOutputAuxBaseUnitsProperties(articleGroups, selection);
            var analogInputAuxBuProperties = GetAnalogInputAuxBaseUnitsProperties(articleGroups, selection);
            var analogOutputAuxBuProperties = GetAnalogOutputAuxBaseUnitsProperties(articleGroups, selection);

            var analogModulesTemperatureCaptureBuProperties =
                GetAnalogModulesTemperatureCaptureBaseUnitsProperties(articleGroups, selection);

            var infeedBuProperites = GetInfeedBaseUnitsPropertiesByCalculation(device, module, solutionGraph,
                preferInfeed);

            // The sets are combined starting from the defaults, in the order shown. Several of
            // them carry the same keys (AuxTerminal, TemperatureCapture, Einspeisung), so this
            // order decides which value reaches the property query.
            return buDefaultProperteis.Aggregate(digitalInputAuxBuProperties)
                .Aggregate(digitalOutputAuxBuProperties)
                .Aggregate(analogInputAuxBuProperties)
                .Aggregate(analogOutputAuxBuProperties)
                .Aggregate(analogModulesTemperatureCaptureBuProperties)
                .Aggregate(infeedBuProperites)
                .ToDictionary(p => p.Key, p => p.Value);
        }

        private string GetResultMlfb(IEnumerable<string> articleGroups, Device device, Article article,
            Dictionary<string, string> buProperties, ISolutionGraph solutionGraph)
        {
            // Property matches come first and reader results for DigitalOutputRelay modules are
            // appended, so after ExceptSiplus filtering a property match is picked before a reader
            // result.
            var possibleBuProducts = GetPossibleBaseUnitsByProperties(buProperties).ToList();
            if (articleGroups.Contains("DigitalOutputRelay"))
            {
                // Reader results need the module's slot; without one, only the property matches
                // are used.
                var slot = solutionGraph.GetSlot(article);
                if (null != slot)
                {
                    possibleBuProducts.AddRange(GetBaseUnitsByReader(device, article.Mlfb, slot, solutionGraph));
                }
            }

            var resultMlfb = MlfbFilterHelper.ExceptSiplus(_productService, possibleBuProducts).FirstOrDefault();
            return resultMlfb;
        }

        /// <summary>
        /// Searches all editions of ET200_SP articles in the BaseUnit group for the given property
        /// values; BaseUnitOptimizationService also calls it for cover modules.
        /// </summary>
        public IEnumerable<string> GetPossibleBaseUnitsByProperties(Dictionary<string, string> buProperties)
        {
            return _productService.GetArticlesByProperties("ET200_SP", "BaseUnit",
                EditionsFilterMode.AllEditions, buProperties);
        }

        private string TryGetSpecialModuleBaseUnit(ISolutionGraph solutionGraph, IList<string> articleGroups,
            Device device, Module module)
        {
            // Without a slot no special rule applies, and GetBuMlfb falls back to the property
            // search.
            var slot = solutionGraph.GetSlot(module);
            if (null == slot)
            {
                return null;
            }

            // The checks run in this order and the first match wins.
            if (articleGroups.Contains("MotorStarter"))
            {
                return GetMotorStarterBaseUnit(solutionGraph, device, module, slot);
            }

            // Any("EnergyMeter".Contains) tests whether a group name is contained in the literal,
            // not the other way round; the same holds for the next three such checks.
            if (articleGroups.Any("EnergyMeter".Contains))
            {
                return "6ES7193-6BP00-0BD0";
            }

            if (articleGroups.Any("PowermoduleElectronic".Contains))
            {
                return "6ES7193-6BP20-0DC0";
            }

            if (articleGroups.Any("BA-Send".Contains))
            {
                return "6ES7193-6BN00-0NE0";
            }

            // TechnologyModulePulse modules and non-Failsafe modules matching
            // SupportsVoltageUpTo230V get the same base unit, while Failsafe modules matching it
            // get a different one.
            if (articleGroups.Contains("TechnologyModulePulse"))
            {
                return "6ES7193-6BP20-0BB1";
            }

            if (articleGroups.Any("SupportsVoltageUpTo230V".Contains) &&
                !articleGroups.Contains("Failsafe"))
            {
                return "6ES7193-6BP20-0BB1";
            }

            if (articleGroups.Any("SupportsVoltageUpTo230V".Contains) &&
                articleGroups.Contains("Failsafe"))
            {
                return "6ES7193-6BP20-0BF0";
            }

            // Modules in these groups get the first base unit from their accessory reader. For a
            // DigitalOutputRelay module with no reader result, the null lets GetResultMlfb try the
            // property search and the reader again.
            var groupsWithSpecialBaseunit = new List<string>
            {
                "AsiModule",
                "DigitalOutputRelay",
                "BaseUnitCover"
            };
            var commonArticleGroups = articleGroups.Intersect(groupsWithSpecialBaseunit);
            if (!commonArticleGroups.Any())
            {
                return null;
            }

            return GetBaseUnitsByReader(device, module.Mlfb, slot, solutionGraph).FirstOrDefault();
        }

        /// <summary>
        /// False when the slot has no predecessor or the predecessor slot holds no module.
        /// </summary>
        private static bool IsPredecessorModuleMotorStarter(ISolutionGraph solutionGraph,
            IProductService productService, Slot currentSlot)
        {
            var predecessorSlot = solutionGraph.GetPredecessorSlot(currentSlot);
            if (null == predecessorSlot)
            {
                return false;
            }

            var predecessorModule = SlotHelper.GetModule(solutionGraph, predecessorSlot);
            if (null == predecessorModule)
            {
                return false;
            }

            return productService.IsMemberOfArticleGroup(predecessorModule.Mlfb, "MotorStarter");
        }

        /// <summary>
        /// Its result is used as the signal that the module must start a new load group, which
        /// forces Einspeisung Mit.
        /// </summary>
        private bool ModuleRequiresNewLoadGroup(Device device, Module module, ISolutionGraph solutionGraph)
        {
            return CalculationServiceEt200Sp.CalculateLoadGroupIsFullTillModule(device, solutionGraph, module,
                _productService);
        }

        /// <summary>
        /// Membership in any one of the Interfacemodule, Cpu or DpMasterInterface article groups is
        /// enough for the module to get no base unit.
        /// </summary>
        private bool RequiresBaseUnit(string mlfb)
        {
            return !_productService.IsMemberOfArticleGroup(mlfb, "Interfacemodule") &&
                   !_productService.IsMemberOfArticleGroup(mlfb, "Cpu") &&
                   !_productService.IsMemberOfArticleGroup(mlfb, "DpMasterInterface");
        }
    }
}
