/*
 * Adjusts the terminal-module options of an accessory-type graph for a catalog article, based on
 * the article's groups and on what sits in the predecessor slot of the solution graph. For
 * interface modules, the device's "RedundantInterfacemodule" property chooses between a redundant
 * default and the standard defaults, and MapAccesoryMlfbs swaps specific accessory article numbers
 * to match. For electronic modules, the standard defaults are set only when no predecessor article
 * belongs to "Terminalmodule". HasAccessoriesType reports on the same predecessor-slot checks, and
 * the injected product service answers every article-group question.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using gm = Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.Filters.Accessories.AccessoryType
{
  /// <summary>
  /// Korrektur auf Selektionsablauf ET200, der nicht über ein Regelwerk steuerbar ist. Wenn "Standard" im Komponenten-Baukasten nicht dargestellt werden soll, ist "Abschraubbare Anschlüsse" als Default zu setzen
  /// </summary>
  public class TerminalModuleEt200Isp : IAccessoryTypeFilter
  {
    #region Fields

    /// <summary>
    /// Resolves article-group names and group membership for article numbers; every group check in
    /// the class goes through it.
    /// </summary>
    private readonly IProductService _productService;

    #endregion

    #region Constructors

    public TerminalModuleEt200Isp(IProductService productService)
    {
      _productService = productService;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Matched with == against group, option and option-list value names, so matching is exact and
    /// case-sensitive; if an entry is renamed in the product definition, the Set methods skip it
    /// without error.
    /// </summary>
    public const string TerminalModuleGroupName = "TerminalModule";
    public const string TerminalModuleModus = "TerminalModuleModus";
    public const string TerminalModuleScrewedContacts = "TerminalModuleScrewedContacts";
    public const string TerminalModuleSpringClips = "TerminalModuleSpringClips";
    public const string TerminalModuleRedundant = "TerminalModuleRedundant";
    public const string TerminalModuleStandard = "TerminalModuleStandard";

    #endregion

    #region Methods

    /// <summary>
    /// Applies the standard defaults unless some article in the predecessor slot belongs to
    /// "Terminalmodule"; with an empty article list, Any is false, so the standard defaults are
    /// set.
    /// </summary>
    private void FilterByDigitalElectronicModule(IProductDefinitionGraph accessoryTypeGraph, IEnumerable<Group> accessoryGroups, Slot slot,
                                                 ISolutionGraph solutionGraph)
    {
      var predecessorSlot = solutionGraph.GetPredecessorSlot(slot, true);
      if (predecessorSlot == null)
      {
        // A missing predecessor is an error here, whereas HasAccessoriesType returns true for the
        // same case.
        throw new AccessoryGroupFilterException("The predecessor slot is null");
      }

      var articles = solutionGraph.GetArticles(predecessorSlot).ToArray(); // Artikel vom Powerbus erzeugt? -> DE
      var fromTerminalModuleGroup = articles.Any(article => _productService.IsMemberOfArticleGroup(article.Mlfb, "Terminalmodule"));
      if (!fromTerminalModuleGroup)
      {
        SetTerminalModuleStandard(accessoryTypeGraph, accessoryGroups);
      }
    }

    /// <summary>
    /// Leaves the graph unchanged when the predecessor module is itself in "Interfacemodule";
    /// otherwise the device's redundancy property picks the redundant or the standard defaults.
    /// </summary>
    private void FilterByInterfaceModule(IProductDefinitionGraph accessoryTypeGraph, IEnumerable<Group> accessoryGroups, Device device, Slot slot,
                                         ISolutionGraph solutionGraph)
    {
      var foundInterfaceModule = GetModuleInPredecessorSlot(solutionGraph, slot);

      if (IsMemberOfArticleGroup(foundInterfaceModule, "Interfacemodule")) // Interfacemodule Regel RW-ET200S-IFM-0001  - ###Original###: Die oberen beiden Interfacemodule gehören zur ET200SP Familie und sind dafür nicht gültig.
      {
        return;
      }

      if (IsNotRedundantIm(device))
      {
        SetTerminalModuleStandard(accessoryTypeGraph, accessoryGroups);
      }
      else
      {
        SetTerminalModuleRedundant(accessoryTypeGraph, accessoryGroups);
      }
    }

    private bool IsMemberOfArticleGroup(IArticle module, string articleGroup)
    {
      return _productService.IsMemberOfArticleGroup(module.Mlfb, articleGroup);
    }

    /// <summary>
    /// Makes the redundant value the visible, selected default and hides standard, screwed contacts
    /// and spring clips; each step is skipped on its own when its value is absent.
    /// </summary>
    private static void SetTerminalModuleRedundant(IProductDefinitionGraph accessoryTypeGraph, IEnumerable<Group> accessoryGroups)
    {
      var tmGroup = accessoryGroups.FirstOrDefault(item => item.Name == TerminalModuleGroupName);
      if (tmGroup == null)
      {
        return;
      }

      // The as cast yields null both when no option has this name and when it is not an
      // OptionList, so either case returns without changes.
      var tmModus = accessoryTypeGraph.GetOptionsFromGroup(tmGroup).FirstOrDefault(item => item.Name == TerminalModuleModus) as OptionList;

      if (tmModus == null)
      {
        return;
      }

      // The value list is fetched again for each lookup, and any of the four values may be missing
      // independently of the others.
      var redundant = accessoryTypeGraph.GetOptionListValuesFromOption(tmModus).FirstOrDefault(item => item.Name == TerminalModuleRedundant);
      if (redundant != null)
      {
        redundant.DefaultVisible = true;
        AccessoryTypeHelper.SelectListValue(accessoryTypeGraph, tmModus, redundant);
      }
      var standard = accessoryTypeGraph.GetOptionListValuesFromOption(tmModus).FirstOrDefault(item => item.Name == TerminalModuleStandard);
      if (standard != null)
      {
        standard.DefaultVisible = false;
      }

      var screwedContacts = accessoryTypeGraph.GetOptionListValuesFromOption(tmModus).FirstOrDefault(item => item.Name == TerminalModuleScrewedContacts);
      if (screwedContacts != null)
      {
        screwedContacts.DefaultVisible = false;
      }

      var springClips = accessoryTypeGraph.GetOptionListValuesFromOption(tmModus).FirstOrDefault(item => item.Name == TerminalModuleSpringClips);
      if (springClips != null)
      {
        springClips.DefaultVisible = false;
      }
    }

    /// <summary>
    /// Mirror of SetTerminalModuleRedundant: standard, screwed contacts and spring clips become
    /// visible and redundant is hidden, with the same early returns when the group or option is
    /// missing.
    /// </summary>
    private static void SetTerminalModuleStandard(IProductDefinitionGraph accessoryTypeGraph, IEnumerable<Group> accessoryGroups)
    {
      var tmGroup = accessoryGroups.FirstOrDefault(item => item.Name == TerminalModuleGroupName);
      if (tmGroup == null)
      {
        return;
      }

      var tmModus = accessoryTypeGraph.GetOptionsFromGroup(tmGroup).FirstOrDefault(item => item.Name == TerminalModuleModus) as OptionList;

      if (tmModus == null)
      {
        return;
      }

      var standard = accessoryTypeGraph.GetOptionListValuesFromOption(tmModus).FirstOrDefault(item => item.Name == TerminalModuleStandard);
      if (standard != null)
      {
        standard.DefaultVisible = true;
        AccessoryTypeHelper.SelectListValue(accessoryTypeGraph, tmModus, standard);
      }

      var screwedContacts = accessoryTypeGraph.GetOptionListValuesFromOption(tmModus).FirstOrDefault(item => item.Name == TerminalModuleScrewedContacts);
      if (screwedContacts != null)
      {
        screwedContacts.DefaultVisible = true;
      }

      var springClips = accessoryTypeGraph.GetOptionListValuesFromOption(tmModus).FirstOrDefault(item => item.Name == TerminalModuleSpringClips);
      if (springClips != null)
      {
        springClips.DefaultVisible = true;
      }
      // Screwed contacts, then spring clips, are selected only when standard is missing, so the
      // final selection prefers standard, then screwed contacts, then spring clips. The last
      // SelectListValue call decides which one ends up selected.
      if (standard == null && screwedContacts != null)
      {
        AccessoryTypeHelper.SelectListValue(accessoryTypeGraph, tmModus, screwedContacts);
      }
      else if (standard == null && springClips != null)
      {
        AccessoryTypeHelper.SelectListValue(accessoryTypeGraph, tmModus, springClips);
      }

      var redundant = accessoryTypeGraph.GetOptionListValuesFromOption(tmModus).FirstOrDefault(item => item.Name == TerminalModuleRedundant);
      if (redundant != null)
      {
        redundant.DefaultVisible = false;
      }
    }

    #endregion

    #region IAccessoryTypeFilter Member

    /// <summary>
    /// Returns true when the slot, the solution graph or the predecessor slot is missing. Otherwise
    /// each group of the catalog article adds a condition. For "Interfacemodule", the result is
    /// true if the predecessor module is not in that group. For "ElectronicModule", it is true if
    /// no predecessor article is in "Terminalmodule". The results are ORed, so an article in
    /// neither group returns false.
    /// </summary>
    public bool HasAccessoriesType(string catalogMlfb, Slot slot, ISolutionGraph solutionGraph)
    {
      if (slot == null || solutionGraph == null)
      {
        return true;
      }

      bool noNeed = false;

      Slot predecessorSlot = solutionGraph.GetPredecessorSlot(slot, true);
      if (predecessorSlot == null)
      {
        return true;
      }

      var articleGroupNames = _productService.GetArticleGroupNames(catalogMlfb).ToList();
      if (articleGroupNames.Contains("Interfacemodule"))
      {
        var module = solutionGraph.GetModule(predecessorSlot);
        var fromInterfaceModuleGroup = IsMemberOfArticleGroup(module, "Interfacemodule");

        // |= lets either check set the flag and keeps a later check from clearing it.
        noNeed |= !fromInterfaceModuleGroup;
      }
      if (articleGroupNames.Contains("ElectronicModule"))
      {
        var articles = solutionGraph.GetArticles(predecessorSlot).ToArray();
        var fromTerminalModuleGroup = articles.Any(article => IsMemberOfArticleGroup(article, "Terminalmodule"));
        noNeed |= !fromTerminalModuleGroup;
      }
      return noNeed;
    }

    public void FilterItems(IProductDefinitionGraph accessoryTypeGraph,
                            string catalogMlfb,
                            IEnumerable<Group> accessoryGroups,
                            Device device,
                            Slot slot,
                            ISolutionGraph solutionGraph)
    {
      // Materializes the groups once; a List passed in is reused without copying.
      var accessoryGroupsList = accessoryGroups as List<Group> ?? accessoryGroups.ToList();

      var articleGroupNames = _productService.GetArticleGroupNames(catalogMlfb).ToList();
      // else-if means an article in both groups is handled only as an interface module.
      if (articleGroupNames.Contains("Interfacemodule"))
      {
        FilterByInterfaceModule(accessoryTypeGraph, accessoryGroupsList, device, slot, solutionGraph);
      }
      else if (articleGroupNames.Contains("ElectronicModule"))
      {
        FilterByDigitalElectronicModule(accessoryTypeGraph, accessoryGroupsList, slot, solutionGraph);
      }
    }

    /// <summary>
    /// Non-interface-module articles get the same sequence back unchanged. For interface modules,
    /// the device's redundancy property picks which substitution to apply lazily.
    /// </summary>
    public IEnumerable<string> MapAccesoryMlfbs(string catalogMlfb, IEnumerable<string> accessoryMlfbs, Device device, Slot slot, ISolutionGraph solutionGraph)
    {
      var articleGroupNames = _productService.GetArticleGroupNames(catalogMlfb);
      var isInterfaceModule = articleGroupNames.ToList().Contains("Interfacemodule");
      if (!isInterfaceModule)
      {
        return accessoryMlfbs;
      }

      var isRedundantIm = !IsNotRedundantIm(device);
      return isRedundantIm
               ? MapImAccessoryMlfbsToRedundant(accessoryMlfbs)
               : MapImAccessoryMlfbsToScrew(accessoryMlfbs);
    }

    /// <summary>
    /// Lazy iterator that replaces one specific article number with another and keeps order and
    /// count; nothing runs until the caller enumerates. Example: [X, "6ES7193-7AB00-0AA0"] yields
    /// [X, "6ES7193-7AA00-0AA0"].
    /// </summary>
    private static IEnumerable<string> MapImAccessoryMlfbsToScrew(IEnumerable<string> accessoryMlfbs)
    {
      foreach (var mlfb in accessoryMlfbs)
      {
        if (mlfb == "6ES7193-7AB00-0AA0")
        {
          yield return "6ES7193-7AA00-0AA0";
        }
        else
        {
          yield return mlfb;
        }
      }
    }

    /// <summary>
    /// Maps two distinct inputs to the same target, so an input holding both yields that target
    /// twice.
    /// </summary>
    private static IEnumerable<string> MapImAccessoryMlfbsToRedundant(IEnumerable<string> accessoryMlfbs)
    {
      foreach (var mlfb in accessoryMlfbs)
      {
        if (mlfb == "6ES7193-7AA00-0AA0" || mlfb == "6ES7193-7AA10-0AA0")
        {
          yield return "6ES7193-7AB00-0AA0";
        }
        else
        {
          yield return mlfb;
        }
      }
    }

    /// <summary>
    /// Only a missing value, a non-string value (the as cast gives null) or exactly
    /// bool.FalseString ("False") counts as not redundant; "false" in lower case or any other
    /// string counts as redundant.
    /// </summary>
    private static bool IsNotRedundantIm(Device device)
    {
      var imRedundant = device.Properties.GetKeyValue("RedundantInterfacemodule") as string;
      return imRedundant == null || imRedundant == bool.FalseString;
    }

    /// <summary>
    /// Uses the same predecessor lookup as HasAccessoriesType, but throws
    /// AccessoryGroupFilterException instead of returning when no predecessor slot exists.
    /// </summary>
    private static gm.Module GetModuleInPredecessorSlot(ISolutionGraph solutionGraph, Slot slot)
    {
      Slot predecessorSlot = solutionGraph.GetPredecessorSlot(slot, true);
      if (predecessorSlot == null)
      {
        throw new AccessoryGroupFilterException("The predecessor slot is null");
      }
      var foundInterfaceModule = solutionGraph.GetModule(predecessorSlot);
      return foundInterfaceModule;
    }

    #endregion
  }
}
