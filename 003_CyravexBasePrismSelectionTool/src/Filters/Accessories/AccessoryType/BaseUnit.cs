/*
 * Picks the base unit accessory for a module placed in a rack slot. It decides from the module's
 * article groups and from what sits in the preceding slot. FilterItems edits the accessory type
 * graph in place: it finds the BaseUnit group, then shows, hides and selects its infeed mode, fan
 * and article options. MapAccesoryMlfbs works on a plain list of article numbers instead. It swaps
 * a proposed base unit for its infeed or non-infeed counterpart through Mlfbs, or for a fixed
 * motor-starter base unit. Both paths run similar neighbour tests in a fixed priority order, and
 * each graph edit does nothing when the group, option or value it looks up is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Sp;
using Cyravex.Collections;
using Cyravex.FrameworkExtension.Graph;

using Rack = Cyravex.Business.SelectionTool.Model.Rack;
using ProductArticle = Cyravex.Business.ProductDefinition.Model.Article.Article;

namespace Cyravex.Base.Prism.SelectionTool.Filters.Accessories.AccessoryType
{
    /// <summary>
    /// Holds only the two injected services, so each call depends only on its arguments and on what
    /// those services answer.
    /// </summary>
    internal class BaseUnit : IAccessoryTypeFilter
    {
        /// <summary>
        /// Option and list-value names inside the BaseUnit group, matched by exact string equality;
        /// if a name is not found, the helper that uses it returns early and changes nothing.
        /// </summary>
        private const string BaseUnitModus = "BaseUnitModus";
        private const string BaseUnitArticles = "BaseUnitArticles";
        /// <summary>
        /// SetOnlyBaseUnitB1 finds the B0 and B1 option values by these display names, not by id.
        /// </summary>
        private const string BaseUnitB0OptionValueName = "BU-Typ B0, 12 Push-In, 4 AUX (6ES7193-6BP20-0BB0)";
        private const string BaseUnitB1OptionValueName = "BU-Typ B1, 12 Push-In, 4 AUX (6ES7193-6BP20-0BB1)";
        private const string BaseUnitAccessoryGroup = "BaseUnit";
        private const string FanModus = "FanModus";
        private const string BaseUnitNonInfeed = "BaseUnitNonInfeed";
        private const string WithoutFan = "WithoutFan";
        private const string WithFan = "WithFan";
        private const string BaseUnitInfeed = "BaseUnitInfeed";
        /// <summary>
        /// NeedMotorstarterFan selects the fan from this threshold upward, so a SumCurrent500V of
        /// 9.0 needs a fan and 8.5 does not.
        /// </summary>
        private const double MaxSumCurrent500VWithoutFan = 9d;
        private const string MotorStarterBaseUnitInfeedArticles = "BaseUnitInfeedArticles";
        /// <summary>
        /// Compared with the Id of a value in the motor-starter infeed article option;
        /// RemoveBaseUnitMs2 switches off the value that carries it.
        /// </summary>
        private const string BuMs2ArticleOptionId = "pTluFeyhACRpxnZH";

        /// <summary>
        /// Answers group membership in HasAccessoriesInfeed,
        /// MapAccessoryMlfbsAfterBaseUnitWithInfeed and the ASi check of
        /// MapAccessoryMlfbsAfterAsiModule.
        /// </summary>
        private readonly IGroupService _groupService;
        /// <summary>
        /// Answers article-group membership and property lookups such as Einspeisung and
        /// SumCurrent500V for most of the other tests.
        /// </summary>
        private readonly IProductService _productService;

        public BaseUnit(IProductService productService, IGroupService groupService)
        {
            this._productService = productService;
            this._groupService = groupService;
        }

        /// <summary>
        /// The 230V relay rule ends the call. The motor-starter-after-interface rule does not
        /// return, so the else-if chain below still runs for the same slot. In that chain only the
        /// first matching case acts, and the final fallback preselects an infeed base unit.
        /// </summary>
        public void FilterItems(IProductDefinitionGraph accessoryTypeGraph, string catalogMlfb, IEnumerable<Group> accessoryGroups, Device device, Slot slot, ISolutionGraph solutionGraph)
        {
            // Materialised once because several helpers search the groups by name.
            var accessoryGroupsList = accessoryGroups.ToList();

            // A 230V digital output relay module directly after an interface module gets B1
            // selected with B0 hidden and deselected, and no other rule is applied.
            if (PositionAfterInterfaceModule(slot, solutionGraph) && IsDigitalOutputRelay230VModule(catalogMlfb))
            {
                SetOnlyBaseUnitB1(accessoryTypeGraph, accessoryGroupsList);
                return;
            }

            // A motor starter after an interface module is limited to the infeed mode, and a
            // fail-safe one also has the value with BuMs2ArticleOptionId switched off.
            if (PositionAfterInterfaceModule(slot, solutionGraph) && IsMotorstarterModule(catalogMlfb))
            {
                SetMotorstarterFanOption(accessoryTypeGraph, catalogMlfb, accessoryGroupsList);
                SetOnlyBaseUnitWithInfeed(accessoryTypeGraph, accessoryGroupsList);

                if (IsFailsafe(catalogMlfb))
                {
                    RemoveBaseUnitMs2(accessoryTypeGraph, accessoryGroupsList);
                }
            }

            // After an ASi module, any non-ASi module is limited to infeed mode. The next branch
            // does the same for a non-motor-starter that follows a motor starter.
            if (PositionAfterAsiModule(slot, solutionGraph) && !IsAsiModule(catalogMlfb))
            {
                SetOnlyBaseUnitWithInfeed(accessoryTypeGraph, accessoryGroupsList);
            }
            else if (PositionAfterMotorstarterModule(slot, solutionGraph) && !IsMotorstarterModule(catalogMlfb))
            {
                SetOnlyBaseUnitWithInfeed(accessoryTypeGraph, accessoryGroupsList);
            }
            else if (IsMotorstarterModule(catalogMlfb))
            {
                SetMotorstarterFanOption(accessoryTypeGraph, catalogMlfb, accessoryGroupsList);

                // Only the device's first rack is searched, and First throws when the device has
                // no rack.
                var rack = DeviceHelper.GetRacks(solutionGraph, device).First();
                // The rack's slots before this one, nearest first. The sequence is lazy and is
                // enumerated only in the fail-safe walks; if slot is not in the rack, TakeWhile
                // keeps every slot.
                var slotsOfRacksReverse = RackHelper.GetSlots(solutionGraph, rack).TakeWhile(s => s != slot).Reverse();

                // Also true when there is no predecessor, since All over an empty sequence is
                // true; the motor starter then gets the infeed mode.
                if (GetArticlesOfPredecessorSlot(slot, solutionGraph).All(article => !IsMotorstarterModule(article.Mlfb)))
                {
                    SetOnlyBaseUnitWithInfeed(accessoryTypeGraph, accessoryGroupsList);

                    if (IsFailsafe(catalogMlfb))
                    {
                        // Walks back from the nearest slot and stops at the first power module
                        // electronic or fail-safe digital output, whichever comes first. For
                        // example, a fail-safe output nearer than a power module gives
                        // 3RK1908-0AP00-0EP0. If neither is found, no article is selected.
                        foreach (var preSlot in slotsOfRacksReverse)
                        {
                            var masterArticle = SlotHelper.GetMasterArticle(solutionGraph, preSlot);

                            if (IsPowerModuleElectronic(masterArticle))
                            {
                                SelectBaseUnit(accessoryTypeGraph, accessoryGroupsList,
                                    true, MotorStarterBaseUnitInfeedArticles, "3RK1908-0AP00-0CP0");
                                break;
                            }

                            if (IsFailsafeDigitalOutput(masterArticle))
                            {
                                SelectBaseUnit(accessoryTypeGraph, accessoryGroupsList,
                                    true, MotorStarterBaseUnitInfeedArticles, "3RK1908-0AP00-0EP0");
                                break;
                            }
                        }
                    }
                }
                else if (IsFailsafe(catalogMlfb))
                {
                    // The same backward walk for a fail-safe motor starter that follows another
                    // motor starter, choosing from a different pair of article numbers.
                    foreach (var preSlot in slotsOfRacksReverse)
                    {
                        var masterArticle = SlotHelper.GetMasterArticle(solutionGraph, preSlot);

                        if (IsPowerModuleElectronic(masterArticle))
                        {
                            SelectBaseUnit(accessoryTypeGraph, accessoryGroupsList,
                                true, MotorStarterBaseUnitInfeedArticles, "3RK1908-0AP00-0DP0");
                            break;
                        }

                        if (IsFailsafeDigitalOutput(masterArticle))
                        {
                            SelectBaseUnit(accessoryTypeGraph, accessoryGroupsList,
                                true, MotorStarterBaseUnitInfeedArticles, "3RK1908-0AP00-0FP0");
                            break;
                        }
                    }
                }
            }
            else if (PosistionAfterSpecialModulesNextToCpuIm(device, solutionGraph))
            {
                this.SetOnlyBaseUnitWithInfeed(accessoryTypeGraph, accessoryGroupsList);
            }
            else if (PositionAfterBaseUnitMitEinspeisung(slot, solutionGraph) || PositionAfterBaseUnitOhneEinspeisung(slot, solutionGraph))
            {
                SelectBaseUnitWithoutInfeed(accessoryTypeGraph, accessoryGroupsList);
                SelectBaseUnitFromPredecessorSlot(slot, solutionGraph, accessoryTypeGraph, accessoryGroupsList);
            }
            else
            {
                // Fallback: both modes stay visible and infeed is preselected.
                SelectBaseUnitWithInfeed(accessoryTypeGraph, accessoryGroupsList);
            }
        }

        /// <summary>
        /// Only a digital output module that is also fail-safe counts, so the motor-starter walks
        /// pass over plain output modules.
        /// </summary>
        private bool IsFailsafeDigitalOutput(Article article)
        {
            if (!_productService.IsMemberOfArticleGroup(article.Mlfb, "DigitalOutput"))
            {
                return false;
            }

            return IsFailsafe(article.Mlfb);
        }

        /// <summary>
        /// Every fail-safe test in this class is membership of the Failsafe article group.
        /// </summary>
        private bool IsFailsafe(string mlfb)
        {
            return this._productService.IsMemberOfArticleGroup(mlfb, "Failsafe");
        }

        private bool IsPowerModuleElectronic(Article article)
        {
            return this._productService.IsMemberOfArticleGroup(article.Mlfb, "PowermoduleElectronic");
        }

        /// <summary>
        /// A new one-element list holding the article number that also appears in
        /// BaseUnitB1OptionValueName; it replaces the whole proposed list.
        /// </summary>
        private static IEnumerable<string> GetAccessoryMlfbsOnlyBaseUnitB1()
        {
            return new List<string> { "6ES7193-6BP20-0BB1" };
        }

        /// <summary>
        /// The articles of the slot that SlotHelper reports as predecessor. With no predecessor it
        /// returns an empty list, so each Position test below returns false for the first slot.
        /// </summary>
        private static IEnumerable<Article> GetArticlesOfPredecessorSlot(Slot slot, ISolutionGraph solutionGraph)
        {
            var preSlot = SlotHelper.GetPredecessorSlot(solutionGraph, slot, true);

            if (null != preSlot)
            {
                return SlotHelper.GetArticles(solutionGraph, preSlot);
            }

            return new List<Article>();
        }

        /// <summary>
        /// The first BaseUnit accessory whose Einspeisung is Mit or Ohne decides: Mit gives true
        /// and Ohne gives false. Base units with any other value are skipped, and a list without a
        /// base unit gives false.
        /// </summary>
        private bool HasAccessoriesInfeed(IEnumerable<string> accessoryMlfbs)
        {
            foreach (var accessoryMlfb in accessoryMlfbs)
            {
                if (_groupService.IsMemberOfGroup(accessoryMlfb, BaseUnitAccessoryGroup))
                {
                    switch (_productService.GetArticlePropertyValue(accessoryMlfb, "Einspeisung").AsString())
                    {
                        case "Mit":
                            return true;

                        case "Ohne":
                            return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Always true, whatever the arguments, so this filter applies to every module and slot.
        /// </summary>
        public bool HasAccessoriesType(string catalogMlfb, Slot slot, ISolutionGraph solutionGraph)
        {
            return true;
        }

        /// <summary>
        /// Builds a predicate over article numbers for LINQ; the property is compared as a string
        /// with exact, case-sensitive equality.
        /// </summary>
        private Func<string, bool> HasPropertyWithValue(string propertyKey, string value)
        {
            return mlfb => this._productService.GetArticlePropertyValue(mlfb, propertyKey).AsString() == value;
        }

        /// <summary>
        /// Hides only the FanModus option itself; its list values keep their flags.
        /// </summary>
        private static void HideMotorStarterFanOption(IProductDefinitionGraph accessoryTypeGraph, IEnumerable<Group> accessoryGroups)
        {
            var group = accessoryGroups.FirstOrDefault(item => item.Name == BaseUnitAccessoryGroup);
            if (null == group) return;

            var optionFan = accessoryTypeGraph.GetOptionsFromGroup(group).FirstOrDefault(item => item.Name == FanModus) as OptionList;
            if (null == optionFan) return;

            optionFan.DefaultVisible = false;
        }

        private bool IsAsiModule(string mlfb)
        {
            return _productService.IsMemberOfArticleGroup(mlfb, "AsiModule");
        }

        /// <summary>
        /// Both groups are required, so a relay output without the SupportsVoltageUpTo230V group
        /// does not count.
        /// </summary>
        private bool IsDigitalOutputRelay230VModule(string mlfb)
        {
            return _productService.IsMemberOfArticleGroup(mlfb, "DigitalOutputRelay")
                && _productService.IsMemberOfArticleGroup(mlfb, "SupportsVoltageUpTo230V");
        }

        /// <summary>
        /// Predicate counterpart to HasPropertyWithValue, used to narrow a list to BaseUnit
        /// members.
        /// </summary>
        private Func<string, bool> IsMemberOfArticleGroup(string articleGroup)
        {
            return mlfb => this._productService.IsMemberOfArticleGroup(mlfb, articleGroup);
        }

        private bool IsMotorstarterModule(string mlfb)
        {
            return this._productService.IsMemberOfArticleGroup(mlfb, "MotorStarter");
        }

        /// <summary>
        /// Checks run in a fixed order and the first match returns, so order matters. For example,
        /// a fail-safe motor starter after another motor starter takes the after-motor-starter
        /// mapping before the fail-safe check is reached. A null list is treated as empty.
        /// </summary>
        public IEnumerable<string> MapAccesoryMlfbs(string catalogMlfb, IEnumerable<string> accessoryMlfbs, Device device, Slot slot, ISolutionGraph solutionGraph)
        {
            var accessoryMlfbList = accessoryMlfbs?.ToList() ?? new List<string> ();
            var isDigitalOutputRelay230VModule = IsDigitalOutputRelay230VModule(catalogMlfb);
            var asAfterInterfaceModule = PositionAfterInterfaceModule(slot, solutionGraph);

            // Mirrors the first rule of FilterItems, so the graph and the list agree on B1.
            if (asAfterInterfaceModule && isDigitalOutputRelay230VModule)
            {
                return GetAccessoryMlfbsOnlyBaseUnitB1();
            }
            else if (asAfterInterfaceModule)
            {
                return MapAccessoryMlfbsAfterInterfaceModule(accessoryMlfbList);
            }

            var positionAfterBaseUnitMitEinspeisung = PositionAfterBaseUnitMitEinspeisung(slot, solutionGraph);
            var positionAfterAsiModule = PositionAfterAsiModule(slot, solutionGraph);
            var isAsiModule = IsAsiModule(catalogMlfb);
            var isMotorstarterModule = IsMotorstarterModule(catalogMlfb);
            var positionAfterMotorstarterModule = PositionAfterMotorstarterModule(slot, solutionGraph);
            // Set from PosistionAfterSpecialModulesNextToCpuIm: true while the device holds no
            // base unit with an Einspeisung other than Ohne.
            var positionAfterInterfaceModule = PosistionAfterSpecialModulesNextToCpuIm(device, solutionGraph);
            var positionAfterModuleTypeChanged = PositionAfterModuleTypeChanged(catalogMlfb, slot, solutionGraph);
            var isFailsafeModule = IsFailsafe(catalogMlfb);

            // An ASi module that does not follow another ASi module is mapped the same way as a
            // module after an interface module.
            if (isAsiModule && !positionAfterAsiModule)
            {
                return MapAccessoryMlfbsAfterInterfaceModule(accessoryMlfbList);
            }
            if (isMotorstarterModule && positionAfterMotorstarterModule)
            {
                return MapAccessoryMlfbsAfterMotorStarterModuleWithInfeed(accessoryMlfbList);
            }
            // A fail-safe motor starter that does not follow a motor starter gets a fixed base
            // unit from the backward walk, or the unchanged list.
            if (isMotorstarterModule && isFailsafeModule)
            {
                return MapAccessoryMlfbsFirstFailsafeMotorstarter(accessoryMlfbList, solutionGraph, device, slot, catalogMlfb);
            }
            if (isMotorstarterModule)
            {
                return MapAccessoryMlfbsAfterInterfaceModule(accessoryMlfbList);
            }
            if (positionAfterInterfaceModule)
            {
                return MapAccessoryMlfbsAfterInterfaceModule(accessoryMlfbList);
            }
            if (positionAfterModuleTypeChanged)
            {
                return MapAccessoryMlfbsAfterInterfaceModule(accessoryMlfbList);
            }
            // After an infeed base unit, the list is mapped to the counterpart only when the
            // predecessor is neither an ASi module nor a motor starter.
            if (positionAfterBaseUnitMitEinspeisung && !positionAfterAsiModule && !positionAfterMotorstarterModule)
            {
                return MapAccessoryMlfbsAfterBaseUnitWithInfeed(accessoryMlfbList, slot, solutionGraph);
            }
            if (positionAfterAsiModule)
            {
                return MapAccessoryMlfbsAfterAsiModule(catalogMlfb, accessoryMlfbList, slot, solutionGraph);
            }
            // For lists with more than one entry whose deciding base unit has infeed. Passing
            // false skips the predecessor infeed check, but the predecessor must still hold some
            // accessory. A single-entry list falls through unchanged.
            if (accessoryMlfbList.Count > 1 && HasAccessoriesInfeed(accessoryMlfbList))
            {
                return MapAccessoryMlfbsAfterBaseUnitWithInfeed(accessoryMlfbList, slot, solutionGraph, false);
            }

            return accessoryMlfbList;
        }

        /// <summary>
        /// An ASi catalog module, checked through the group service, is handed to the infeed
        /// mapping. Any other module gets only the Mlfbs counterpart of its first non-infeed base
        /// unit, or the unchanged list when there is no such unit or no mapping.
        /// </summary>
        public IEnumerable<string> MapAccessoryMlfbsAfterAsiModule(string catalogMlfb, IEnumerable<string> accessoryMlfbs, Slot slot, ISolutionGraph solutionGraph)
        {
            if (_groupService.IsMemberOfGroup(catalogMlfb, "AsiModule"))
            {
                return MapAccessoryMlfbsAfterBaseUnitWithInfeed(accessoryMlfbs, slot, solutionGraph);
            }

            var accessoryMlfbList = accessoryMlfbs.ToList();

            var mlfb = accessoryMlfbList.Where(this.IsMemberOfArticleGroup(BaseUnitAccessoryGroup)).FirstOrDefault(this.HasPropertyWithValue("Einspeisung", "Ohne"));

            if (null == mlfb)
            {
                return accessoryMlfbList;
            }

            var baseUnitMlfb = Mlfbs.GetMappedBaseUnitMlfbByInfeed(mlfb);

            return null == baseUnitMlfb ? accessoryMlfbList : new List<string> { baseUnitMlfb };
        }

        public IEnumerable<string> MapAccessoryMlfbsAfterBaseUnitWithInfeed(IEnumerable<string> accessoryMlfbs, Slot slot, ISolutionGraph solutionGraph, bool checkPreSlot = true)
        {
            var accessoryMlfbList = accessoryMlfbs?.ToList() ?? new List<string>();
            // With no accessory in the predecessor slot, or no predecessor at all, the list is
            // returned unchanged.
            var accessories = GetArticlesOfPredecessorSlot(slot, solutionGraph).OfType<Accessory>().ToList();

            if (!accessories.Any())
            {
                return accessoryMlfbList;
            }

            // With checkPreSlot, the predecessor must hold a BaseUnit accessory whose Einspeisung
            // is Mit; otherwise nothing is mapped.
            if (checkPreSlot)
            {
                var accessoryWithEinspeisung = accessories.FirstOrDefault(article => _productService.IsMemberOfArticleGroup(article.Mlfb, BaseUnitAccessoryGroup)
                                                                                   && this._productService.GetArticlePropertyValue(article.Mlfb, "Einspeisung").AsString() == "Mit");

                if (null == accessoryWithEinspeisung)
                {
                    return accessoryMlfbList;
                }
            }

            // Only the first BaseUnit entry with Mit or Ohne is examined. Mit returns its
            // counterpart alone, or the list when Mlfbs has no mapping; Ohne returns the list
            // unchanged.
            foreach (var mlfb in accessoryMlfbList)
            {
                if (_groupService.IsMemberOfGroup(mlfb, BaseUnitAccessoryGroup))
                {
                    var einspeisung = _productService.GetArticlePropertyValue(mlfb, "Einspeisung").AsString();

                    switch (einspeisung)
                    {
                        case "Mit":

                            var baseUnitMlfb = Mlfbs.GetMappedBaseUnitMlfbByInfeed(mlfb);

                            return null == baseUnitMlfb ? accessoryMlfbList : new List<string> { baseUnitMlfb };

                        case "Ohne":

                            return accessoryMlfbList;
                    }
                }
            }

            return accessoryMlfbList;
        }

        /// <summary>
        /// Same backward walk over the first rack as in FilterItems, always using the first pair of
        /// article numbers. Modules that are neither power module electronic nor fail-safe digital
        /// output are passed over, and with no match accessoryMlfbs is returned as given.
        /// </summary>
        public IEnumerable<string> MapAccessoryMlfbsFirstFailsafeMotorstarter(IEnumerable<string> accessoryMlfbs, ISolutionGraph solutionGraph, Device device, Slot slot, string catalogMlfb)
        {
            var rack = DeviceHelper.GetRacks(solutionGraph, device).First();
            var slotsOfRacksReverse = RackHelper.GetSlots(solutionGraph, rack).TakeWhile(s => s != slot).Reverse();

            foreach (var preSlot in slotsOfRacksReverse)
            {
                var masterArticle = SlotHelper.GetMasterArticle(solutionGraph, preSlot);

                if (IsPowerModuleElectronic(masterArticle))
                {
                    return "3RK1908-0AP00-0CP0".Yield();
                }
                if (IsFailsafeDigitalOutput(masterArticle))
                {
                    return "3RK1908-0AP00-0EP0".Yield();
                }
            }

            return accessoryMlfbs;
        }

        /// <summary>
        /// Base units with infeed are returned as they are, and every non-base-unit entry is
        /// dropped. Failing that, non-infeed base units are replaced by their Mlfbs counterparts.
        /// For example, [non-infeed X, other Y] becomes [counterpart of X].
        /// </summary>
        public IEnumerable<string> MapAccessoryMlfbsAfterInterfaceModule(IEnumerable<string> accessoryMlfbs)
        {
            var accessoryMlfbList = accessoryMlfbs.ToList();

            var accessories = accessoryMlfbList.Where(IsMemberOfArticleGroup(BaseUnitAccessoryGroup)).ToList();

            if (!accessories.Any())
            {
                return accessoryMlfbList;
            }

            var accessoriesWithEinspeisung = accessories.Where(HasPropertyWithValue("Einspeisung", "Mit")).ToList();

            if (accessoriesWithEinspeisung.Any())
            {
                return accessoriesWithEinspeisung;
            }

            var accessoriesWithoutEinspeisung = accessories
                .Where(HasPropertyWithValue("Einspeisung", "Ohne"))
                .Select(Mlfbs.GetMappedBaseUnitMlfbByInfeed)
                .ToList();

            if (accessoriesWithoutEinspeisung.Any())
            {
                return accessoriesWithoutEinspeisung;
            }

            return accessoryMlfbList;
        }

        /// <summary>
        /// Infeed base units are replaced by their counterparts, unlike the interface-module
        /// mapping, which keeps them as they are.
        /// </summary>
        private IEnumerable<string> MapAccessoryMlfbsAfterMotorStarterModuleWithInfeed(IEnumerable<string> accessoryMlfbs)
        {
            var accessoryMlfbList = accessoryMlfbs.ToList();

            var accessories = accessoryMlfbList.Where(IsMemberOfArticleGroup(BaseUnitAccessoryGroup)).ToList();

            if (!accessories.Any())
            {
                return accessoryMlfbList;
            }

            var accessoriesWithInfeed = accessories
                .ToList()
                .Where(HasPropertyWithValue("Einspeisung", "Mit"))
                .Select(Mlfbs.GetMappedBaseUnitMlfbByInfeed)
                .ToList();

            if (accessoriesWithInfeed.Any())
            {
                return accessoriesWithInfeed;
            }

            // Scans the full list, not only BaseUnit members, and keeps the dictionary value of
            // each entry that is a key in the fail-safe motor-starter mapping.
            var accessoriesWithoutInfeedFailsafe = accessoryMlfbList
                .Where(Mlfbs.MlfbMappingFailsafeMotorstarterBaseUnits.ContainsKey)
                .Select(m => Mlfbs.MlfbMappingFailsafeMotorstarterBaseUnits[m])
                .ToList();

            if (accessoriesWithoutInfeedFailsafe.Any())
            {
                return accessoriesWithoutInfeedFailsafe;
            }

            return accessoryMlfbList;
        }

        /// <summary>
        /// An article without a SumCurrent500V value never needs the fan.
        /// </summary>
        private bool NeedMotorstarterFan(string mlfb)
        {
            var sumCurrent500V = _productService.GetArticlePropertyValue(mlfb, "SumCurrent500V");

            if (sumCurrent500V.IsNull)
            {
                return false;
            }

            return sumCurrent500V.AsDouble() >= MaxSumCurrent500VWithoutFan;
        }

        /// <summary>
        /// Null device or graph gives false. A device with no base units at all gives true, and any
        /// base unit whose Einspeisung is not exactly Ohne makes it false.
        /// </summary>
        private bool PosistionAfterSpecialModulesNextToCpuIm(Device device, ISolutionGraph solutionGraph)
        {
            if (null == device)
            {
                return false;
            }

            if (null == solutionGraph)
            {
                return false;
            }

            return !solutionGraph.GetArticles(device).Where(article => this._productService.IsMemberOfArticleGroup(article.Mlfb, BaseUnitAccessoryGroup)
                                            && this._productService.GetArticlePropertyValue(article.Mlfb, "Einspeisung").AsString() != "Ohne").Any();
        }

        /// <summary>
        /// True if any article of the predecessor slot is in the AsiModule group.
        /// </summary>
        private bool PositionAfterAsiModule(Slot slot, ISolutionGraph solutionGraph)
        {
            var articles = GetArticlesOfPredecessorSlot(slot, solutionGraph).ToList();

            if (!articles.Any())
            {
                return false;
            }

            return articles.Any(article => IsAsiModule(article.Mlfb));
        }

        /// <summary>
        /// Looks only at Accessory articles. This test and PositionAfterBaseUnitOhneEinspeisung can
        /// both be true when the predecessor holds base units of both kinds.
        /// </summary>
        private bool PositionAfterBaseUnitMitEinspeisung(Slot slot, ISolutionGraph solutionGraph)
        {
            var accessories = GetArticlesOfPredecessorSlot(slot, solutionGraph).OfType<Accessory>().ToList();

            if (!accessories.Any())
            {
                return false;
            }

            var accessoryWithEinspeisung = accessories.FirstOrDefault(article => _productService.IsMemberOfArticleGroup(article.Mlfb, BaseUnitAccessoryGroup)
                                            && this._productService.GetArticlePropertyValue(article.Mlfb, "Einspeisung").AsString() == "Mit");

            return null != accessoryWithEinspeisung;
        }

        private bool PositionAfterBaseUnitOhneEinspeisung(Slot slot, ISolutionGraph solutionGraph)
        {
            var accessories = GetArticlesOfPredecessorSlot(slot, solutionGraph).OfType<Accessory>().ToList();

            if (!accessories.Any())
            {
                return false;
            }

            var accessoryWithEinspeisung = accessories.FirstOrDefault(article => _productService.IsMemberOfArticleGroup(article.Mlfb, BaseUnitAccessoryGroup)
                                            && this._productService.GetArticlePropertyValue(article.Mlfb, "Einspeisung").AsString() == "Ohne");

            return null != accessoryWithEinspeisung;
        }

        /// <summary>
        /// True if any article of the predecessor slot is in the Interfacemodule group.
        /// </summary>
        private bool PositionAfterInterfaceModule(Slot slot, ISolutionGraph solutionGraph)
        {
            var articles = GetArticlesOfPredecessorSlot(slot, solutionGraph).ToList();

            if (!articles.Any())
            {
                return false;
            }

            var article = articles.FirstOrDefault(a => _productService.IsMemberOfArticleGroup(a.Mlfb, "Interfacemodule"));

            return null != article;
        }

        /// <summary>
        /// Uses the first Module of the predecessor slot and returns false when there is none.
        /// </summary>
        private bool PositionAfterModuleTypeChanged(string catalogMlfb, Slot slot, ISolutionGraph solutionGraph)
        {
            var preModule = GetArticlesOfPredecessorSlot(slot, solutionGraph).OfType<Module>().FirstOrDefault();

            if (null == preModule)
            {
                return false;
            }

            var preArticleGroup = _productService.GetArticleGroupNames(preModule.Mlfb).ToList();
            var currentArticleGroup = _productService.GetArticleGroupNames(catalogMlfb).ToList();

            // Counts the predecessor's groups that the current module also has. For example,
            // current {A,B} against predecessor {A,C} gives 1 versus 2, so true; against {A,B,C}
            // it gives 2 versus 2, so false. Extra groups on the predecessor are not a change.
            var doesNotMatch = preArticleGroup.Where(currentArticleGroup.Contains).ToList().Count != currentArticleGroup.Count;

            return doesNotMatch;
        }


        private bool PositionAfterMotorstarterModule(Slot slot, ISolutionGraph solutionGraph)
        {
            var articles = GetArticlesOfPredecessorSlot(slot, solutionGraph).ToList();

            if (!articles.Any())
            {
                return false;
            }

            return articles.Any(article => IsMotorstarterModule(article.Mlfb));
        }

        private void SelectBaseUnitFromPredecessorSlot(Slot slot, ISolutionGraph solutionGraph, IProductDefinitionGraph accessoryTypeGraph, IEnumerable<Group> accessoryGroups)
        {
            // Acts only on an empty slot, so a base unit already placed there is not overridden.
            if (SlotHelper.GetArticles(solutionGraph, slot).Any())
            {
                return;
            }

            var accessories = GetArticlesOfPredecessorSlot(slot, solutionGraph).OfType<Accessory>().ToList();

            if (!accessories.Any())
            {
                return;
            }

            // The first BaseUnit accessory of the predecessor slot is the reference for the match
            // below.
            var accessory = accessories.FirstOrDefault(article => this._productService.IsMemberOfArticleGroup(article.Mlfb, BaseUnitAccessoryGroup));

            if (null == accessory)
            {
                return;
            }

            var group = accessoryGroups.FirstOrDefault(item => item.Name == BaseUnitAccessoryGroup);
            if (null == group)
            {
                return;
            }

            var option = accessoryTypeGraph.GetOptionsFromGroup(group).FirstOrDefault(item => item.Name == "BaseUnitNonInfeedArticles") as ArticleOption;
            if (null == option)
            {
                return;
            }

            var options = accessoryTypeGraph.GetOptionValues(option).ToList();

            foreach (var value in options)
            {
                // Values that are not ArticleOptionValue, or that have no article, are skipped.
                if (!(value is ArticleOptionValue articleOptionValue))
                {
                    continue;
                }

                var articleFromOptionValue = accessoryTypeGraph.GetArticle(articleOptionValue);

                if (null == articleFromOptionValue)
                {
                    continue;
                }

                // A value matches when its article is the predecessor's base unit, or when Mlfbs
                // maps that article to the predecessor's base unit.
                if (accessory.Mlfb != articleFromOptionValue.Mlfb && accessory.Mlfb != Mlfbs.GetMappedBaseUnitMlfbByInfeed(articleFromOptionValue.Mlfb))
                {
                    continue;
                }

                // Only the first matching value is set, and the loop stops there.
                ProcessorValueHelper.SetOptionValue(accessoryTypeGraph, option, null, value);

                break;
            }
        }

        /// <summary>
        /// Makes both modes visible again, resetting a hide that SetOnlyBaseUnitWithInfeed may have
        /// left on the same graph, then selects infeed.
        /// </summary>
        private void SelectBaseUnitWithInfeed(IProductDefinitionGraph accessoryTypeGraph, IEnumerable<Group> accessoryGroups)
        {
            var group = accessoryGroups.FirstOrDefault(item => item.Name == BaseUnitAccessoryGroup);
            if (null == group) return;

            var optionList = accessoryTypeGraph.GetOptionsFromGroup(group).FirstOrDefault(item => item.Name == BaseUnitModus) as OptionList;
            if (null == optionList) return;

            var difgModusWithoutFdValue = accessoryTypeGraph.GetOptionListValuesFromOption(optionList).FirstOrDefault(item => item.Name == BaseUnitNonInfeed);
            if (null == difgModusWithoutFdValue) return;

            var difgModusWithFdValue = accessoryTypeGraph.GetOptionListValuesFromOption(optionList).FirstOrDefault(item => item.Name == BaseUnitInfeed);
            if (null == difgModusWithFdValue) return;

            difgModusWithoutFdValue.DefaultVisible = true;
            difgModusWithFdValue.DefaultVisible = true;

            AccessoryTypeHelper.SelectListValue(accessoryTypeGraph, optionList, difgModusWithFdValue);
        }

        /// <summary>
        /// Same as SelectBaseUnitWithInfeed except that the non-infeed value is selected.
        /// </summary>
        private void SelectBaseUnitWithoutInfeed(IProductDefinitionGraph accessoryTypeGraph, IEnumerable<Group> accessoryGroups)
        {
            var group = accessoryGroups.FirstOrDefault(item => item.Name == BaseUnitAccessoryGroup);
            if (null == group) return;

            var optionList = accessoryTypeGraph.GetOptionsFromGroup(group).FirstOrDefault(item => item.Name == BaseUnitModus) as OptionList;
            if (null == optionList) return;

            var difgModusWithoutFdValue = accessoryTypeGraph.GetOptionListValuesFromOption(optionList).FirstOrDefault(item => item.Name == BaseUnitNonInfeed);
            if (null == difgModusWithoutFdValue) return;

            var difgModusWithFdValue = accessoryTypeGraph.GetOptionListValuesFromOption(optionList).FirstOrDefault(item => item.Name == BaseUnitInfeed);
            if (null == difgModusWithFdValue) return;

            difgModusWithoutFdValue.DefaultVisible = true;
            difgModusWithFdValue.DefaultVisible = true;

            AccessoryTypeHelper.SelectListValue(accessoryTypeGraph, optionList, difgModusWithoutFdValue);
        }

        /// <summary>
        /// Two independent checks: an article whose fan is already included hides the fan option,
        /// and a high summed current selects the with-fan value. Both can apply to the same
        /// article.
        /// </summary>
        private void SetMotorstarterFanOption(IProductDefinitionGraph accessoryTypeGraph, string catalogMlfb, List<Group> accessoryGroupsList)
        {
            if (Et200SpHelper.IsFanAlreadyIncludedForArticle(this._productService, catalogMlfb))
            {
                HideMotorStarterFanOption(accessoryTypeGraph, accessoryGroupsList);
            }

            if (NeedMotorstarterFan(catalogMlfb))
            {
                SetMotorStarterOptionWithFan(accessoryTypeGraph, accessoryGroupsList);
            }
        }

        /// <summary>
        /// Both fan values are made visible before with-fan is selected; if any of the lookups
        /// fails, nothing changes.
        /// </summary>
        private static void SetMotorStarterOptionWithFan(IProductDefinitionGraph accessoryTypeGraph, IEnumerable<Group> accessoryGroups)
        {
            var group = accessoryGroups.FirstOrDefault(item => item.Name == BaseUnitAccessoryGroup);
            if (null == group) return;

            var optionList = accessoryTypeGraph.GetOptionsFromGroup(group).FirstOrDefault(item => item.Name == FanModus) as OptionList;
            if (null == optionList) return;

            var lstValueWithoutFan = accessoryTypeGraph.GetOptionListValuesFromOption(optionList).FirstOrDefault(item => item.Name == WithoutFan);
            if (null == lstValueWithoutFan) return;

            var lstValueWithFan = accessoryTypeGraph.GetOptionListValuesFromOption(optionList).FirstOrDefault(item => item.Name == WithFan);
            if (null == lstValueWithFan) return;

            lstValueWithoutFan.DefaultVisible = true;
            lstValueWithFan.DefaultVisible = true;

            AccessoryTypeHelper.SelectListValue(accessoryTypeGraph, optionList, lstValueWithFan);
        }

        /// <summary>
        /// The value is looked up by id, not by name. Its active, visible and user-selected flags
        /// are cleared before it is passed to the helper with 0, as SetOnlyBaseUnitB1 does for B0.
        /// </summary>
        private static void RemoveBaseUnitMs2(IProductDefinitionGraph accessoryTypeGraph, IEnumerable<Group> accessoryGroups)
        {
            var group = accessoryGroups.FirstOrDefault(item => item.Name == BaseUnitAccessoryGroup);
            if (null == group) return;

            var optionList = accessoryTypeGraph.GetOptionsFromGroup(group).FirstOrDefault(item => item.Name == MotorStarterBaseUnitInfeedArticles) as ArticleOption;
            if (null == optionList) return;

            var values = accessoryTypeGraph.GetOptionValues(optionList).ToList();

            var ms2Value = values.FirstOrDefault(art => art.Id == BuMs2ArticleOptionId);
            if (null != ms2Value)
            {
                ms2Value.DefaultActive = false;
                ms2Value.DefaultVisible = false;
                ms2Value.UserSelected = false;

                AccessoryTypeHelper.SelectArticleOptionValue(accessoryTypeGraph, optionList, ms2Value, 0);
            }
        }

        /// <summary>
        /// B0 is cleared first and passed with 0, then B1 is set and passed with 1. Each step runs
        /// only if its value exists.
        /// </summary>
        private static void SetOnlyBaseUnitB1(IProductDefinitionGraph accessoryTypeGraph, IEnumerable<Group> accessoryGroups)
        {
            var group = accessoryGroups.FirstOrDefault(item => item.Name == BaseUnitAccessoryGroup);
            if (null == group) return;

            var optionList = accessoryTypeGraph.GetOptionsFromGroup(group).FirstOrDefault(item => item.Name == BaseUnitArticles) as ArticleOption;
            if (null == optionList) return;

            var values = accessoryTypeGraph.GetOptionValues(optionList).ToList();
            var b0ArticleValue = values.FirstOrDefault(art => art.Name == BaseUnitB0OptionValueName);
            if (null != b0ArticleValue)
            {
                b0ArticleValue.DefaultActive = false;
                b0ArticleValue.DefaultVisible = false;
                b0ArticleValue.UserSelected = false;

                AccessoryTypeHelper.SelectArticleOptionValue(accessoryTypeGraph, optionList, b0ArticleValue, 0);
            }

            var b1ArticleValue = values.FirstOrDefault(art => art.Name == BaseUnitB1OptionValueName);
            if (null != b1ArticleValue)
            {
                b1ArticleValue.DefaultActive = true;
                b1ArticleValue.DefaultVisible = true;
                b1ArticleValue.UserSelected = true;

                AccessoryTypeHelper.SelectArticleOptionValue(accessoryTypeGraph, optionList, b1ArticleValue, 1);
            }
        }

        /// <summary>
        /// The mode is set even when articleOptionName is not found. Each option value must have a
        /// ProductArticle edge target, or First throws. There is no break, so every value whose
        /// article matches baseUnitMlfb is activated and selected.
        /// </summary>
        private static void SelectBaseUnit(IProductDefinitionGraph accessoryTypeGraph, IEnumerable<Group> accessoryGroups, bool infeed, string articleOptionName, string baseUnitMlfb)
        {
            var group = accessoryGroups.FirstOrDefault(item => item.Name == BaseUnitAccessoryGroup);
            if (null == group) return;

            var optionList = accessoryTypeGraph.GetOptionsFromGroup(group).FirstOrDefault(item => item.Name == BaseUnitModus) as OptionList;
            if (null == optionList) return;

            var nichtInEinspeisung = accessoryTypeGraph.GetOptionListValuesFromOption(optionList).FirstOrDefault(item => item.Name == BaseUnitNonInfeed);
            if (null == nichtInEinspeisung) return;

            var inEinspeisung = accessoryTypeGraph.GetOptionListValuesFromOption(optionList).FirstOrDefault(item => item.Name == BaseUnitInfeed);
            if (null == inEinspeisung) return;

            AccessoryTypeHelper.SelectListValue(accessoryTypeGraph, optionList, infeed ? inEinspeisung : nichtInEinspeisung);

            var option = accessoryTypeGraph.GetOptionsFromGroup(group).FirstOrDefault(item => item.Name == articleOptionName) as ArticleOption;
            if (null == option)
            {
                return;
            }

            var options = accessoryTypeGraph.GetOptionValues(option).ToList();

            foreach (var value in options)
            {
                if (value.Edges.Select(e => e.Target).OfType<ProductArticle>().First().Mlfb != baseUnitMlfb)
                {
                    continue;
                }

                value.DefaultActive = true;
                value.DefaultVisible = true;
                value.UserSelected = true;

                AccessoryTypeHelper.SelectArticleOptionValue(accessoryTypeGraph, option, value, 1);
            }
        }

        /// <summary>
        /// Unlike SelectBaseUnitWithInfeed, this hides the non-infeed value, so only infeed stays
        /// visible while it is selected.
        /// </summary>
        private void SetOnlyBaseUnitWithInfeed(IProductDefinitionGraph accessoryTypeGraph, IEnumerable<Group> accessoryGroups)
        {
            var group = accessoryGroups.FirstOrDefault(item => item.Name == BaseUnitAccessoryGroup);
            if (null == group) return;

            var optionList = accessoryTypeGraph.GetOptionsFromGroup(group).FirstOrDefault(item => item.Name == BaseUnitModus) as OptionList;
            if (null == optionList) return;

            var difgModusWithoutFdValue = accessoryTypeGraph.GetOptionListValuesFromOption(optionList).FirstOrDefault(item => item.Name == BaseUnitNonInfeed);
            if (null == difgModusWithoutFdValue) return;

            var difgModusWithFdValue = accessoryTypeGraph.GetOptionListValuesFromOption(optionList).FirstOrDefault(item => item.Name == BaseUnitInfeed);
            if (null == difgModusWithFdValue) return;

            difgModusWithoutFdValue.DefaultVisible = false;
            difgModusWithFdValue.DefaultVisible = true;

            AccessoryTypeHelper.SelectListValue(accessoryTypeGraph, optionList, difgModusWithFdValue);
        }
    }
}
