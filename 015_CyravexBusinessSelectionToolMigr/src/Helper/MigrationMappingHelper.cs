/*
 * Turns one migration choice, given as a single Ids value that names both the source and the
 * target family, into the pair of family strings the product service needs to find a target
 * article for a source article number. It also applies the alternatives a user picked in the
 * migration alternatives group to an existing mapping dictionary. The two family switches must
 * stay in step: every Ids value that one handles needs a case in the other, or the lookup throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Business.SelectionTool.Migration.Helper
{
  public static class MigrationMappingHelper
  {
    /// <summary>
    /// Gets the migration target mlfb for a source mlfb.
    /// Raises an internal error if no mlfb was found.
    /// </summary>
    public static MigrationTargetInfo GetMigrationTargetMlfbOrError(IProductService productService, Ids sourceTargetDeviceFamily, string sourceMlfb)
    {
      // Both family names are resolved before the service is called, so an unsupported Ids value
      // throws a MigrationException before any query is made. For example,
      // ET200M_MigrationTarget_ET200MP queries with "ET200_M" and "ET200_MP".
      return productService.GetDeviceMigrationMappingForMlfb(GetSourceDeviceFamilyFromID(sourceTargetDeviceFamily), GetTargetDeviceFamilyFromID(sourceTargetDeviceFamily), sourceMlfb);
    }

    /// <summary>
    /// Uses a fixed family pair instead of an Ids value, so no switch is involved and no
    /// MigrationException for an unsupported family can arise here.
    /// </summary>
    public static MigrationTargetInfo GetProfibusImMigrationTargetMlfbOrError(IProductService productService, string sourceMlfb)
    {
      return productService.GetDeviceMigrationMappingForMlfb("Profibus", "Profinet", sourceMlfb);
    }

    public static string GetSourceDeviceFamilyFromID(Ids sourceTargetDeviceFamily)
    {
      switch (sourceTargetDeviceFamily)
      {
        case Ids.S7300_MigrationTarget_S71500: return "S7_300";
        case Ids.S7400_MigrationTarget_S71500: return "S7_400";
        case Ids.ET200S_MigrationTarget_ET200SP:
        case Ids.ET200S_MigrationTarget_ET200MP: return "ET200_S";
        case Ids.ET200M_MigrationTarget_ET200SP:
        case Ids.ET200M_MigrationTarget_ET200MP: return "ET200_M";
        case Ids.ET200Eco_MigrationTarget_ET200EcoPn:
        case Ids.ET200Eco_MigrationTarget_ET200Al: return "ET200_ECO";
        default: throw new MigrationException("Unsupported target family for " + sourceTargetDeviceFamily);
      }
    }

    public static string GetTargetDeviceFamilyFromID(Ids sourceTargetDeviceFamily)
    {
      switch (sourceTargetDeviceFamily)
      {
        case Ids.S7300_MigrationTarget_S71500:
        case Ids.S7400_MigrationTarget_S71500: return "S7_1500";
        case Ids.ET200S_MigrationTarget_ET200SP:
        case Ids.ET200M_MigrationTarget_ET200SP: return "ET200_SP";
        case Ids.ET200S_MigrationTarget_ET200MP:
        case Ids.ET200M_MigrationTarget_ET200MP: return "ET200_MP";
        case Ids.ET200Eco_MigrationTarget_ET200EcoPn: return "ET200_ECOPN";
        case Ids.ET200Eco_MigrationTarget_ET200Al: return "ET200_AL";
        default: throw new MigrationException("Unsupported target family for " + sourceTargetDeviceFamily);
      }
    }

    public static void HandleMigrationAlternatives(Dictionary<string, MigrationTargetInfo> migrationMappings, OptionGroup alternativesGroup)
    {
      if (alternativesGroup.Id != Ids.MigrationAlternatives_Group)
      {
        throw new ArgumentException("Must be called with MigrationAlternatives_Group");
      }

      foreach (var identifiable in alternativesGroup.Identifiables.OfType<SingleSelectionListOption>())
      {
        var selectedOption = identifiable.Values.FirstOrDefault(ov => ov.IsSelected);  // get selected option of single selection list option
        if (selectedOption == null)
        {
          throw new MigrationException("No migration alternative specified!");
        }

        // selectedIndex is one-based. With an option Id of 100 and its values numbered 101, 102
        // and 103, picking 102 gives 2, so Skip(1) takes the second entry of
        // MigrationAlternatives. This holds only while the value Ids follow the option Id without
        // gaps and in the same order as the alternatives.
        var selectedIndex = selectedOption.Id - identifiable.Id;  // as defined, the values need to be continuous.
        var targetArticleMlfb = identifiable.InvolvedObjects.OfType<Article>().First(); // get first involved article - the one for the alternative mapping
        // An option whose article has no mapping is skipped without notice, whereas an option with
        // no selected value throws.
        if (migrationMappings.ContainsKey(targetArticleMlfb.Mlfb))
        {
          var migrationInfo = migrationMappings[targetArticleMlfb.Mlfb];
          migrationInfo.SelectAlternative(migrationInfo.MigrationAlternatives.Skip(selectedIndex - 1).First().Key); // update mapping for targetMlfb based on selected index
        }
      }
    }
  }
}
