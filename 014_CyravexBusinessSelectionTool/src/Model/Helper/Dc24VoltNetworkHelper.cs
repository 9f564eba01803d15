/*
 * Computes and checks the current drawn on Dc24Volt networks in a solution graph and records
 * network diagnostics on graph elements. Each article's draw comes from the calculation service
 * chosen for its owning device, and the user's stored values can fill in what that service leaves
 * invalid. These draws are then summed over a device or network, leaving out power supplies and
 * redundancy modules. The sum is scaled by the supply's reserve and concurrency factor and
 * compared with the output current looked up for the supply article. Error status and text ids are
 * kept as properties: IsErrorStatusChanged compares against them and SetErrorProperties rewrites
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Text;
using Cyravex.Units;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Graph.Algorithms;

namespace Cyravex.Business.SelectionTool.Model.Helper
{
    public static class Dc24VoltNetworkHelper
    {
        /// <summary>
        /// Each of these properties resolves its service from ServiceLocator.Current on every get,
        /// so nothing is cached and the locator must be set up before any helper method runs.
        /// </summary>
        public static IGroupService GroupService
        {
            get { return ServiceLocator.Current.GetInstance<IGroupService>(); }
        }

        public static IProductService ProductService
        {
            get { return ServiceLocator.Current.GetInstance<IProductService>(); }
        }

        public static ISolutionGraph SolutionGraph
        {
            get { return ServiceLocator.Current.GetInstance<ISolutionGraph>(); }
        }

        public static ITextProvider<string> TextProvider
        {
            get { return ServiceLocator.Current.GetInstance<ITextProvider<string>>(); }
        }

        /// <summary>
        /// Writes the value as invariant-culture text, so 2.5 becomes "2.5" whatever the UI
        /// culture. It skips SetProperty when the stored string already matches. A missing or
        /// non-string stored value compares as null, so the write happens in that case.
        /// </summary>
        public static void ChangeArticleProperty(Article article, string propertyKey, double newValue)
        {
            string articleProperty = article.GetProperty(propertyKey) as string;
            string newValueString = newValue.ToString(CultureInfo.InvariantCulture);
            if (newValueString != articleProperty)
            {
                article.SetProperty(propertyKey, newValueString, true);
            }
        }

        /// <summary>
        /// Gets the raw and the maximum draw for the whole network from the calculation service and
        /// marks both valid. It then applies this power supply's reserve and concurrency factor
        /// through the overload below.
        /// </summary>
        public static CurrentConsumptionInfo GetAdjustedCurrentConsumption(IDc24VoltCalculationService calculationService, ISolutionGraph solutionGraph, Network.Network network, Device powerSupply)
        {
            double currentDraw = calculationService.GetCurrentConsumption(solutionGraph, network);
            double currentDrawMax = calculationService.GetCurrentConsumptionMax(solutionGraph, network);
            CurrentConsumptionInfo currentConsumption = new CurrentConsumptionInfo(currentDraw, true, currentDrawMax, true);
            int concurrencyFactor = GetPowerSupplyConcurrencyFactor(powerSupply);
            double reserve = GetPowerSupplyReserve(powerSupply);
            return GetAdjustedCurrentConsumption(currentConsumption, reserve, concurrencyFactor);
        }

        /// <summary>
        /// Scales both values by (1 + reserve/100) and then by concurrencyFactor percent, keeping
        /// the validity flags. For example, 10 A with reserve 20 and factor 80 gives 10 * 1.2 * 80
        /// / 100 = 9.6 A. With reserve 0 and factor 100 the values pass through unchanged, and NaN
        /// stays NaN.
        /// </summary>
        public static CurrentConsumptionInfo GetAdjustedCurrentConsumption(CurrentConsumptionInfo consumption, double reserve, int concurrencyFactor)
        {
            double cc = consumption.CurrentConsumption * (1 + reserve / 100) * concurrencyFactor / 100.0;
            double ccmax = consumption.CurrentConsumptionMax * (1 + reserve / 100) * concurrencyFactor / 100.0;
            return new CurrentConsumptionInfo(cc, consumption.CurrentConsumptionValid, ccmax, consumption.CurrentConsumptionMaxValid);
        }
        /// <summary>
        /// Builds a DeviceType from the device's type id and its product family, then asks the
        /// registered ICalculationServiceLocator for a matching service. The result may be null,
        /// which GetCurrentConsumptionForArticle handles.
        /// </summary>
        private static ICalculationService GetCalculationService(Device device)
        {
            DeviceType deviceType = GetDeviceType(device.DeviceTypeId);
            return ServiceLocator.Current.GetInstance<ICalculationServiceLocator>().GetCalculationService(deviceType, ProductService);
        }

        public static CurrentConsumptionInfo GetCurrentConsumptionForArticle(ISolutionGraph solutionGraph, Article article, bool allowUserDefinedValues)
        {
            // Starts as NaN and invalid, so an article with no owning device or no calculation
            // service reports no usable draw.
            CurrentConsumptionInfo currentConsumption = new CurrentConsumptionInfo(double.NaN, false, double.NaN, false);
            Device device = GetDevice(solutionGraph, article);
            if (null == device)
            {
                return currentConsumption;
            }
            ICalculationService calcService = GetCalculationService(device);
            if (null != calcService)
            {
                currentConsumption = calcService.CalculateCurrentConsumption(article, solutionGraph);
            }
            // When user values are allowed, only the values the service left invalid are replaced
            // by the article's CurrentConsumption and CurrentConsumptionMax properties. The
            // validity flags still come from the service result, so a value filled in this way
            // stays marked invalid.
            if (allowUserDefinedValues)
            {
                CurrentConsumptionInfo currentConsumptionFromArticle = GetCurrentConsumptionFromPropertyContainer(article);
                double mergedCurrentConsumption = currentConsumption.CurrentConsumption;
                if (!currentConsumption.CurrentConsumptionValid)
                {
                    mergedCurrentConsumption = currentConsumptionFromArticle.CurrentConsumption;
                }
                double mergedCurrentConsumptionMax = currentConsumption.CurrentConsumptionMax;
                if (!currentConsumption.CurrentConsumptionMaxValid)
                {
                    mergedCurrentConsumptionMax = currentConsumptionFromArticle.CurrentConsumptionMax;
                }
                currentConsumption = new CurrentConsumptionInfo(mergedCurrentConsumption, currentConsumption.CurrentConsumptionValid, mergedCurrentConsumptionMax, currentConsumption.CurrentConsumptionMaxValid);
            }
            return currentConsumption;
        }

        /// <summary>
        /// Aggregates draw over articles, skipping power supplies and redundancy modules so that
        /// only consumers are counted.
        /// </summary>
        private static CurrentConsumptionInfo GetCurrentConsumptionForArticles(ISolutionGraph solutionGraph, IEnumerable<Article> articles, bool allowUserDefinedValues)
        {
            List<CurrentConsumptionInfo> articlesCurrentConsumptions = articles.Where(article => !IsPowerSupplyOrRedundancyModule(article)).Select(article => GetCurrentConsumptionForArticle(solutionGraph, article, allowUserDefinedValues)).ToList();
            // An empty selection yields NaN and invalid rather than zero.
            if (!articlesCurrentConsumptions.Any())
            {
                return new CurrentConsumptionInfo(double.NaN, false, double.NaN, false);
            }
            // NaN entries are left out of the sums but still set the matching flag to false. For
            // example, entries of 1.5 A (valid) and NaN (invalid) sum to 1.5 A flagged invalid.
            double cc = articlesCurrentConsumptions.Where(ci => !double.IsNaN(ci.CurrentConsumption)).Sum(ci => ci.CurrentConsumption);
            bool ccValid = articlesCurrentConsumptions.All(ci => ci.CurrentConsumptionValid);
            double ccMax = articlesCurrentConsumptions.Where(ci => !double.IsNaN(ci.CurrentConsumptionMax)).Sum(ci => ci.CurrentConsumptionMax);
            bool ccMaxValid = articlesCurrentConsumptions.All(ci => ci.CurrentConsumptionMaxValid);
            return new CurrentConsumptionInfo(cc, ccValid, ccMax, ccMaxValid);
        }

        public static CurrentConsumptionInfo GetCurrentConsumptionForDevice(ISolutionGraph solutionGraph, Device device, bool allowUserDefinedValues)
        {
            // Collects the device's articles that are compatible with the "Dc24Volt" network type,
            // looked up through the located SolutionGraph, and evaluates them with the graph
            // passed in.
            var articles = SolutionProductHelper.GetNetworkCompatibleArticles(SolutionGraph, device, ProductService, new[]{"Dc24Volt" }, false);
            return GetCurrentConsumptionForArticles(solutionGraph, articles, allowUserDefinedValues);
        }

        public static CurrentConsumptionInfo GetCurrentConsumptionForNetwork(ISolutionGraph solutionGraph, Network.Network dc24VoltNetwork, bool allowUserDefinedValues)
        {
            // Uses every article connected to the network, so the total covers all devices on it.
            IEnumerable<Article> articles = NetworkHelper.GetConnectedArticles(solutionGraph, dc24VoltNetwork);
            return GetCurrentConsumptionForArticles(solutionGraph, articles, allowUserDefinedValues);
        }

        /// <summary>
        /// Reads user-entered values; each one is valid exactly when its property exists, since a
        /// missing property becomes NaN.
        /// </summary>
        private static CurrentConsumptionInfo GetCurrentConsumptionFromPropertyContainer(Article article)
        {
            double currentConsumption = GetDoubleFromPropertyContainer(article, "CurrentConsumption");
            double currentConsumptionMax = GetDoubleFromPropertyContainer(article, "CurrentConsumptionMax");
            return new CurrentConsumptionInfo(currentConsumption, !double.IsNaN(currentConsumption), currentConsumptionMax, !double.IsNaN(currentConsumptionMax));
        }

        /// <summary>
        /// Resolves each stored text id through the text provider and joins the texts with CRLF,
        /// with no trailing separator. No ids give an empty string.
        /// </summary>
        public static string GetDc24VoltNetworkErrorText(Identifiable identifiable)
        {
            List<string> nameBlocks = GetDc24VoltNetworkErrorTextIds(identifiable).ToList();
            string result = string.Empty;
            for (int i = 0; i < nameBlocks.Count; i++)
            {
                result += TextProvider.GetText(nameBlocks[i]);
                if (i != nameBlocks.Count - 1)
                {
                    result += "\r\n";
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a copy of the stored id list, or an empty list when the property is missing or
        /// is not a ScalarTypeList&lt;string&gt;.
        /// </summary>
        private static IEnumerable<string> GetDc24VoltNetworkErrorTextIds(Identifiable identifiable)
        {
            var errorTexts = identifiable.GetProperty("Dc24VoltNetworkErrorText") as ScalarTypeList<string>;
            return null == errorTexts ? new List<string>() : new List<string>(errorTexts);
        }

        /// <summary>
        /// Searches breadth-first along incoming edges from the article and returns the first
        /// Device it reaches, or null when there is none.
        /// </summary>
        public static Device GetDevice(ISolutionGraph solutionGraph, Article article)
        {
            IEnumerable<Device> devices = Search<IGraph, INode, IEdge>.BreathFirst.IncomingNodes(solutionGraph, article, null).OfType<Device>();
            return devices.FirstOrDefault();
        }

        public static DeviceType GetDeviceType(string deviceTypeId)
        {
            var deviceFamily = ProductService.GetDeviceFamily(deviceTypeId);
            return SolutionFactory.CreateDeviceType(deviceTypeId, deviceFamily);
        }

        private static double GetDoubleFromPropertyContainer(Article article, string propertyKey)
        {
            object value = article.GetProperty(propertyKey);
            if (null != value)
            {
                return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            return double.NaN;
        }

        /// <summary>
        /// Keeps only the text id from each (status, text id) pair and drops duplicate ids.
        /// </summary>
        private static IEnumerable<string> GetErrorTexts(IEnumerable<Tuple<string, string>> messages)
        {
            return messages.Select(tuple => tuple.Item2).Distinct();
        }

        /// <summary>
        /// Returns true only when the stored string parses as true with bool.TryParse. A missing,
        /// non-string or unparsable value gives false. SetHasAutoRedundancyProperty writes the form
        /// that is read here.
        /// </summary>
        public static bool GetHasAutoRedundancyProperty(Device powerSupplyDevice)
        {
            var value = powerSupplyDevice.GetProperty("HasAutoRedundancy") as string;
            if (null == value)
            {
                return false;
            }
            bool result;
            if (!bool.TryParse(value, out result))
            {
                return false;
            }
            return result;
        }

        /// <summary>
        /// Returns the device's redundancy modules that are not connected to a Dc24VoltRedundancy
        /// network. Modules are compared by Mlfb, so a module that shares its Mlfb with any
        /// connected module is dropped as well.
        /// </summary>
        public static IEnumerable<Accessory> GetManuallyCreatedRedundancyModules(ISolutionGraph solutionGraph, Device device)
        {
            var redundancyModules = DeviceHelper.GetArticles<Accessory>(solutionGraph, device, false).Where(IsRedundancyModule).ToList();
            var automaticModules = redundancyModules.Where(redundancyModule => IsConnectedToRedundancyNetwork(solutionGraph, redundancyModule));
            var automaticModuleMlfbs = automaticModules.Select(m => m.Mlfb);
            return redundancyModules.Where(r => !automaticModuleMlfbs.Contains(r.Mlfb));
        }

        /// <summary>
        /// Without a redundancy module, or when that module does not have exactly three interfaces,
        /// the device's first Dc24Volt network is returned, or null if it has none.
        /// </summary>
        public static Network.Network GetNetworkConnectedToDevice(Device device, ISolutionGraph solutionGraph)
        {
            Accessory dc24VoltRedundancyModule = DeviceHelper.GetArticles<Accessory>(solutionGraph, device, false).FirstOrDefault(IsRedundancyModule);
            if (null == dc24VoltRedundancyModule)
            {
                return NetworkHelper.GetNetworks(solutionGraph, device, new[] { "Dc24Volt" }).FirstOrDefault();
            }
            // Interfaces are ordered by PositionInArticle, so index 1 is the middle one. With
            // three interfaces, the network on that middle interface is taken as the device's
            // network.
            List<NetworkInterface> networkInterfaces = ArticleHelper.GetNetworkInterfaces(solutionGraph, dc24VoltRedundancyModule).OrderBy(ni => ni.PositionInArticle).ToList();
            if (networkInterfaces.Count != 3)
            {
                return NetworkHelper.GetNetworks(solutionGraph, device, new[] { "Dc24Volt" }).FirstOrDefault();
            }
            return NetworkHelper.GetNetwork(solutionGraph, networkInterfaces[1]);
        }

        /// <summary>
        /// Looks up the OutputCurrent catalog value for the article number. A missing value yields
        /// 0, so any positive load then counts as insufficient.
        /// </summary>
        public static double GetOutputCurrentValue(string mlfb)
        {
            ValueWithUnit value = ProductService.GetPropertyValueById(mlfb, "OutputCurrent", false);
            double output = 0;
            if (null != value)
            {
                output = value.AsDouble();
            }
            return output;
        }

        public static Device GetPowerSupply(Network.Network dc24VoltNetwork)
        {
            // Returns the first connected device whose device family marks it as a power supply,
            // or null.
            return NetworkHelper.GetConnectedDevices(SolutionGraph, dc24VoltNetwork).FirstOrDefault(IsPowerSupply);
        }

        /// <summary>
        /// For a device in a rack, only the first slot of the first rack is searched for a
        /// power-supply article; otherwise the device's own articles are searched. Either path may
        /// return null.
        /// </summary>
        public static Article GetPowerSupplyArticle(Device powerSupplyDevice, ISolutionGraph solutionGraph)
        {
            List<Rack> racks = solutionGraph.GetRacks(powerSupplyDevice).ToList();
            if (racks.Any())
            {
                Rack rack = racks.First();
                Slot slot = RackHelper.GetSlots(solutionGraph, rack).FirstOrDefault();
                return SlotHelper.GetArticles(solutionGraph, slot, IsPowerSupply).FirstOrDefault();
            }
            return DeviceHelper.GetArticles<Article>(solutionGraph, powerSupplyDevice, false).Where(IsPowerSupply).FirstOrDefault();
        }

        /// <summary>
        /// Reads the percentage used in GetAdjustedCurrentConsumption. A missing property means
        /// 100, which leaves the draw unscaled, and a non-integer string makes int.Parse throw.
        /// </summary>
        private static int GetPowerSupplyConcurrencyFactor(Device powerSupply)
        {
            string value = (string)powerSupply.Properties["Dc24VoltConcurrencyFactor"];
            if (null != value)
            {
                return int.Parse(value, CultureInfo.InvariantCulture);
            }
            return 100;
        }

        /// <summary>
        /// Returns the supply's output current as read from its power-supply article, or 0 when no
        /// such article is found.
        /// </summary>
        private static double GetPowerSupplyOutputCurrentValue(ISolutionGraph solutionGraph, Device powerSupply)
        {
            Article powerSupplyArticle = GetPowerSupplyArticle(powerSupply, solutionGraph);
            if (null != powerSupplyArticle)
            {
                return Dc24VoltNetworkHelper.GetOutputCurrentValue(powerSupplyArticle.Mlfb);
            }
            return 0;
        }

        /// <summary>
        /// Reads the percentage added on top of the load. A missing property means 0, and a stored
        /// string must parse as an invariant-culture double.
        /// </summary>
        private static double GetPowerSupplyReserve(Device powerSupply)
        {
            string value = (string)powerSupply.Properties["LoadCurrentReserve"];
            if (null != value)
            {
                return double.Parse(value, CultureInfo.InvariantCulture);
            }
            return 0.0;
        }

        /// <summary>
        /// Expects the device to have a power-supply article, because that article's Mlfb is read
        /// without a null check.
        /// </summary>
        public static Dc24VoltRedundancyInfo GetRedundancyModuleInfo(Device powerSupplyDevice, ISolutionGraph graph)
        {
            return Dc24VoltNetworkHelper.GetRedundancyModuleInfo(GetPowerSupplyArticle(powerSupplyDevice, graph).Mlfb);
        }

        /// <summary>
        /// Chooses the module article and count from the supply's output current. Up to 5 gives the
        /// first article once, up to 20 gives the second article once, and anything above gives the
        /// second article twice. For example, 10 gives count 1 and 40 gives count 2. An unknown
        /// supply reads as 0 and lands in the first branch.
        /// </summary>
        public static Dc24VoltRedundancyInfo GetRedundancyModuleInfo(string mlfb)
        {
            double currentCapacity = GetOutputCurrentValue(mlfb);
            if (currentCapacity <= 5)
            {
                return new Dc24VoltRedundancyInfo("6EP1964-2BA00", 1);
            }
            if (currentCapacity <= 20)
            {
                return new Dc24VoltRedundancyInfo("6EP1961-3BA21", 1);
            }
            return new Dc24VoltRedundancyInfo("6EP1961-3BA21", 2);
        }

        /// <summary>
        /// True when any of the article's Dc24VoltRedundancy interfaces is connected.
        /// </summary>
        private static bool IsConnectedToRedundancyNetwork(ISolutionGraph solutionGraph, Accessory article)
        {
            return NetworkHelper.GetNetworkInterfaces(solutionGraph, article, NetworkHelper.ConnectionMode.All).Where(ni => ni.NetworkType == "Dc24VoltRedundancy").Any(ni => NetworkHelper.IsConnected(solutionGraph, ni));
        }

        /// <summary>
        /// The status counts as unchanged only when the stored status matches the one the new list
        /// implies: Error if there is any error, else Warning if there is any warning, else Ok. So
        /// a missing stored status always counts as changed, and a stored Warning with a new Error
        /// entry is also a change.
        /// </summary>
        public static bool IsErrorStatusChanged(Identifiable element, IList<Tuple<string, string>> newErrorList)
        {
            string oldStatus = element.GetProperty("Dc24VoltNetworkErrorStatus") as string;
            List<string> oldTextIds = GetDc24VoltNetworkErrorTextIds(element).ToList();
            // Status changed?
            bool hasError = newErrorList.Any(tuple => tuple.Item1 == "Error");
            bool hasWarning = newErrorList.Any(tuple => tuple.Item1 == "Warning");
            bool statusChanged = !((oldStatus == "Error" && hasError) || (oldStatus == "Warning" && hasWarning && !hasError) || (oldStatus == "Ok" && !hasWarning && !hasError));
            // Text changed?
            var newTextIds = GetErrorTexts(newErrorList).ToList();
            // Text ids are compared as sets in both directions, so reordering or duplicating ids
            // is not a change.
            bool textChanged = !(newTextIds.All(oldTextIds.Contains) && oldTextIds.All(newTextIds.Contains));
            // Status or text changed?
            return statusChanged || textChanged;
        }

        /// <summary>
        /// A device is classified by the product family of its device type.
        /// </summary>
        public static bool IsPowerSupply(Device device)
        {
            return ProductService.GetDeviceFamily(device.DeviceTypeId).Name == "PowerSupplies";
        }

        /// <summary>
        /// An article is classified by whether its Mlfb belongs to an article group, whereas
        /// redundancy and selectivity modules are checked through the group service.
        /// </summary>
        public static bool IsPowerSupply(Article article)
        {
            return ProductService.IsMemberOfArticleGroup(article.Mlfb, "PowerSupply");
        }

        public static bool IsPowerSupplyOrRedundancyModule(Article article)
        {
            return IsPowerSupply(article) || IsRedundancyModule(article);
        }

        /// <summary>
        /// Applies this supply's reserve and concurrency factor to a draw computed beforehand. Both
        /// the normal and the maximum value must then stay within the supply's output current.
        /// Comparisons with NaN are false, so an unknown draw counts as insufficient. For example,
        /// an adjusted 9.6 A against a 10 A output passes.
        /// </summary>
        public static bool IsPowerSupplySufficient(ISolutionGraph solutionGraph, Device powerSupply, CurrentConsumptionInfo currentInNetwork)
        {
            int concurrencyFactor = Dc24VoltNetworkHelper.GetPowerSupplyConcurrencyFactor(powerSupply);
            double reserve = Dc24VoltNetworkHelper.GetPowerSupplyReserve(powerSupply);
            var adjustedCurrentConsumption = GetAdjustedCurrentConsumption(currentInNetwork, reserve, concurrencyFactor);
            double outputPowerInAmpere = Dc24VoltNetworkHelper.GetPowerSupplyOutputCurrentValue(solutionGraph, powerSupply);
            return (adjustedCurrentConsumption.CurrentConsumption <= outputPowerInAmpere) && (adjustedCurrentConsumption.CurrentConsumptionMax <= outputPowerInAmpere);
        }

        /// <summary>
        /// Runs the same check with the draw for the whole network taken from the calculation
        /// service. Every path returns a non-null value despite the nullable return type.
        /// </summary>
        public static bool? IsPowerSupplySufficient(IDc24VoltCalculationService calculationService, ISolutionGraph solutionGraph, Network.Network network, Device powerSupply)
        {
            var adjustedCurrentConsumption = GetAdjustedCurrentConsumption(calculationService, solutionGraph, network, powerSupply);
            double outputPowerInAmpere = Dc24VoltNetworkHelper.GetPowerSupplyOutputCurrentValue(solutionGraph, powerSupply);
            return (adjustedCurrentConsumption.CurrentConsumption <= outputPowerInAmpere) && (adjustedCurrentConsumption.CurrentConsumptionMax <= outputPowerInAmpere);
        }

        public static bool IsRedundancyModule(Cyravex.Business.Model.IArticle article)
        {
            return GroupService.IsMemberOfGroup(article.Mlfb, "RedundancyModule");
        }

        /// <summary>
        /// A network counts as a redundancy network only when at least one redundancy module and at
        /// least one power supply are connected to it.
        /// </summary>
        public static bool IsRedundancyNetwork(ISolutionGraph solutionGraph, IProductService productService, Network.Network network)
        {
            List<Article> connectedArticles = NetworkHelper.GetConnectedArticles(solutionGraph, network).ToList();
            bool isRedundancyNetwork = connectedArticles.Any(IsRedundancyModule) && connectedArticles.Any(IsPowerSupply);
            return isRedundancyNetwork;
        }

        /// <summary>
        /// An interface that belongs to no network is not a redundancy interface.
        /// </summary>
        public static bool IsRedundancyNetworkInterface(ISolutionGraph solutionGraph, IProductService productService, NetworkInterface networkInterface)
        {
            Network.Network network = NetworkHelper.GetNetwork(solutionGraph, networkInterface);
            return null != network && IsRedundancyNetwork(solutionGraph, productService, network);
        }

        public static bool IsSelectivityModule(Cyravex.Business.Model.IArticle article)
        {
            return GroupService.IsMemberOfGroup(article.Mlfb, "SelectivityModule");
        }

        /// <summary>
        /// Returns false for null; otherwise matches only the exact "PowerSupply" device type id.
        /// </summary>
        public static bool IsUnspecifiedPowerSupply(Device device)
        {
            return (null != device && device.DeviceTypeId == "PowerSupply");
        }

        /// <summary>
        /// An empty list records Ok with an empty text list, which is the state
        /// IsErrorStatusChanged treats as unchanged when given an empty list.
        /// </summary>
        public static void SetErrorProperties(Identifiable element, List<Tuple<string, string>> messageList)
        {
            if (messageList.Count == 0)
            {
                element.SetProperty("Dc24VoltNetworkErrorStatus", "Ok", true);
                element.SetProperty("Dc24VoltNetworkErrorText", new ScalarTypeList<string>(), true);
                return;
            }
            bool hasError = false;
            // Moves each Error entry to the front of the caller's list, changing that list in
            // place. After RemoveAt(i) and Insert(0), the entries before i shift up by one, so
            // index i+1 is still the next unseen entry. For example, [W a, E b, E c] becomes [E c,
            // E b, W a], with errors first in reverse order.
            for (int i = 0; i < messageList.Count; i++)
            {
                var tuple = messageList[i];
                if (tuple.Item1.Equals("Error"))
                {
                    hasError = true;
                    messageList.RemoveAt(i);
                    messageList.Insert(0, tuple);
                }
            }
            // The texts keep this errors-first order with duplicates removed. The status is Error
            // if any error entry exists, otherwise Warning.
            IEnumerable<string> errorTexts = GetErrorTexts(messageList);
            element.SetProperty("Dc24VoltNetworkErrorStatus", hasError ? "Error" : "Warning", true);
            element.SetProperty("Dc24VoltNetworkErrorText", new ScalarTypeList<string>(errorTexts), true);
        }

        /// <summary>
        /// Rejects a null device and stores the flag as bool.ToString text ("True" or "False"),
        /// which GetHasAutoRedundancyProperty parses back.
        /// </summary>
        public static void SetHasAutoRedundancyProperty(Device powerSupply, bool hasAutoRedundancy)
        {
            if (null == powerSupply)
            {
                throw new System.ArgumentNullException("powerSupply");
            }
            powerSupply.SetProperty("HasAutoRedundancy", hasAutoRedundancy.ToString(), true);
        }
    }
}
