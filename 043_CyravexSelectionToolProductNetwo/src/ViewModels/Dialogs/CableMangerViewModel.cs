/*
 * Lets a dialog pick the cable that joins two network ports, either for a new connection given as
 * two Port objects or for editing a cable already placed between two connectors, whose ports are
 * then looked up in the solution graph. Candidate cables come from the product and group services
 * into _allUsableCables. RefreshCables narrows them by the UseAssembleCable mode, expert-advice
 * flags, an ET 200SP rule and, for cut-to-length cables, plug and fiber-mode compatibility. The
 * SelectedCable and UseAssembleCable setters call back into RefreshCable and RefreshCables and
 * raise CableChanged, so each change recomputes lengths and notifies listeners. InitCableManger
 * performs the first refresh, and GetFinalSelectedCable turns the final choice into the cable to
 * store, or null when the existing cable stays as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Specific.Network;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Cyravex.Text;
using Cyravex.Units;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Dialogs
{
    /// <summary>
    /// The cable manager view model.
    /// </summary>
    public partial class CableMangerViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Fallback for MaxCableLength when the core is null, as after Dispose, or when the
        /// selected article has no MaxProposedOrderQuantity property.
        /// </summary>
        private const int StandardMaxCableLength = 500;

        /// <summary>
        /// Holds the deferred LINQ query built by FillAllUsableCables, so every enumeration re-runs
        /// the group-service filter and creates new Cable objects; each loop in RefreshCables,
        /// RefreshCable and GetPreAssmbleCableMlfb queries the services again.
        /// </summary>
        private IEnumerable<Cable> _allUsableCables;
        private ConfiguratorCore _configuratorCore;
        /// <summary>
        /// Set only by the edit constructor; null marks a new connection and sends InitCableManger
        /// and GetFinalSelectedCable down their new-cable paths.
        /// </summary>
        private Cable _existingCable;
        private IConnector _existingLeftConnector;
        private IConnector _existingRightConnector;
        private string _infoTextId;
        /// <summary>
        /// When true, GetPossiblePlugMlfbs offers only the plug passed in for that side instead of
        /// every matching plug.
        /// </summary>
        private bool _isLeftConnectorBlocked;
        private bool _isRightConnectorBlocked;
        private Port _leftPort;
        private IEnumerable<double> _possibleCableLengths;
        private IEnumerable<Cable> _possibleCables;
        private Port _rightPort;
        private Cable _selectedCable;
        /// <summary>
        /// Starts at 20, the same length FillAllUsableCables gives cut-to-length cables and
        /// RefreshCables uses when nothing is selected.
        /// </summary>
        private double _cableLength = 20;
        /// <summary>
        /// IsAssembleCablesAllowed only ever sets this to false.
        /// </summary>
        private bool _canUseAssembleCable = true;
        /// <summary>
        /// Starts in pre-assembled mode, so the first refresh offers only articles whose
        /// Preassambled property is true.
        /// </summary>
        private bool _useAssembleCable = true;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CableMangerViewModel"/> class.
        /// </summary>
        /// <param name="configuratorCore">The configurator core.</param>
        /// <param name="leftPort">The left port.</param>
        /// <param name="rightPort">The right port.</param>
        /// <exception cref="System.ArgumentNullException">
        /// configuratorCore
        /// or
        /// leftPort
        /// or
        /// rightPort
        /// </exception>
        public CableMangerViewModel(ConfiguratorCore configuratorCore, Port leftPort, Port rightPort)
        {
            // New-connection constructor: _existingCable stays null and both blocked flags stay
            // false, so GetPossiblePlugMlfbs offers matching plugs on both sides.
            if (configuratorCore == null)
            {
                throw new ArgumentNullException("configuratorCore");
            }
            if (null == leftPort)
            {
                throw new ArgumentNullException("leftPort");
            }
            if (null == rightPort)
            {
                throw new ArgumentNullException("rightPort");
            }
            _configuratorCore = configuratorCore;
            _leftPort = leftPort;
            _rightPort = rightPort;
        }

        /// <summary>
        /// Edit constructor: keeps the cable and both connectors, and the blocked flags decide
        /// whether GetPossiblePlugMlfbs may replace the plug on each side.
        /// </summary>
        public CableMangerViewModel(ConfiguratorCore configuratorCore, Cable cable, IConnector leftConnector,
            bool isLeftConnectorBlocked, IConnector rightConnector, bool isRightConnectorBlocked)
        {
            if (configuratorCore == null)
            {
                throw new ArgumentNullException("configuratorCore");
            }
            if (null == cable)
            {
                throw new ArgumentNullException("cable");
            }
            if (leftConnector == null)
            {
                throw new ArgumentNullException("leftConnector");
            }
            if (rightConnector == null)
            {
                throw new ArgumentNullException("rightConnector");
            }
            _configuratorCore = configuratorCore;
            _existingCable = cable;
            _existingLeftConnector = leftConnector;
            _existingRightConnector = rightConnector;
            _isLeftConnectorBlocked = isLeftConnectorBlocked;
            _isRightConnectorBlocked = isRightConnectorBlocked;

            // The ports are resolved from the connectors through the solution graph, because the
            // selection and compatibility code works on ports only.
            _leftPort = NetworkHelper.GetPort(_configuratorCore.SolutionGraph, leftConnector);
            _rightPort = NetworkHelper.GetPort(_configuratorCore.SolutionGraph, rightConnector);
        }

        #endregion

        #region Methods
        /// <summary>
        /// Checks Both Connector are on Expert Advice
        /// </summary>
        /// <returns></returns>
        private bool AreCablesOnExpertAdvice()
        {
            // The parent Article of each port source is dereferenced without a check, so both
            // sources need an Article parent. A true CablesOnExpertAdvice value on either side
            // makes RefreshCables offer no cables at all.
            var leftProductArticle  = _configuratorCore.SolutionGraph.GetParent<Article>(_leftPort.Source);
            var rightProductArticle = _configuratorCore.SolutionGraph.GetParent<Article>(_rightPort.Source);

            var leftCablesOnExpertAdviceResult = _configuratorCore.ProductService.GetPropertyValueById(leftProductArticle.Mlfb, "CablesOnExpertAdvice", false);
            var rightCablesOnExpertAdviceResult = _configuratorCore.ProductService.GetPropertyValueById(rightProductArticle.Mlfb, "CablesOnExpertAdvice", false);

            return leftCablesOnExpertAdviceResult.AsBool() || rightCablesOnExpertAdviceResult.AsBool();
        }

        /// <summary>
        /// Checks if ET 200SP with Im_Modul and BusAdapter RJ45 are connecting
        /// </summary>
        /// <returns></returns>
        private bool CheckEt200SpWithImAndBusAdapterRj45()
        {
            // Returns true only when both ports sit on devices of type ET200_SP, each has a
            // plugged interface module, not both modules are in the Cpu group, and at least one
            // module carries the bus adapter accessory matched below. RefreshCables then removes
            // one specific pre-assembled cable from the list.
            var leftProductArticle = _configuratorCore.SolutionGraph.GetParent<Device>(_leftPort.Source);
            var rightProductArticle = _configuratorCore.SolutionGraph.GetParent<Device>(_rightPort.Source);

            if (leftProductArticle.DeviceTypeId != "ET200_SP" || rightProductArticle.DeviceTypeId != "ET200_SP")
            {
                return false;
            }

            // Only the first module of the Interfacemodule group on each device is examined.
            var leftInterfaceModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(leftProductArticle, "Interfacemodule", _configuratorCore.SolutionGraph, _configuratorCore.ProductService).FirstOrDefault();
            var rightInterfaceModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(rightProductArticle, "Interfacemodule", _configuratorCore.SolutionGraph, _configuratorCore.ProductService).FirstOrDefault();

            if (leftInterfaceModule == null || rightInterfaceModule == null)
            {
                return false;
            }

            // Two CPU interface modules end the check with false, even if a bus adapter is fitted.
            if (_configuratorCore.ProductService.IsMemberOfArticleGroup(leftInterfaceModule.Mlfb, "Cpu") && _configuratorCore.ProductService.IsMemberOfArticleGroup(rightInterfaceModule.Mlfb, "Cpu"))
            {
                return false;
            }

            // The accessory is matched by its exact article number; a match on either side is
            // enough.
            var leftBusAdapterAccessory = ModuleHelper.GetAccessories(_configuratorCore.SolutionGraph, leftInterfaceModule).FirstOrDefault(adapter => adapter.Mlfb == "6ES7193-6AR00-0AA0");
            var rightBusAdapterAccessory = ModuleHelper.GetAccessories(_configuratorCore.SolutionGraph, rightInterfaceModule).FirstOrDefault(adapter => adapter.Mlfb == "6ES7193-6AR00-0AA0");

            return leftBusAdapterAccessory != null || rightBusAdapterAccessory != null;
        }

        /// <summary>
        /// Clears the CableChanged subscribers so no listener is reached after disposal. With the
        /// core null, MaxCableLength then returns StandardMaxCableLength, while the other members
        /// that use the core must not be called.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            CableChanged = null;
            _selectedCable = null;
            _possibleCableLengths = null;
            _possibleCables = null;
            _configuratorCore = null;
            _allUsableCables = null;
            _leftPort = null;
            _rightPort = null;
            _infoTextId = null;
            _existingCable = null;
            _isLeftConnectorBlocked = false;
            _isRightConnectorBlocked = false;
            _existingLeftConnector = null;
            _existingRightConnector = null;
        }

        /// <summary>
        /// Fills all usable cables. It uses all articles by the resulting filter. The always included filter criteria is the
        /// input cable groups.
        /// </summary>
        /// <param name="cableGroups">The cable groups.</param>
        /// <exception cref="System.ArgumentNullException">cableGroups</exception>
        private void FillAllUsableCables(string[] cableGroups, bool assembleCablesAllowed)
        {
            // Null and empty arrays both raise ArgumentNullException.
            if (cableGroups == null || !cableGroups.Any())
            {
                throw new ArgumentNullException("cableGroups");
            }
            // Fetches only current editions of the members of any given group; the Where below
            // keeps those that are also in the Cable group and wraps each with length 20.
            var resultingCables = _configuratorCore.ProductService.GetArticleGroupMembers(deviceType: null, editionsFilterMode:EditionsFilterMode.OnlyActual, groupNames: cableGroups);
            _allUsableCables = resultingCables.Where(mlfb => _configuratorCore.GroupService.GetGroupNames(mlfb).Contains("Cable")).Select(mlfb => new Cable(mlfb, 20));
            // Without permission the list holds only those cut-to-length candidates.
            if (!assembleCablesAllowed)
            {
                return;
            }
            var exclusioncables = GetExclusionGroupMembers();
            // Adds the cables whose plug-type groups exactly match the two ports, wrapped with
            // length 1, the same length GetFinalSelectedCable gives a pre-assembled cable.
            _allUsableCables = _allUsableCables.Union(exclusioncables.Select(mlfb => new Cable(mlfb, 1)));
        }

        /// <summary>
        /// Gets all cable types and test if there are any.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Cyravex.Base.Prism.SelectionTool.Helper.NetworkConfiguratorException">cable types were not defined in database.</exception>
        private IEnumerable<string> GetAllCableTypes()
        {
            // ToList makes the emptiness check and the caller share one result instead of querying
            // twice; an empty group is an error here, not an empty result.
            var allCableTypes = _configuratorCore.GroupService.GetGroupMembers("CableGroups").ToList();
            if (!allCableTypes.Any())
            {
                throw new NetworkConfiguratorException("cable types were not defined in database.");
            }
            return allCableTypes;
        }



        /// <summary>
        /// Gets the cable base MLFB (e.g.: 6XV1830-0EM10 => 6XV1830-0E).
        /// </summary>
        /// <param name="mlfb">The MLFB.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">mlfb</exception>
        private string GetCableBaseMlfb(string mlfb)
        {
            // Null or empty input throws. Inputs shorter than 13 characters come back unchanged
            // and form their own family. Longer ones drop the segment starting at position 10
            // through the Replace extension, so articles that differ only there share one base and
            // count as one family in RefreshCables, RefreshCable and GetPreAssmbleCableMlfb.
            if (string.IsNullOrEmpty(mlfb))
            {
                throw new ArgumentNullException("mlfb");
            }
            if (mlfb.Length < 13)
            {
                return mlfb;
            }
            return mlfb.Replace(10, 12, string.Empty);
        }

        public IEnumerable<string> GetExclusionGroupMembers()
        {
            // Returns each member of the Cable group whose PlugType-prefixed groups, sorted, equal
            // exactly the ports' PlugType-prefixed groups. Example: both ports in PlugTypeRJ45
            // give the single wanted group PlugTypeRJ45; a cable in Cable and PlugTypeRJ45
            // matches, while one also in a second PlugType group does not.
            var cableGroupMembers = _configuratorCore.GroupService.GetGroupMembers("Cable");

            // The Cable entry never starts with PlugType and is dropped by the filter below;
            // Distinct makes two ports of the same plug type count once.
            var cableGroups = new List<string> { "Cable", _leftPort.PlugTypeGroup, _rightPort.PlugTypeGroup };

            cableGroups = cableGroups.Distinct().ToList();

            var matchingCables = new List<string>();

            foreach (var cableMlfb in cableGroupMembers)
            {
                // Prefix matching is case-insensitive because both sides are upper-cased before
                // StartsWith.
                var testingCablePlugsGroups =
                    _configuratorCore.GroupService.GetGroupNames(cableMlfb)
                        .ToList()
                        .Where(group => @group.ToUpper().StartsWith("PlugType".ToUpper()))
                        .ToList();

                // This list depends only on the ports, so it is the same on every pass of the
                // loop.
                var specificCablePlugsGroups =
                    cableGroups.Where(group => @group.ToUpper().StartsWith("PlugType".ToUpper())).ToList();

                // Sorting makes the comparison independent of the order the group service returns;
                // SequenceEqual still requires the same number of entries.
                testingCablePlugsGroups.Sort();
                specificCablePlugsGroups.Sort();

                if (testingCablePlugsGroups.SequenceEqual(specificCablePlugsGroups))
                {
                    matchingCables.Add(cableMlfb);
                }
            }

            return matchingCables;
        }


        /// <summary>
        /// Gets the cable length of the cable with the selected length
        /// </summary>
        /// <returns></returns>
        public Cable GetFinalSelectedCable()
        {

            // Requires a selected cable. For a new connection, cut-to-length mode returns the
            // selected article with CableLength truncated to int (20.9 becomes 20), and
            // pre-assembled mode returns the family member whose Length equals CableLength, with
            // length 1.
            if (null == _existingCable)
            {
                if (!UseAssembleCable)
                {
                    return new Cable(SelectedCable.Mlfb, (int)CableLength);
                }
                return new Cable(GetPreAssmbleCableMlfb(), 1);
            }
            // For an existing cable, null means nothing changed and the existing cable is kept.
            if (!UseAssembleCable)
            {
                if (SelectedCable.Mlfb != _existingCable.Mlfb)
                {
                    return new Cable(SelectedCable.Mlfb, (int)CableLength);
                }
                // Same article with a new length, e.g. existing length 20 and CableLength 35,
                // yields the existing article with length 35; equal lengths fall through to null.
                if ((SelectedCable.Mlfb == _existingCable.Mlfb) && Math.Abs(CableLength - _existingCable.Length) > double.Epsilon)
                {
                    return new Cable(_existingCable.Mlfb, (int)CableLength);
                }
                return null;
            }
            // Throws NetworkConfiguratorException when no family member has exactly CableLength.
            var mlfb = GetPreAssmbleCableMlfb();
            // The same pre-assembled article as before counts as no change.
            if (mlfb == _existingCable.Mlfb)
            {
                return null;
            }
            return new Cable(mlfb, 1);
        }

        /// <summary>
        /// Get Plug Mlfbs that have same plug type and adapter as the connector, or are blocked instead.
        /// </summary>
        /// <param name="leftBlockedPlugMlfb"></param>
        /// <param name="rightBlockedPlugMlfb"></param>
        /// <returns></returns>
        private IEnumerable<string> GetPossiblePlugMlfbs(string leftBlockedPlugMlfb, string rightBlockedPlugMlfb)
        {
            // Blocked sides contribute exactly the passed plug; open sides contribute every
            // article in both the port's plug-type group and the Plug group. The Union calls
            // remove duplicates, so a plug fitting both sides appears once.
            var possiblePlugMlfbs = new List<string>();

            if (_isLeftConnectorBlocked)
            {
                possiblePlugMlfbs.Add(leftBlockedPlugMlfb);
            }
            else
            {
                possiblePlugMlfbs.AddRange(_configuratorCore.GroupService.GetIntersectGroupMembers(_leftPort.PlugTypeGroup, "Plug"));
            }
            if (_isRightConnectorBlocked)
            {
                possiblePlugMlfbs = possiblePlugMlfbs.Union(new[] { rightBlockedPlugMlfb }).ToList();
            }
            else
            {
                possiblePlugMlfbs = possiblePlugMlfbs.Union(_configuratorCore.GroupService.GetIntersectGroupMembers(_rightPort.PlugTypeGroup, "Plug")).ToList();
            }
            return possiblePlugMlfbs;
        }

        /// <summary>
        /// Gets the cable mlfb that fits to the existing cable and the desired length.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Cyravex.Base.Prism.SelectionTool.Helper.NetworkConfiguratorException">No cable found.</exception>
        public string GetPreAssmbleCableMlfb()
        {
            // Scans _allUsableCables in order and returns the first member of the selected cable's
            // family whose Length matches CableLength within double.Epsilon. Example: family
            // lengths 1, 2 and 5 with CableLength 2 return the article of length 2; CableLength 3
            // throws.
            var selectedbasisMlfb = GetCableBaseMlfb(SelectedCable.Mlfb);

            foreach (var usableCable in _allUsableCables)
            {
                var usablebasisMlfb = GetCableBaseMlfb(usableCable.Mlfb);
                if (selectedbasisMlfb != usablebasisMlfb)
                {
                    continue;
                }
                var lengthValue = _configuratorCore.ProductService.GetArticlePropertyValue(usableCable.Mlfb, "Length");
                var length = lengthValue.AsDouble();

                // Articles without a Length property never match.
                if (lengthValue.IsNull || !(Math.Abs(length - CableLength) < double.Epsilon))
                {
                    continue;
                }
                return usableCable.Mlfb;
            }
            throw new NetworkConfiguratorException("No cable found.");
        }

        /// <summary>
        /// After the mode-specific setup, the refresh receives the existing cable, if any, so its
        /// article or family and its length are preselected.
        /// </summary>
        public void InitCableManger()
        {
            if (null != _existingCable)
            {
                InitByExistingCable();
            }
            else
            {
                InitByNewCable();
            }
            RefreshCables(_existingCable);
        }

        /// <summary>
        /// Gets a value indicating whether [assemble cables allowed].
        /// </summary>
        /// <value><c>true</c> if [assemble cables allowed]; otherwise, <c>false</c>.</value>
        private bool IsAssembleCablesAllowed()
        {
            // No connector on either side always allows pre-assembled cables and leaves
            // CanUseAssembleCable untouched.
            if (_leftPort.Connector == null && _rightPort.Connector == null)
            {
                return true;
            }
            // Exactly one side holding a Connector instance forbids pre-assembled cables.
            if (_leftPort.Connector is Connector && !(_rightPort.Connector is Connector) ||
                !(_leftPort.Connector is Connector) && _rightPort.Connector is Connector)
            {
                CanUseAssembleCable = false;
                return false;
            }
            if (_leftPort.Connector != null)
            {
                // A left connector with neighbors must have exactly one, and it must be the right
                // port's connector; Item1 of each tuple is the neighbor connector.
                var neighbors = NetworkHelper.GetNeighborConnectors(_configuratorCore.SolutionGraph, _leftPort.Connector).ToList();
                if (neighbors.Any())
                {
                    if (1 != neighbors.Count || !neighbors.Select(connector => connector.Item1).Contains(_rightPort.Connector))
                    {
                        CanUseAssembleCable = false;
                        return false;
                    }
                }
            }
            if (_rightPort.Connector != null)
            {
                // The same one-neighbor rule applies from the right side.
                var neighbors = NetworkHelper.GetNeighborConnectors(_configuratorCore.SolutionGraph, _rightPort.Connector).ToList();
                if (neighbors.Any())
                {
                    if (1 != neighbors.Count || !neighbors.Select(connector => connector.Item1).Contains(_leftPort.Connector))
                    {
                        CanUseAssembleCable = false;
                        return false;
                    }
                }
            }
            // Any connector present while creating a new cable forbids pre-assembled cables; each
            // false result also clears CanUseAssembleCable.
            if ((_leftPort.Connector != null || _rightPort.Connector != null) && null == ExistingCable)
            {
                CanUseAssembleCable = false;
                return false;
            }
            return true;
        }

        private void RefreshCable(Cable cable, double? proposalLength = null)
        {
            // In cut-to-length mode only the cable's stored length is copied; a null cable leaves
            // CableLength as it was.
            if (!UseAssembleCable)
            {
                if (cable != null)
                {
                    CableLength = cable.Length;
                }
                return;
            }

            if (null == cable)
            {
                return;
            }

            // In pre-assembled mode, the Length of every family member in _allUsableCables order
            // becomes the list of offered lengths; members without Length are skipped.
            var lengths = new List<double>();
            var basisMlfb = GetCableBaseMlfb(cable.Mlfb);
            foreach (var usableCable in _allUsableCables)
            {

                var usablebasisMlfb = GetCableBaseMlfb(usableCable.Mlfb);
                if (basisMlfb != usablebasisMlfb)
                {
                    continue;
                }
                var lengthValue = _configuratorCore.ProductService.GetArticlePropertyValue(usableCable.Mlfb, "Length");
                var length = lengthValue.AsDouble();
                if (!lengthValue.IsNull)
                {
                    lengths.Add(length);
                }
            }
            PossibleCableLengths = lengths;
            // Without a proposal the first length is taken; with one, the matching length, or 0
            // when none matches, since FirstOrDefault returns default(double). Example: lengths 1,
            // 2, 5 give 1 without a proposal, 2 for proposal 2 and 0 for proposal 3; an empty list
            // gives 0.
            CableLength = !proposalLength.HasValue
                ? PossibleCableLengths.FirstOrDefault()
                : PossibleCableLengths.FirstOrDefault(length => length == proposalLength);
        }

        /// <summary>
        /// Refreshes the cables.
        /// </summary>
        /// <param name="existingCable">The existing cable.</param>
        private void RefreshCables(Cable existingCable = null)
        {
            // A null or empty source shows the no-combination message and clears both the list and
            // the selection.
            if (_allUsableCables == null || !_allUsableCables.Any())
            {
                InfoTextId = "PortManagerView.NoPlugCableCombi";
                PossibleCables = null;
                SelectedCable = null;
                return;
            }

            var possibleCablesBeginning = new List<Cable>();

            var addedCableTypes = new List<string>();

            // The Preassambled property splits the source: pre-assembled mode keeps the first
            // cable of each base family, cut-to-length mode keeps every cable that is not
            // pre-assembled.
            foreach (var cableToTest in _allUsableCables)
            {
                var preassambled = _configuratorCore.ProductService.GetArticlePropertyValue(cableToTest.Mlfb, "Preassambled").AsBool();
                if (preassambled && UseAssembleCable)
                {
                    var basisMlfb = GetCableBaseMlfb(cableToTest.Mlfb);
                    if (!addedCableTypes.Contains(basisMlfb))
                    {
                        addedCableTypes.Add(basisMlfb);
                        possibleCablesBeginning.Add(cableToTest);
                    }
                    continue;
                }
                if (!preassambled && !UseAssembleCable)
                {
                    possibleCablesBeginning.Add(cableToTest);
                }
            }

            // The message depends on which mode found nothing.
            if (!possibleCablesBeginning.Any())
            {
                InfoTextId = UseAssembleCable ? "PortManagerView.NoAssembleCable" : "PortManagerView.NoPlugCableCombi";
                PossibleCables = null;
                SelectedCable = null;
                return;
            }

            // Cleared before the expert-advice check, so that case ends with neither message nor
            // cables.
            InfoTextId = null;

            var cablesOnExpertAdvice = AreCablesOnExpertAdvice();

            if (cablesOnExpertAdvice)
            {
                PossibleCables = null;
                SelectedCable = null;
                return;
            }

            // The ET 200SP rule applies only in pre-assembled mode and removes one article from
            // the list.
            if (UseAssembleCable && CheckEt200SpWithImAndBusAdapterRj45())
            {
                possibleCablesBeginning = possibleCablesBeginning.Where(cable => cable.Mlfb != "6XV1871-5BH10").ToList();
            }
            if (!UseAssembleCable)
            {
                // This Where is deferred: IsCablePossible runs again on each enumeration of
                // PossibleCables, such as AreAnyPossibleCables and FirstOrDefault below.
                PossibleCables = possibleCablesBeginning.Where(IsCablePossible);
            }
            else
            {
                PossibleCables = possibleCablesBeginning;
            }

            if (UseAssembleCable)
            {
                if (null == existingCable)
                {
                    // With no existing cable the first family representative is selected; its
                    // setter already fills the offered lengths.
                    SelectedCable = PossibleCables.FirstOrDefault();
                }
                else
                {
                    var basisMlfb = GetCableBaseMlfb(existingCable.Mlfb);
                    var cable = PossibleCables.Where(possibleCable => basisMlfb == GetCableBaseMlfb(possibleCable.Mlfb))
                        .FirstOrDefault();
                    // The existing cable's family is preferred, with the first possible cable as
                    // fallback. The list can be empty after the ET 200SP filter, which leaves no
                    // selection.
                    SelectedCable = cable ?? PossibleCables.FirstOrDefault();
                }

                // The Length of the existing cable, or else of the selected cable, becomes the
                // proposal, so this second RefreshCable call preselects that length over the first
                // one the setter chose. Example: existing length 5 in a family of 1, 2, 5 selects
                // 5.
                if (null != existingCable || null != SelectedCable)
                {
                    var lengthValue = _configuratorCore.ProductService.GetArticlePropertyValue((null == existingCable ? SelectedCable.Mlfb : existingCable.Mlfb), "Length");
                    var length = lengthValue.AsDouble();
                    if (lengthValue.IsNull)
                    {
                        RefreshCable(SelectedCable);
                    }
                    else
                    {
                        RefreshCable(SelectedCable, length);
                    }
                }
                else
                {
                    // Here both cables are null, and RefreshCable returns at once in pre-assembled
                    // mode.
                    RefreshCable(SelectedCable);
                }
            }
            else
            {

                // The predicate is false whenever there is no existing cable, so the first
                // possible cable is then chosen.
                var cable = PossibleCables.FirstOrDefault(possibleCable => null != existingCable && possibleCable.Mlfb == existingCable.Mlfb);

                SelectedCable = cable ?? PossibleCables.FirstOrDefault();
                if (null != existingCable)
                {
                    // The existing cable keeps its own length, overriding the value the
                    // SelectedCable setter just copied.
                    CableLength = existingCable.Length;
                }
                else
                {
                    // With nothing selectable the length falls back to 20.
                    CableLength = null != SelectedCable ? SelectedCable.Length : 20;
                }
            }
        }

        /// <summary>
        /// Checks if the selected cable is possible with the configurator's connectors.
        /// </summary>
        /// <param name="cable">The cable.</param>
        private bool IsCablePossible(Cable cable)
        {
            // Both sides need at least one plug from PortManagerHelper.GetPossiblePlugs for this
            // cable, with a flag telling whether the port's connector is a Connector instance.
            var left = _leftPort.Connector is Connector;
            var sourceProductLeftPort = _configuratorCore.SolutionGraph.GetParent<Article>(_leftPort.Source);
            var possibleLeftPrlugs = PortManagerHelper.GetPossiblePlugs(_configuratorCore.ProductService, _configuratorCore.SolutionGraph,
                _configuratorCore.GroupService, sourceProductLeftPort, cable.Mlfb, _leftPort.PlugTypeGroup, left);
            if (!possibleLeftPrlugs.Any())
            {
                return false;
            }

            var right = _rightPort.Connector is Connector;
            var sourceProductRightPort = _configuratorCore.SolutionGraph.GetParent<Article>(_rightPort.Source);
            var possibleRightPlugs = PortManagerHelper.GetPossiblePlugs(_configuratorCore.ProductService, _configuratorCore.SolutionGraph,
                _configuratorCore.GroupService, sourceProductRightPort, cable.Mlfb, _rightPort.PlugTypeGroup, right);
            if (!possibleRightPlugs.Any())
            {
                return false;
            }

            var leftMultiModeResult = _configuratorCore.ProductService.GetPropertyValueById(sourceProductLeftPort.Mlfb, "Multimode", false);
            var leftSingleModeResult = _configuratorCore.ProductService.GetPropertyValueById(sourceProductLeftPort.Mlfb, "Singlemode", false);

            var rightMultiModeResult = _configuratorCore.ProductService.GetPropertyValueById(sourceProductRightPort.Mlfb, "Multimode", false);
            var rightSingleModeResult = _configuratorCore.ProductService.GetPropertyValueById(sourceProductRightPort.Mlfb, "Singlemode", false);

            var leftSingleMode = leftSingleModeResult.AsBool();
            var leftMultiMode = leftMultiModeResult.AsBool();

            var rightSingleMode = rightSingleModeResult.AsBool();
            var rightMultiMode = rightMultiModeResult.AsBool();

            // A side supporting both fiber modes, or neither side naming any mode, accepts the
            // cable.
            if ((leftSingleMode && leftMultiMode) || (rightSingleMode && rightMultiMode))
            {
                return true;
            }
            if (!leftSingleMode && !leftMultiMode && !rightSingleMode && !rightMultiMode)
            {
                return true;
            }
            // Otherwise both sides need a mode in common. Example: left Singlemode only and right
            // Multimode only return false; left Singlemode only and right with no mode also return
            // false.
            return leftSingleMode && rightSingleMode || leftMultiMode && rightMultiMode;
        }

        /// <summary>
        /// Updates the cable changed.
        /// </summary>
        private void UpdateCableChanged()
        {
            // Passes the mode field and the current selection, which may be null; both the
            // SelectedCable and UseAssembleCable setters end here.
            if (CableChanged != null)
            {
                CableChanged(_useAssembleCable, SelectedCable);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether there are any possible cables.
        /// </summary>
        /// <value><c>true</c> if any possible cables; otherwise, <c>false</c>.</value>
        public bool AreAnyPossibleCables
        {
            // Enumerates PossibleCables, so in cut-to-length mode it runs IsCablePossible again.
            get { return PossibleCables != null && PossibleCables.Any(); }
        }

        /// <summary>
        /// Gets or sets the length of the cable.
        /// </summary>
        /// <value>The length of the cable.</value>
        public double CableLength
        {
            get
            {
                return _cableLength;
            }
            set
            {
                _cableLength = value;
                // Only raises the change; it neither refreshes the lists nor raises CableChanged.
                RaisePropertyChanged(() => CableLength);
            }
        }


        public bool CanUseAssembleCable
        {
            get
            {
                return _canUseAssembleCable;
            }
            set
            {
                _canUseAssembleCable = value;
                // The view is notified of each change, including the false set by
                // IsAssembleCablesAllowed.
                RaisePropertyChanged(() => CanUseAssembleCable);
            }
        }

        internal Cable ExistingCable
        {
            get
            {
                return _existingCable;
            }
        }

        /// <summary>
        /// Gets or sets the information text.
        /// </summary>
        /// <value>The information text.</value>
        public string InfoTextId
        {
            get
            {
                return _infoTextId;
            }
            set
            {
                _infoTextId = value;
                RaisePropertyChanged(() => InfoTextId);
            }
        }

        /// <summary>
        /// Checked in order: no core gives 500, no selection gives 0, a missing
        /// MaxProposedOrderQuantity gives 500, otherwise that property as int. Only the
        /// SelectedCable setter in cut-to-length mode raises its change.
        /// </summary>
        public int MaxCableLength
        {
            get
            {
                if (_configuratorCore == null)
                {
                    return StandardMaxCableLength;
                }

                if (null == SelectedCable)
                {
                    return 0;
                }
                var maxCableLengthResult = _configuratorCore.ProductService.GetArticlePropertyValue(SelectedCable.Mlfb, "MaxProposedOrderQuantity");

                if (maxCableLengthResult.IsNull)
                {
                    return StandardMaxCableLength;
                }
                return maxCableLengthResult.AsInt();
            }
        }

        /// <summary>
        /// Gets or sets the possible cable lengts.
        /// </summary>
        /// <value>The possible cable lengths.</value>
        public IEnumerable<double> PossibleCableLengths
        {
            get
            {
                return _possibleCableLengths;
            }
            set
            {
                _possibleCableLengths = value;
                RaisePropertyChanged(() => PossibleCableLengths);
            }
        }

        /// <summary>
        /// Gets or sets the possible cables.
        /// </summary>
        /// <value>The possible cables.</value>
        public IEnumerable<Cable> PossibleCables
        {
            get
            {
                return _possibleCables;
            }
            set
            {
                _possibleCables = value;
                // AreAnyPossibleCables is derived from this list, so it is raised as well.
                RaisePropertyChanged(() => PossibleCables);
                RaisePropertyChanged(() => AreAnyPossibleCables);
            }
        }

        /// <summary>
        /// Gets or sets the selected cable.
        /// </summary>
        /// <value>The selected cable.</value>
        public Cable SelectedCable
        {
            get
            {
                return _selectedCable;
            }
            set
            {
                // The field is set first so RefreshCable and CableChanged see the new cable; a
                // null value skips the refresh and keeps the previous lengths.
                _selectedCable = value;

                if (null != _selectedCable)
                {
                    RefreshCable(_selectedCable);
                }

                // The maximum length is re-announced only in cut-to-length mode.
                if (!(UseAssembleCable))
                {
                    RaisePropertyChanged(() => MaxCableLength);
                }
                RaisePropertyChanged(() => SelectedCable);
                UpdateCableChanged();
            }
        }

        /// <summary>
        /// Gets the show description command.
        /// </summary>
        /// <value>The show description command.</value>
        public DelegateCommand ShowDescriptionCommand { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether [use assemble cable].
        /// </summary>
        /// <value><c>true</c> if [use assemble cable]; otherwise, <c>false</c>.</value>
        public bool UseAssembleCable
        {
            get
            {
                return _useAssembleCable;
            }
            set
            {
                // The field is set before RefreshCables so the refresh reads the new mode. The
                // refresh gets no existing cable, so the selection falls back to the first
                // possible cable and its default length. Listeners can receive CableChanged more
                // than once per toggle, because the SelectedCable setter also raises it.
                _useAssembleCable = value;
                RefreshCables();
                RaisePropertyChanged(() => UseAssembleCable);
                UpdateCableChanged();
            }
        }
        #endregion





        /// <summary>
        /// Carries the current mode flag and the selected cable, which can be null when nothing is
        /// selectable.
        /// </summary>
        public event Action<bool, Cable> CableChanged;
    }
}
