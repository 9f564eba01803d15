/*
 * Fills the cable, plug and accessory lists of a cable group for a reader that is linked without a
 * communication module. Execute takes the connection type and the reader article number from the
 * subclass and picks the target cable group. It hides all lists of that group and then refills
 * either the preassembled or the unassembled branch. Every own article list is derived from
 * ServiceWrapper.GetNonModuleArticles for that reader and connection type, filtered by article
 * group. Cables are also split by the Preassambled property, with a special case for the
 * DirectOrSwitch connection type. Foreign articles come from fixed entries in CommonConstants.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions {
  internal abstract class NonModuleConnectionCablesBase : UpdateCableGroupBase {
    /// <summary>
    /// Article number of the reader whose non-module articles are offered; null makes Execute do
    /// nothing.
    /// </summary>
    protected abstract string GetReaderMlfb(IGraph model);
    protected NonModuleConnectionCablesBase(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice)
      : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice) { }

    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions) {
      var nonModuleConnectionType = GetNonModuleConnectionType(model);
      // With no connection type chosen yet, the lists are left untouched, including their current
      // visibility.
      if(nonModuleConnectionType == null)
        return;
      var readerMlfb = GetReaderMlfb(model);
      if(readerMlfb == null)
        return;
      var foreignIoLinkMaster = nonModuleConnectionType == "RfidConfigurator.CommunicationPage.NonModuleConnection.ForeignIoLinkMaster";
      UserSelectionConfiguratorComposition connectionCableGroup = CommonStructureHelper.GetConnectionCableGroup(model);
      UserSelectionConfiguratorComposition nonModuleCableGroup = CommonStructureHelper.GetNonModuleCableGroup(model);
      // A foreign IO-Link master puts the cables into the connection cable group; every other
      // non-module connection type uses the non-module cable group.
      var cableGroup = foreignIoLinkMaster ? connectionCableGroup : nonModuleCableGroup;
      var usePreassembledCable = CommonStructureHelper.GetUsePreassembledCableOption(model, cableGroup);
      // Hiding first means the lists of the branch not refilled below stay hidden; with no value
      // in the preassembled option, neither branch is refilled.
      HideAllListsOfCableGroup(model, cableGroup);
      if(usePreassembledCable.HasValue) {
        if(usePreassembledCable.Value)
          ShowPreassembledCables(model, cableGroup, nonModuleConnectionType, readerMlfb);
        else
          ShowUnassembledCables(model, cableGroup, nonModuleConnectionType, readerMlfb);
      }
      // Called on every path that gets past the null checks, also when the preassembled option has
      // no value.
      UpdateNoCablesInformation(model, cableGroup);
    }

    /// <summary>
    /// Lazily yields accessories in three sections. First come IdentAccessory and
    /// CommunicationCableAccessory members. For preassembled only, the articles linked to each
    /// preassembled cable follow, then PreconfiguredIdentAccessory members. The reader's articles
    /// are materialized once so both filters reuse them without a second service call. Distinct
    /// removes duplicates only within the cable-linked section, not across sections.
    /// </summary>
    private IEnumerable<string> GetAccessories(string nonModuleConnectionType, string readerMlfb, bool preassembled) {
      List<string> articles = ServiceWrapper.GetNonModuleArticles(readerMlfb, nonModuleConnectionType).ToList();
      IEnumerable<string> cableAccessories = articles.Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, "IdentAccessory") || ServiceWrapper.IsMemberOfArticleGroup(mlfb, "CommunicationCableAccessory"));
      foreach(string cableAccessory in cableAccessories)
        yield return cableAccessory;
      // Unassembled selections stop after the plain accessories.
      if(!preassembled)
        yield break;
      IEnumerable<string> distinct = GetPreassembledCables(nonModuleConnectionType, readerMlfb).SelectMany(cable => ServiceWrapper.GetArticlesForSingleArticle(cable)).Distinct();
      foreach(string preassembledAccessory in distinct)
        yield return preassembledAccessory;
      IEnumerable<string> preconfiguredIdentAccessories = articles.Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, "PreconfiguredIdentAccessory"));
      foreach(string preconfiguredIdentAccessory in preconfiguredIdentAccessories)
        yield return preconfiguredIdentAccessory;
    }

    /// <summary>
    /// Yields one foreign accessory for Rs232Rs422 or Serial connections and none for any other
    /// type.
    /// </summary>
    private static IEnumerable<ForeignArticleData> GetForeignAccessories(string nonModuleConnectionType) {
      if(nonModuleConnectionType == "RfidConfigurator.CommunicationPage.NonModuleConnection.Rs232Rs422")
        yield return CommonConstants.ForeignArticleDatas.InterfaceConverterRs232Rs422;
      else if(nonModuleConnectionType == "RfidConfigurator.CommunicationPage.NonModuleConnection.Serial")
        yield return CommonConstants.ForeignArticleDatas.TerminalBoxSwitchingCabinet;
    }

    /// <summary>
    /// Yields the Unassembled24VCable entry only when some unassembled cable belongs to
    /// UnassembledCableForReaderSwitch; subclasses can override this.
    /// </summary>
    protected virtual IEnumerable<ForeignArticleData> GetForeignUnassembledCables(string nonModuleConnectionType, string readerMlfb) {
      if(NeedsReaderSideAssembledCableInfoForUnassembledCables(nonModuleConnectionType, readerMlfb))
        yield return CommonConstants.ForeignArticleDatas.Unassembled24VCable;
    }

    /// <summary>
    /// Virtual so a subclass can supply the connection type differently; a null result stops
    /// Execute.
    /// </summary>
    protected virtual string GetNonModuleConnectionType(IGraph model) {
      return CommonStructureHelper.GetSelectedNonModuleConnectionType(model);
    }

    private IEnumerable<string> GetPlugs(string nonModuleConnectionType, string readerMlfb) {
      return ServiceWrapper.GetNonModuleArticles(readerMlfb, nonModuleConnectionType).Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, "Plug"));
    }

    private IEnumerable<string> GetPreassembledCables(string nonModuleConnectionType, string readerMlfb) {
      return ServiceWrapper.GetNonModuleArticles(readerMlfb, nonModuleConnectionType).Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, "Cable")).Where(mlfb => IsAssembled(mlfb, nonModuleConnectionType));
    }

    private IEnumerable<string> GetUnassembledCables(string nonModuleConnectionType, string readerMlfb) {
      return ServiceWrapper.GetNonModuleArticles(readerMlfb, nonModuleConnectionType).Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, "Cable")).Where(s => IsUnassembled(s, nonModuleConnectionType));
    }

    /// <summary>
    /// For DirectOrSwitch, a cable in UnassembledCableForReaderSwitch is never treated as
    /// preassembled, whatever its Preassambled property says; in every other case that property
    /// decides.
    /// </summary>
    private bool IsAssembled(string mlfb, string nonModuleConnectionType) {
      if(nonModuleConnectionType == "RfidConfigurator.CommunicationPage.NonModuleConnection.DirectOrSwitch" && ServiceWrapper.IsMemberOfArticleGroup(mlfb, "UnassembledCableForReaderSwitch"))
        return false;
      return ServiceWrapper.GetBoolPropertyValue(mlfb, "Preassambled");
    }

    /// <summary>
    /// Mirrors the DirectOrSwitch case of IsAssembled, but any ReaderSideAssembledCable member also
    /// counts as unassembled. Example: a cable with Preassambled true that is in
    /// ReaderSideAssembledCable passes both IsAssembled and IsUnassembled, so it is offered in both
    /// branches.
    /// </summary>
    private bool IsUnassembled(string mlfb, string nonModuleConnectionType) {
      if(nonModuleConnectionType == "RfidConfigurator.CommunicationPage.NonModuleConnection.DirectOrSwitch" && ServiceWrapper.IsMemberOfArticleGroup(mlfb, "UnassembledCableForReaderSwitch"))
        return true;
      var cableForReaderSwitch = ServiceWrapper.IsMemberOfArticleGroup(mlfb, "ReaderSideAssembledCable");
      var preassambled = ServiceWrapper.GetBoolPropertyValue(mlfb, "Preassambled");
      return cableForReaderSwitch || !preassambled;
    }

    private bool NeedsReaderSideAssembledCableInfoForUnassembledCables(string nonModuleConnectionType, string readerMlfb) {
      return GetUnassembledCables(nonModuleConnectionType, readerMlfb).Any(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, "UnassembledCableForReaderSwitch"));
    }

    private void ShowPreassembledCables(IGraph model,UserSelectionConfiguratorComposition cableGroup, string nonModuleConnectionType, string readerMlfb) {
      UpdatePreassembledCables(model, cableGroup, nonModuleConnectionType, readerMlfb);
      UpdateAccessories(model, cableGroup, nonModuleConnectionType, readerMlfb, true);
    }

    /// <summary>
    /// The unassembled branch runs plugs, then cables, then accessories without the preassembled
    /// extras.
    /// </summary>
    private void ShowUnassembledCables(IGraph model, UserSelectionConfiguratorComposition cableGroup, string nonModuleConnectionType, string readerMlfb) {
      UpdatePlugs(model, cableGroup, nonModuleConnectionType, readerMlfb);
      UpdateUnassembledCables(model, cableGroup, nonModuleConnectionType, readerMlfb);
      UpdateAccessories(model, cableGroup, nonModuleConnectionType, readerMlfb, false);
    }

    /// <summary>
    /// Refreshes both the ordered list of own accessories and the foreign accessory list of the
    /// group.
    /// </summary>
    private void UpdateAccessories(IGraph model, UserSelectionConfiguratorComposition cableGroup, string nonModuleConnectionType, string readerMlfb, bool preassembled) {
      UserSelectionConfiguratorList list = CommonStructureHelper.GetOrderedCableAccessoryList(model, cableGroup);
      IEnumerable<string> accessories = GetAccessories(nonModuleConnectionType, readerMlfb, preassembled);
      UpdateOrderedArticleList(model, list, accessories);
      UserSelectionConfiguratorList foreignList = CommonStructureHelper.GetForeignCableAccessoryList(model, cableGroup);
      IEnumerable<ForeignArticleData> foreignArticleDatas = GetForeignAccessories(nonModuleConnectionType);
      UpdateForeignArticleList(model, foreignList, foreignArticleDatas);
    }

    private void UpdatePlugs(IGraph model, UserSelectionConfiguratorComposition cableGroup, string nonModuleConnectionType, string readerMlfb) {
      UserSelectionConfiguratorList list = CommonStructureHelper.GetOrderedPlugsList(model, cableGroup);
      IEnumerable<string> plugs = GetPlugs(nonModuleConnectionType, readerMlfb);
      UpdateOrderedArticleList(model, list, plugs);
    }

    /// <summary>
    /// Extension and adapting cables get their own options only when at least one extension cable
    /// exists and other cables remain beside it. Example: cable A plus extension E puts A in the
    /// main list and E in the extension list. Cable A plus adapting D, with no extension, puts both
    /// in the main list and hides the extension and adapting options. Extension cables alone also
    /// stay in the main list.
    /// </summary>
    private void UpdatePreassembledCables(IGraph model, UserSelectionConfiguratorComposition cableGroup, string nonModuleConnectionType, string readerMlfb) {
      UserSelectionConfiguratorOptionalString cablesOption = CommonStructureHelper.GetPreassembledCablesOption(model, cableGroup);
      List<string> preassembledCables = GetPreassembledCables(nonModuleConnectionType, readerMlfb).ToList();
      List<string> extensionCables = preassembledCables.Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, "ExtensionCable")).ToList();
      List<string> adaptingCables = preassembledCables.Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, "AdaptingCable")).ToList();
      // These are the cables left after removing every extension and adapting cable, and they form
      // the main list in the split case.
      List<string> preassembledCablesToDisplay = preassembledCables.Except(extensionCables).Except(adaptingCables).ToList();
      if(extensionCables.Any() && (preassembledCablesToDisplay.Any() || adaptingCables.Any())) {
        UpdateArticleList(cablesOption, preassembledCablesToDisplay);
        UpdateArticleList(CommonStructureHelper.GetExtensionCablesOption(model, cableGroup), extensionCables);
        UpdateArticleList(CommonStructureHelper.GetAdaptingCablesOption(model, cableGroup), adaptingCables);
      } else {
        UpdateArticleList(cablesOption, preassembledCables);
        CommonStructureHelper.GetExtensionCablesOption(model, cableGroup).Visible = false;
        CommonStructureHelper.GetAdaptingCablesOption(model, cableGroup).Visible = false;
      }
    }

    /// <summary>
    /// Refreshes the own unassembled cable option and the foreign list. The foreign entry depends
    /// on the same unassembled cable query, which runs again for it.
    /// </summary>
    private void UpdateUnassembledCables(IGraph model, UserSelectionConfiguratorComposition cableGroup, string nonModuleConnectionType, string readerMlfb) {
      UserSelectionConfiguratorOptionalString cablesOption = CommonStructureHelper.GetUnassembledCablesOption(model, cableGroup);
      IEnumerable<string> cables = GetUnassembledCables(nonModuleConnectionType, readerMlfb);
      UpdateArticleList(cablesOption, cables);
      UserSelectionConfiguratorList foreignList = CommonStructureHelper.GetForeignUnassembledCableList(model, cableGroup);
      IEnumerable<ForeignArticleData> foreignArticleDatas = GetForeignUnassembledCables(nonModuleConnectionType, readerMlfb);
      UpdateForeignArticleList(model, foreignList, foreignArticleDatas);
    }
  }
}
