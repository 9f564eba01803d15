/*
 * Checks three parts of the edition editor on their own. A DeviceType family pushes IsHidden down
 * to each summary item, and the item's change event fires before the family's. The CSV separator
 * dialog starts with a semicolon and follows whichever option was set last. A ModulesViewModel
 * over a new edition shows every module and reports changes only once a module is hidden.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.SelectionTool.Program.Modules.Editions.ValueObject;
using Cyravex.SelectionTool.Program.Modules.Editions.ViewModel.Dialogs;
using Cyravex.SelectionTool.Program.Modules.Editions.ViewModel.Edit;
using Cyravex.Tests.Shared;
using Xunit;

namespace Cyravex.SelectionTool.Program.Modules.Tests
{
    /// <summary>
    /// The edition editor: hiding device types of a family, and the separator of an imported
    /// article list.
    /// </summary>
    public class EditionsTests
    {
        [Fact]
        public void HidingADeviceFamilyHidesEachOfItsDeviceTypes()
        {
            var family = new DeviceType("S7-300", false);
            family.SummaryItems.Add(new DeviceType("S7_300", false));
            // A null starting IsHidden is still set to true by the family.
            family.SummaryItems.Add(new DeviceType("S7_300F", null));
            var changes = new List<string>();
            family.IsHiddenChanged += () => changes.Add(family.Name);
            family.SummaryItems[1].IsHiddenChanged += () => changes.Add(family.SummaryItems[1].Name);

            family.IsHidden = true;

            Assert.True(family.SummaryItems.TrueForAll(type => type.IsHidden == true));
            // The child's event fires first: S7_300F is recorded before the family S7-300.
            Assert.Equal(new[] { "S7_300F", "S7-300" }, changes);
        }

        [Fact]
        public void TheArticleListIsReadWithSemicolonsUnlessAnotherSeparatorIsChosen()
        {
            var dialog = new CsvSeparatorDialogViewModel();
            Assert.Equal(";", dialog.SelectedSeparator);
            dialog.CommaChecked = true;
            Assert.Equal(",", dialog.SelectedSeparator);
            dialog.TabChecked = true;
            // Setting TabChecked after CommaChecked switches the separator, so the last option set
            // wins.
            Assert.Equal("\t", dialog.SelectedSeparator);

            dialog.CloseCommand.Execute();
            Assert.True(dialog.ToBeClosed);
        }

        [Fact]
        public void AnEditionWithoutModuleEntries_ShowsEveryModule_AndHasNoChangesUntilOneIsHidden()
        {
            // Builds the program's container first; the ModulesViewModel itself is given only the
            // edition.
            ProgramContainer.Create(typeof(EditionsTests).Assembly);
            var page = new ModulesViewModel(new Edition { Name = "Plant" });
            Assert.True(page.AppModules.All(module => !module.IsHidden));
            Assert.False(page.HasChanges());

            page.AppModules.First().IsHidden = true;
            Assert.True(page.HasChanges());
        }
    }
}
