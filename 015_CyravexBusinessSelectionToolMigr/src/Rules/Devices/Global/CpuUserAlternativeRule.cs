/*
 * Adds CPU alternative options to the migration option groups, once per distinct source CPU on
 * S7-300 or S7-400 devices. When() holds the rule back until the migration target rule for each
 * present device type has passed, and skips it once its own passed fact exists. Then() finds the
 * General_Group in each OptionGroupsFact and takes the first MigrationSourceFact. For each CPU it
 * builds a header group holding a read-only mapped suggestion and a single-selection list: keep
 * that suggestion, or pick another S7-1500 CPU. It then inserts its passed fact so When() returns
 * false afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Migration.Rules.Devices.S7300;
using Cyravex.Business.SelectionTool.Migration.Rules.Devices.S7400;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Collections;
using Cyravex.Rule;
using Cyravex.ServiceLocation;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices.Global
{
	/// <summary>
	///  The options added by this Rule must be evaluated in the next migration phase. Therefore, it may not depend on the options added by any rule referenced by this rule's When Section. 
	/// </summary>
	public class CpuUserAlternativeRule : BaseOptionsPhaseRule
	{
		/// <summary>
		/// Devices are deduplicated by CPU MLFB, so two racks with the same CPU share one group; a
		/// device whose CPU article lookup yields null gets an empty key, so all such devices
		/// collapse into the first one.
		/// </summary>
		private void AddAlternativeCpuGroupForSourceDevices(MigrationSourceFact sourceFact, OptionGroup generalGroup)
		{
			int currentOptionOffset = 0;
			foreach (var sourceDevice in sourceFact.Devices.Where(HasCpu).DistinctBy(
				dev =>
				{
					var cpuArticle = GetCpuArticle(dev);
					return cpuArticle == null ? string.Empty : cpuArticle.Mlfb;
				}))
			{
				var alternativeCpuGroup = AddAlternativeCpuUserOptions(
					sourceDevice,
					generalGroup,
					currentOptionOffset);

				generalGroup.AddIdentifiable(
					alternativeCpuGroup,
					98);
				// Each group's id is spaced by 100: the first group gets 3000, the second 3100,
				// the third 3200.
				currentOptionOffset += 100;
			}
		}

		private HeaderOptionGroup AddAlternativeCpuUserOptions(
			Device sourceDevice,
			OptionGroup generalGroup,
			int currentOptionOffset)
		{
			// The suggestion is computed before the choice list is built because its MLFB is
			// passed on and left out of the S7-1500 alternatives, so it is not offered twice.
			var alternativeCpuGroup = AddCpuGroup(sourceDevice, currentOptionOffset);
			var targetCpuMlfb = AddMigrationSuggestion(alternativeCpuGroup, sourceDevice, generalGroup);
			AddCpuUserChoiceOption(alternativeCpuGroup, targetCpuMlfb);

			return alternativeCpuGroup;
		}

		private HeaderOptionGroup AddCpuGroup(Device sourceDevice, int currentOptionOffset)
		{
			var cpuName = GetSourceDeviceCpuName(sourceDevice);
			var groupDescription = string.Format("{0} {1}", LocalizedText("Migration.OptionsForCpu.Header"), cpuName);

			// The group id is the 3000 base cast to Ids plus the offset; an offset of 200 yields
			// 3200.
			var alternativeCpuGroup = MigrationFactory.CreateHeaderOptionGroup(
				(Ids)(3000) + currentOptionOffset,
				groupDescription);
			// May hold a single null entry when the device has no article in the Cpu group.
			alternativeCpuGroup.InvolvedObjects = new[] { GetCpuArticle(sourceDevice) };

			return alternativeCpuGroup;
		}

		private void AddCpuUserChoiceOption(HeaderOptionGroup alternativeCpuGroup, string cpuMlfb)
		{
			var s7_1500CpuListOption = MigrationFactory.CreateSingleSelectionListOption(
				Ids.MigrationOption_CpuUserAlternativeChoice,
				"Migration.OptionsForCpu.UserChoice");
			s7_1500CpuListOption.ShowTechnicalCompare = true;
			alternativeCpuGroup.AddIdentifiable(s7_1500CpuListOption);

			var keepSelectedCpuOption = MigrationFactory.CreateSelectionOption(
				Ids.MigrationOption_CpuUserAlternative_Keep,
				"Migration.OptionsForCpu.Keep");
			// Keep is preselected, so if the user does nothing the suggested CPU stands.
			keepSelectedCpuOption.IsSelected = true;
			s7_1500CpuListOption.AddValues(keepSelectedCpuOption);

			CreateS7_1500CpuListOption(s7_1500CpuListOption, cpuMlfb);
		}

		private string AddMigrationSuggestion(HeaderOptionGroup alternativeCpuGroup, Device sourceDevice,
			OptionGroup generalOptionGroup)
		{
			var targetCpuMlfb = GetMigrationCpuSuggestion(sourceDevice, generalOptionGroup);

			string targetCpuSuggestionText;
			// An empty MLFB means no mapping produced a CPU target, so the localized "None" text
			// is shown instead of an article text.
			if (string.IsNullOrEmpty(targetCpuMlfb))
			{
				targetCpuSuggestionText = LocalizedText("Migration.OptionsForCpu.None");
			}
			else
			{
				targetCpuSuggestionText = string.Format("{0}  ({1})",
					ProductService.GetArticleText(targetCpuMlfb, CurrentCultureInfo),
					targetCpuMlfb);
			}

			var migrationSuggestion = MigrationFactory.CreateReadOnlyTextOption(
				Ids.MigrationOption_CpuMigrationSuggestion,
				"Migration.OptionsForCpu.Suggestion",
				targetCpuSuggestionText);
			alternativeCpuGroup.AddIdentifiable(migrationSuggestion);

			return targetCpuMlfb;
		}

		private void CreateS7_1500CpuListOption(SingleSelectionListOption listOption, string targetCpuMlfb)
		{
			// Only S7-1500 CPU articles are listed, excluding Siplus variants and the already
			// suggested MLFB, sorted by MLFB string.
			var cpuMlfbsForDeviceS7_1500 = ProductService.GetArticlesForDeviceType(
				"S7_1500", false, EditionsFilterMode.None).Where(mlfb => 
					ProductService.IsMemberOfArticleGroup(mlfb, "Cpu")
					&& !ProductService.IsMemberOfArticleGroup(mlfb, "Siplus")
					&& mlfb != targetCpuMlfb
				)
				.OrderBy(mlfb => mlfb);

			// We cannot do OrderBy Description because then we generate for example CPU 1518(F) and CPU 1512C before CPU 1516(F)

			var i = 1;
			foreach (var cpuMlfb in cpuMlfbsForDeviceS7_1500)
			{
				var cpuMlfbDescription = string.Format("{0}  ({1})", ProductService.GetArticleText(cpuMlfb, CurrentCultureInfo), cpuMlfb);
				// i is post-incremented from 1, so the ids run 2004, 2005, and so on; they carry
				// no group offset, so every CPU group reuses the same option ids.
				var alternativeCpuOption = MigrationFactory.CreateSelectionOption((Ids)(2003 + i++), cpuMlfbDescription);
				// Each option carries a freshly created S7-1500 article plus its display text.
				alternativeCpuOption.InvolvedObjects = new object[] { SolutionProductHelper.CreateArticle(cpuMlfb, ProductService, "S7_1500"), cpuMlfbDescription };
				listOption.AddValues(alternativeCpuOption);
			}
		}

		private Article GetCpuArticle(Device sourceDevice)
		{
			// Returns the first of the device's articles that belongs to the Cpu group, or null if
			// none does.
			return DeviceHelper.GetArticles<Article>(SourceSolutionGraph, sourceDevice).FirstOrDefault(
				art => ProductService.IsMemberOfArticleGroup(art.Mlfb, "Cpu"));
		}

		/// <summary>
		/// Here only the CpuMigrationSuggestion is retrieved, which is the first CPU that is mapped from the selected device. In the following rule, the user can change it to an alternative CPU.
		/// </summary>
		private string GetMigrationCpuSuggestion(Device sourceDevice, OptionGroup generalOptionGroup)
		{
			var migrationTarget = GetMigrationTarget(generalOptionGroup);

			// Only mappings whose first target MLFB is a Cpu article count; the result is the
			// first target of the first such mapping, or an empty string.
			var migrationMappings = MigrationMapper.GetMappings(
				ProductService,
				sourceDevice,
				migrationTarget,
				SourceSolutionGraph)
				.Where(mm => mm.Value.MigrationTargetMlfbs.Any()
					&& ProductService.GetArticleGroupNames(mm.Value.MigrationTargetMlfbs.First()).Contains("Cpu"))
				.ToList();

			if (migrationMappings.Count == 0)
				return string.Empty;

			var firstTargetCpuMlfb = migrationMappings.First().Value.MigrationTargetMlfbs.First();
			return firstTargetCpuMlfb;
		}

		private static Ids GetMigrationTarget(OptionGroup generalOptionGroup)
		{
			// The S7-300 choice is checked before the S7-400 one, so if both exist the S7-300
			// selection decides the target. If neither exists, the method throws. First() throws
			// if no value is selected.
			var migrationTargetChoice = 
				generalOptionGroup.GetIdentifiable(Ids.S7300_MigrationTargetChoice) as ValuesOption<ISelectionOption>
				?? generalOptionGroup.GetIdentifiable(Ids.S7400_MigrationTargetChoice) as ValuesOption<ISelectionOption>;
			if (migrationTargetChoice == null)
				throw new MigrationException("No target choice found");
			return migrationTargetChoice.Values.First(choice => choice.IsSelected).Id;
		}

		private string GetSourceDeviceCpuName(Device sourceDevice)
		{
			var cpuArticle = GetCpuArticle(sourceDevice);
			if (cpuArticle == null)
			{
				return string.Empty;
			}

			return ProductService.GetArticleText(cpuArticle.Mlfb, CurrentCultureInfo);
		}

		private bool HasCpu(Device device)
		{
			return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(
				device,
				new[] { "Cpu" },
				SourceSolutionGraph,
				ProductService).Any();
		}

		private static string LocalizedText(string textId)
		{
			// With no text provider registered, the text falls back to an empty string.
			var textProvider = ServiceLocator.Current.GetInstance<ITextAppComponent>();
			var text = string.Empty;
			if (textProvider != null)
			{
				text = textProvider.GetText(textId);
			}

			return text;
		}

		public override void Then()
		{
			base.Then();

			// Sollte nicht passieren, falls When() true liefert, aber sicher ist sicher!
			var optionGroupsFacts = FactLocator.Resolve<OptionGroupsFact>(this);
			if (optionGroupsFacts == null)
				throw new MigrationException("No OptionGroupsFact");

			// Every OptionGroupsFact must contain a General_Group, otherwise AddCpuChooserToGroup
			// throws.
			foreach (var optionGroupsFact in optionGroupsFacts)
				AddCpuChooserToGroup(optionGroupsFact.OptionGroups);

			// This fact makes the check in When() return false, so the options are added only
			// once.
			FactLocator.Insert(new OptionRulePassedFact<CpuUserAlternativeRule>(), this);
		}

		private void AddCpuChooserToGroup(IEnumerable<OptionGroup> optionGroups)
		{
			var generalOptionGroup = optionGroups.GetIdentifiable(Ids.General_Group) as OptionGroup;
			if (generalOptionGroup == null)
				throw new MigrationException("No General_Group in OptionGroupsFact");

			// Only the first MigrationSourceFact is used, even if several are registered.
			var migrationSourceFact = FactLocator.Resolve<MigrationSourceFact>(this).FirstOrDefault();
			if (migrationSourceFact == null)
				throw new MigrationException("No MigrationSourceFact");

			AddAlternativeCpuGroupForSourceDevices(migrationSourceFact, generalOptionGroup);			
		}

		public override bool When()
		{
			if (!base.When())
			{
				return false;
			}

			// First() throws if no MigrationSourceFact is present. The fact is resolved once for
			// each device type.
			var hasS7300 = FactLocator.Resolve<MigrationSourceFact>(this).First().Devices.Any(device => device.DeviceTypeId == "S7_300");
			var hasS7400 = FactLocator.Resolve<MigrationSourceFact>(this).First().Devices.Any(device => device.DeviceTypeId == "S7_400");

			if (!hasS7300 && !hasS7400)
			{
				// With no S7-300 or S7-400 device there is nothing to offer, so the rule is marked
				// as passed without adding options.
				FactLocator.Insert(new OptionRulePassedFact<CpuUserAlternativeRule>(), this);
				return false;
			}

			// Wait for the S7300 and S7400 target choices to be evaluated by the user before exectuting this rule. Otherwise the mapping in GetMigrationTarget does not happen.
			if(hasS7300 && !FactLocator.Exists<OptionRulePassedFact<S7300MigrationTargetRule>>(this))
			{
				return false;
			}

			if (hasS7400 && !FactLocator.Exists<OptionRulePassedFact<S7400MigrationTargetRule>>(this))
			{
				return false;
			}

			// Stops the rule from firing again after Then() has inserted its passed fact.
			if (FactLocator.Exists<OptionRulePassedFact<CpuUserAlternativeRule>>(this))
			{
				return false;
			}

			return true;
		}
	}
}
