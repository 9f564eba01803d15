/*
 * Adds, once, an option group that lets the user pick between article alternatives for the
 * migrated device. When fires only while no RulePassedFact for this rule and no
 * MigrationAlternatives_Group group exist. Then reads the selected migration target and asks
 * MigrationMapper for the mappings of the first source device. It adds the group only if some
 * mapping has alternatives. The mappings are kept in a field between DeviceHasAnyAlternatives and
 * CreateMigrationAlternativesOptionGroup, so the first must run before the second. A shared
 * running index gives every header, list and alternative option its own id.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Migration.Facts;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule.Fact;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices.Global
{
    public class MigrationAlternativesOptionRule : BaseOptionsPhaseRule
    {
        /// <summary>
        /// Mappings keyed by source article string; null until DeviceHasAnyAlternatives fills it,
        /// then read when the group is built.
        /// </summary>
        private Dictionary<string, MigrationTargetInfo> _migrationMappings;

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Then inserts this passed fact whether or not a group was added, so this check keeps
            // the rule from running again after its first pass.
            if (FactLocator.Exists<RulePassedFact<MigrationAlternativesOptionRule>>(this))
            {
                return false;
            }

            var optionsGroupFact = FactLocator.Resolve<OptionGroupsFact>(this).FirstOrDefault();
            if (optionsGroupFact != null)
            {
                if (optionsGroupFact.OptionGroups.Any(grp => grp.Id == Ids.MigrationAlternatives_Group))
                {
                    return false;
                }
            }
            return true;
        }

        public override void Then()
        {
            base.Then();
            var optionGroupsFact = FactLocator.Resolve<OptionGroupsFact>(this).FirstOrDefault();
            if (optionGroupsFact.IsNull())
            {
                throw new MigrationException("No OptionGroupsFact");
            }

            var migrationSourceFact = FactLocator.Resolve<MigrationSourceFact>(this).FirstOrDefault();
            if (migrationSourceFact.IsNull())
            {
                throw new MigrationException("No MigrationSourceFact");
            }

            // Only the first source device is looked at; First throws if Devices is empty.
            var onlyDevice = migrationSourceFact.Devices.First();
            //Main Content
            var deviceHasAnyAlternatives = DeviceHasAnyAlternatives(onlyDevice, optionGroupsFact.OptionGroups);
            if (deviceHasAnyAlternatives)
            {
                optionGroupsFact.AddOptionGroup(CreateMigrationAlternativesOptionGroup());
            }

            FactLocator.Insert(new RulePassedFact<MigrationAlternativesOptionRule>(), this);
        }

        private bool DeviceHasAnyAlternatives(Device sourceDevice, IEnumerable<OptionGroup> optionGroups)
        {
            var targetId = GetMigrationTarget(optionGroups);
            // Stores the result in the field as a side effect;
            // CreateMigrationAlternativesOptionGroup reads it and would meet null if this call had
            // not run first.
            _migrationMappings = MigrationMapper.GetMappings(ProductService, sourceDevice,
                targetId, SourceSolutionGraph);
            return _migrationMappings.Any(mapping => mapping.Value.HasAlternatives);
        }

        private static Ids GetMigrationTarget(IEnumerable<OptionGroup> optionGroups)
        {
            // Tries the five device-family target choices in this order and keeps the first one
            // present as a ValuesOption; each `as` binds before `??`, so an identifiable of
            // another type counts as missing.
            var targetChoice = optionGroups.GetIdentifiable(Ids.ET200M_MigrationTargetChoice) as ValuesOption<ISelectionOption>
                               ?? optionGroups.GetIdentifiable(Ids.ET200S_MigrationTargetChoice) as ValuesOption<ISelectionOption>
                               ?? optionGroups.GetIdentifiable(Ids.S7300_MigrationTargetChoice) as ValuesOption<ISelectionOption>
                               ?? optionGroups.GetIdentifiable(Ids.S7400_MigrationTargetChoice) as ValuesOption<ISelectionOption>
                               ?? optionGroups.GetIdentifiable(Ids.ET200Eco_MigrationTargetChoice) as ValuesOption<ISelectionOption>;
            if (targetChoice.IsNull())
            {
                throw new MigrationException("No target choice found");
            }
            // Returns the id of the first selected value; First throws if none is selected.
            return targetChoice.Values.First(choice => choice.IsSelected).Id;
        }

        private OptionGroup CreateMigrationAlternativesOptionGroup()
        {
            var optionGroup = MigrationFactory.CreateOptionGroup(Ids.MigrationAlternatives_Group,
                "Migration.AlternativesGroup");
            optionGroup.Sort = 1;

            // optionIndex is passed by ref into both helpers, so ids keep counting across
            // mappings. Example: a first mapping with two alternatives uses header 1000, list 1001
            // and alternatives 1002 and 1003, and the next mapping's header gets 1004.
            var optionIndex = 0;
            foreach (var mapping in _migrationMappings.Where(m => m.Value.HasAlternatives))
            {
                // ReSharper disable once UseIndexedProperty
                optionGroup.AddIdentifiable(AddHeaderOption(ProductService, mapping, ref optionIndex));
                // ReSharper disable once UseIndexedProperty
                optionGroup.AddIdentifiable(CreateListOption(ProductService, mapping.Key, mapping.Value, ref optionIndex));
            }
            
            return optionGroup;
        }

        private static HeaderOptionGroup AddHeaderOption(IProductService productService,
            KeyValuePair<string, MigrationTargetInfo> mapping, ref int optionIndex)
        {
            // The id is 1000 plus the running index, cast to Ids; the index is advanced below so
            // the list option that follows gets the next number.
            var headerGroup = MigrationFactory.CreateHeaderOptionGroup((Ids) (1000 + optionIndex),
                "Migration.ChooseBetweenArticleAlternatives");

            var articleName = ArticleMigrationHelper.CreateNewArticle(productService, mapping.Key);

            headerGroup.InvolvedObjects = new Article[] {articleName};

            optionIndex++;
            return headerGroup;
        }

        private static Option CreateListOption(
            IProductService productService, string sourceMlfb,
            MigrationTargetInfo targetInfo, ref int optionIndex)
        {
            // ReSharper disable once UseObjectOrCollectionInitializer
            var option = MigrationFactory.CreateSingleSelectionListOption((Ids) (1000 + optionIndex),
                "Migration.PickAlternative");

            option.ShowExpanded = true;

            var articleName = ArticleMigrationHelper.CreateNewArticle(productService, sourceMlfb);
            option.InvolvedObjects = new Article[] {articleName};

            optionIndex++;
            foreach (var alternative in targetInfo.MigrationAlternatives)
            {
                // Joins the alternative's strings with a comma and a space, so "A" and "B" become
                // "A, B"; Aggregate throws on an empty sequence.
                var mlfbList = alternative.Value.Aggregate((a, b) => a + ", " + b);
                var listOption = MigrationFactory.CreateSelectionOption((Ids) (1000 + optionIndex), "Migration.AlternativeOption");
                listOption.IsArticleOption = true;
                var targetMlfbName = ArticleMigrationHelper.CreateNewArticle(productService, mlfbList);
                // The option carries both the article built from the joined string and the joined
                // string itself.
                listOption.InvolvedObjects = new object[] {targetMlfbName, mlfbList};

                option.AddValues(listOption);
                optionIndex++;
            }

            // Pre-selects the first alternative; First throws if no alternative was added above.
            option.Values.First().IsSelected = true;
            return option;
        }
    }
}
