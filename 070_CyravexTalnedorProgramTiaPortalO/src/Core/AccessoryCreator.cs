/*
 * Adds accessories chosen per device type to the local solution graph held by the service wrapper,
 * changing that graph in place. For each device type, base-unit options trigger one base-unit
 * optimization for all devices of that type. Every other option is resolved to an accessory or a
 * power-supply module and attached to the matching modules or to the device. Afterwards, the
 * modules of each ET200_PRO device that still carry no accessory get a bus or power-bus connector.
 * All lookups go through the shared ServiceWrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core
{
    internal class AccessoryCreator
    {
        #region Fields

        /// <summary>
        /// Supplies the selected options, the local graph, and the product, accessory-type and
        /// base-unit services and filters used below.
        /// </summary>
        private readonly ServiceWrapper _serviceWrapper;

        #endregion

        #region Constructors and Destructors

        public AccessoryCreator(ServiceWrapper serviceWrapper)
        {
            _serviceWrapper = serviceWrapper;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The option pass must run first: AddConnectionModules skips any module that already has
        /// an accessory, so modules equipped from the options keep their accessory and get no
        /// connector.
        /// </summary>
        public void AddAccessoriesToLocalSolutionGraph()
        {
            IDictionary<string, Dictionary<Key, string>> deviceOptions = _serviceWrapper.SelectedDeviceTypeAccessoires;
            ISolutionGraph solutionGraph = _serviceWrapper.LocalSolutionGraph;
            ProcessAccessories(deviceOptions, solutionGraph);
            AddEt200ProConnectionModules(solutionGraph);
        }

        #endregion

        #region Methods

        private void AddEt200ProConnectionModules(ISolutionGraph solutionGraph)
        {
            foreach (Device device in solutionGraph.GetDevices().Where(p => p.DeviceTypeId == "ET200_PRO"))
            {
                IEnumerable<Module> modules = DeviceHelper.GetModules(solutionGraph, device, false);
                AddConnectionModules(solutionGraph, modules);
            }
        }

        /// <summary>
        /// Only Module instances among the candidates are handled. A module is skipped when any
        /// accessory already on it belongs to the article group named by type, so a second run does
        /// not stack another accessory of that group. A module is also skipped when GetAccessory
        /// finds nothing.
        /// </summary>
        private void AddAccessoryToDevice(ISolutionGraph solutionGraph, string type, string optionValue, IEnumerable<Article> modules, string accessoryMlfb)
        {
            foreach (Module module in modules.OfType<Module>())
            {
                if (ModuleHelper.GetAccessories(solutionGraph, module).Any(p => _serviceWrapper.ProductService.IsMemberOfArticleGroup(p.Mlfb, type)))
                    continue;

                Accessory accessory = GetAccessory(accessoryMlfb, optionValue, module);
                if (accessory != null)
                    ArticleHelper.AddAccessory(solutionGraph, module, accessory);
            }
        }

        /// <summary>
        /// Each device's modules are first narrowed by GetFilter for the option's name, for example
        /// to CPUs only for "MemoryCard". A "PowerSupply" option adds a module to the device
        /// instead of adding accessories to modules.
        /// </summary>
        private void AddAccessoryToDevices(ISolutionGraph solutionGraph, IEnumerable<Device> devices, Key type, string accessoryMlfb, string optionValue)
        {
            foreach (Device device in devices)
            {
                IEnumerable<Article> modules = AccessoryCreationHelper.GetCorrectModules(type.Name, device, solutionGraph, GetFilter(type.Name));
                if (type.Name == "PowerSupply")
                    AddPowerSupply(solutionGraph, modules, accessoryMlfb, device);
                else
                    AddAccessoryToDevice(solutionGraph, type.Name, optionValue, modules, accessoryMlfb);
            }
        }

        /// <summary>
        /// A module that has any accessory is skipped. Otherwise the candidates are the articles
        /// the accessory-type service lists for the module's number. A bus connector is preferred,
        /// with a power-bus plug set as the fallback, and at most one accessory is added. The Any
        /// check guards the First call, which would throw on an empty list.
        /// </summary>
        private void AddConnectionModules(ISolutionGraph solutionGraph, IEnumerable<Article> modules)
        {
            foreach (Article module in modules)
            {
                if (ModuleHelper.GetAccessories(solutionGraph, module).Any())
                    continue;

                IEnumerable<Accessory> accessoriesForArticle = _serviceWrapper.AccessoryTypeService.GetAccessoryTypeReader(module.Mlfb).GetArticles()
                                                                              .Select(p => new Accessory(p.Mlfb));
                var busConnectorAccessories = _serviceWrapper.FilterConnectionModules(accessoriesForArticle).OfType<Accessory>().ToList();
                var powerBusConnectorAccessories = _serviceWrapper.FilterPlugSet(accessoriesForArticle).OfType<Accessory>().ToList();
                if (busConnectorAccessories.Any() || powerBusConnectorAccessories.Any())
                    ArticleHelper.AddAccessory(solutionGraph, module, busConnectorAccessories.FirstOrDefault() ?? powerBusConnectorAccessories.First());
            }
        }

        /// <summary>
        /// Nothing is added when the device's modules already include a power supply; otherwise the
        /// option's article number is added to the device as a new module.
        /// </summary>
        private void AddPowerSupply(ISolutionGraph solutionGraph, IEnumerable<Article> modules, string accessoryMlfb, Device device)
        {
            if (_serviceWrapper.FilterPowerSupply(modules).Any())
                return;

            DeviceHelper.AddArticle(solutionGraph, device, new Module(accessoryMlfb));
        }

        /// <summary>
        /// Candidates are the accessories listed for the module's article number. A non-empty
        /// number must equal a candidate's number, or null is returned and the module stays
        /// unchanged. An empty number selects the first candidate in the article group named by
        /// optionValue, or null if there is none.
        /// </summary>
        private Accessory GetAccessory(string mlfb, string optionValue, Module module)
        {
            var accessoriesForArticle = _serviceWrapper.AccessoryTypeService.GetAccessoryTypeReader(module.Mlfb).GetArticles().Select(p => new Accessory(p.Mlfb))
                                                       .ToList();
            if (!string.IsNullOrEmpty(mlfb))
                return accessoriesForArticle.FirstOrDefault(p => p.Mlfb == mlfb);

            return SolutionProductHelper.GetArticlesByArticleGroup(_serviceWrapper.ProductService, accessoriesForArticle, optionValue).OfType<Accessory>().FirstOrDefault();
        }

        /// <summary>
        /// Any option type other than these two gets an identity filter, so its accessory is
        /// offered to every module of the device.
        /// </summary>
        private Func<IEnumerable<Module>, IEnumerable<Article>> GetFilter(string optionType)
        {
            switch (optionType)
            {
                case "MemoryCard":
                    return modules => _serviceWrapper.FilterCpus(modules);
                case "BusAdapter":
                    return modules => _serviceWrapper.FilterIms(modules);
            }

            return modules => modules;
        }

        private int GetLoadGroupCount(IDictionary<Key, string> dictionary, string name)
        {
            return TranslationHelper.TranslateLoadGroupCount(GetValue(dictionary, name));
        }

        private Business.ValueObjects.PlugType GetPlugType(IDictionary<Key, string> dictionary, string name)
        {
            return TranslationHelper.TranslatePlugType(GetValue(dictionary, name));
        }

        /// <summary>
        /// A missing or empty option counts as false. Any other value goes to Convert.ToBoolean,
        /// which accepts only "True" or "False" (case-insensitive) and throws a FormatException
        /// otherwise.
        /// </summary>
        private bool GetTemperatureCompensation(IDictionary<Key, string> dictionary, string name)
        {
            string value = GetValue(dictionary, name);
            return !string.IsNullOrEmpty(value) && TranslateBoolString(value);
        }

        /// <summary>
        /// Builds one selection from six fixed option names; an option missing from the dictionary
        /// reaches its translator as an empty string.
        /// </summary>
        private Business.ValueObjects.BaseUnitSelection GetUserSelection(IDictionary<Key, string> dictionary)
        {
            return new Business.ValueObjects.BaseUnitSelection
                   {
                       LoadGroupsCount = GetLoadGroupCount(dictionary, "AccessoryPage_ET200SPAccessory_BaseUnitsOption_LoadGroupOption"),
                       AiPlugType = GetPlugType(dictionary, "AccessoryPage_ET200SPAccessory_BaseUnitsOption_AIConnectionOption"),
                       AqPlugType = GetPlugType(dictionary, "AccessoryPage_ET200SPAccessory_BaseUnitsOption_AQConnectionOption"),
                       DiPlugType = GetPlugType(dictionary, "AccessoryPage_ET200SPAccessory_BaseUnitsOption_DIConnectionOption"),
                       DqPlugType = GetPlugType(dictionary, "AccessoryPage_ET200SPAccessory_BaseUnitsOption_DQConnectionOption"),
                       TemperatureCompensation = GetTemperatureCompensation(dictionary, "AccessoryPage_ET200SPAccessory_BaseUnitsOption_TemperatureCompensation")
                   };
        }

        /// <summary>
        /// Keys are searched by Name because Key defines no value equality, so a freshly built Key
        /// would not match by reference. Returns an empty string when no key has the name;
        /// SingleOrDefault throws if two keys share it.
        /// </summary>
        private string GetValue(IDictionary<Key, string> dictionary, string optionName)
        {
            string value;
            Key key = dictionary.Keys.SingleOrDefault(p => p.Name == optionName);
            if (key == null)
                return string.Empty;
            return dictionary.TryGetValue(key, out value) ? value : string.Empty;
        }

        private void OptimizeBaseUnitsForDeviceByUserSelection(IDictionary<Key, string> dictionary, IEnumerable<Device> devices, ISolutionGraph solutionGraph)
        {
            Business.ValueObjects.BaseUnitSelection selection = GetUserSelection(dictionary);
            foreach (Device device in devices)
            {
                _serviceWrapper.BaseUnitOptimizationService.AddBaseUnitBySelectionStructure(selection, device, solutionGraph);
            }
        }

        private void ProcessAccessories(IDictionary<string, Dictionary<Key, string>> deviceOptions, ISolutionGraph solutionGraph)
        {
            foreach (KeyValuePair<string, Dictionary<Key, string>> deviceOption in deviceOptions)
            {
                List<Device> localDevices = AccessoryCreationHelper.GetLocalDevices(deviceOption, solutionGraph);
                ProcessAccessoriesForDeviceType(solutionGraph, deviceOption, localDevices);
            }
        }

        /// <summary>
        /// Example: given LoadGroupOption and DIConnectionOption (both with the base-unit prefix)
        /// and then MemoryCard, the first key runs the base-unit optimization once with the whole
        /// dictionary. The second key is skipped, and MemoryCard is resolved and added to each
        /// device's CPUs.
        /// </summary>
        private void ProcessAccessoriesForDeviceType(ISolutionGraph solutionGraph, KeyValuePair<string, Dictionary<Key, string>> deviceOption, ICollection<Device> devices)
        {
            bool baseUnitsOptimized = false;

            foreach (KeyValuePair<Key, string> pair in deviceOption.Value)
            {
                Key key = pair.Key;
                if (key.Prefix == "AccessoryPage_ET200SPAccessory_BaseUnitsOption")
                {
                    if (!baseUnitsOptimized)
                        OptimizeBaseUnitsForDeviceByUserSelection(deviceOption.Value, devices, solutionGraph);
                    baseUnitsOptimized = true;
                    // Later base unit keys are skipped once the flag
                    // is set.
                    continue;
                }

                string accessoryMlfb = AccessoryCreationHelper.GetMlfb(pair.Value, key.Name, solutionGraph);
                AddAccessoryToDevices(solutionGraph, devices, key, accessoryMlfb, pair.Value);
            }
        }

        private bool ShouldBeOptimized(IDictionary<Key, string> dictionary, string name)
        {
            string value = GetValue(dictionary, name);
            return TranslateBoolString(value);
        }

        private bool TranslateBoolString(string value)
        {
            return Convert.ToBoolean(value);
        }

        #endregion
    }
}
