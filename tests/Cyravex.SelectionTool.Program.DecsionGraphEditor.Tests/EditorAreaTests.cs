/*
 * Drives EditorAreaViewModel over a DecisionGraphEditorModel whose graph the constructor builds:
 * family Controller with groups G1 ("Assistent") and G2 ("Other"), where G1's category C1 holds
 * options O1 and O2. The editor shows only the groups of the model's group type. Edits made
 * through its option values, copy, delete and search text are written straight into the
 * DecisionGraph, and _changes records the PropertyChanged names the model raises for them. The
 * remaining tests load complete graphs from the product service that Env wires up.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Program.DecsionGraphEditor.Model;
using Cyravex.SelectionTool.Program.DecsionGraphEditor.ViewModel.EditorAera;
using Xunit;

namespace Cyravex.SelectionTool.Program.DecsionGraphEditor.Tests
{
    public class EditorAreaTests
    {
        private readonly DecisionGraph _graph = new DecisionGraph();
        private readonly DecisionGraphEditorModel _model;
        private readonly EditorAreaViewModel _editor;
        /// <summary>
        /// Holds every PropertyChanged name of _model in the order raised, so a test can count how
        /// often one change was signalled.
        /// </summary>
        private readonly List<string> _changes = new List<string>();

        public EditorAreaTests()
        {
            // The service locator hands out the program's services (Env).
            _ = Env.Products;
            var family = new DeviceFamily("Controller");
            var group = new SelectionGroup("G1", "Assistent", "Visible");
            var category = new SelectionCategory("C1", "Single", null, null, "True");
            _graph.Add(family);
            _graph.Add(family, group);
            _graph.Add(family, new SelectionGroup("G2", "Other", "Visible"));
            _graph.Add(group, category);
            _graph.Add(category, new SelectionOption("O1"));
            _graph.Add(category, new SelectionOption("O2"));
            _model = new DecisionGraphEditorModel("Assistent") { DecisionGraph = _graph };
            _model.PropertyChanged += (s, e) => _changes.Add(e.PropertyName);
            _editor = new EditorAreaViewModel(_model);
        }

        [Fact]
        public void EditingTheGraph_SetsAndClearsOptionValuesAndCopiesCategories()
        {
            // Only G1 is listed, because the model was built for "Assistent" groups and G2 has
            // type "Other".
            Assert.Equal(new[] { "G1" }, _editor.SelectionGroupList.Select(g => g.Group.SelectionTypeId));
            Assert.Equal(new[] { "O1", "O2" }, _editor.SelectionOptionList.Select(o => o.OptionId));
            // The family's released device types in the catalogue.
            Assert.Equal(new[] { "S7_1500", "S7_300", "S7_1500_Software_Controller", "S7_1200", "S7_400" }, _model.Identifiable);

            _editor.SelectionOptionList[1].Value = "True";
            Assert.Equal("True", _graph.GetSelectionOptions().Single(o => o.SelectionTypeId == "O2").Properties.GetKeyValue("Value"));
            // Setting O2's Value writes it into that option's Properties in the graph and marks
            // the selected category as having chosen options.
            Assert.True(_editor.SelectedCatagory.OptionsSelected);

            _editor.SelectedCatagory.CopyCategoryCommand.Execute(null);
            Assert.Equal(2, _editor.SelectionCategoryList.Count);
            Assert.Same(_model.NewSelectionCategory, _editor.SelectedCatagory.Category);
            // After the copy, two categories are listed, the new one becomes both the model's
            // NewSelectionCategory and the selection, and the graph holds four options: O1, O2 and
            // their two copies.
            Assert.Equal(4, _graph.GetSelectionOptions().Count());

            _editor.DeleteButtonClick.Execute(null);
            Assert.All(_editor.SelectionOptionList, o => Assert.Null(o.Value));
            // DeleteButtonClick clears every listed option value and reports this through
            // SelectionOptionValueRemoveAll.
            Assert.Contains(DecisionGraphEditorModel.SelectionOptionValueRemoveAll, _changes);
        }

        [Fact]
        public void TheAssistantsPowerSupplyGraph_OffersTheCopyOfItsCategory()
        {
            var graph = Env.Products.CreateDecisionGraph(new DeviceFamily("PowerSupplies"));
            Assert.True(new EditorAreaViewModel(new DecisionGraphEditorModel("Filter") { DecisionGraph = graph }).SelectedCatagory.ShowCopyFeature);
        }

        [Fact]
        public void TheIdentifiableArticles_AreThoseOfTheLoadedGraphOnly()
        {
            var model = new DecisionGraphEditorModel("Assistent") { DecisionGraph = Env.Products.CreateDecisionGraph(new DeviceFamily("Controller")) };
            var controllers = model.Identifiable.ToList();
            model.DecisionGraph = Env.Products.CreateDecisionGraph(new DeviceFamily("PowerSupplies"));

            Assert.NotEmpty(controllers);
            Assert.NotEmpty(model.Identifiable);
            // Assigning a new DecisionGraph recomputes Identifiable from the new family, so none
            // of the controller device types remain.
            Assert.Empty(model.Identifiable.Intersect(controllers));
        }

        [Fact]
        public void AGraphWithoutAVisibleGroupOfItsType_IsClearedAndDisposedWithoutError()
        {
            var graph = new DecisionGraph();
            var family = new DeviceFamily("Controller");
            graph.Add(family);
            graph.Add(family, new SelectionGroup("G2", "Other", "Visible"));
            var editor = new EditorAreaViewModel(new DecisionGraphEditorModel("Assistent") { DecisionGraph = graph });

            // The graph has no "Assistent" group, so the editor lists none; clearing and disposing
            // must still complete without throwing.
            editor.DeleteButtonClick.Execute(null);
            editor.Dispose();
            Assert.Empty(editor.SelectionGroupList);
        }

        [Fact]
        public void SearchText_AddsAHiddenSearchOptionOnceAndRemovesItsValue()
        {
            _editor.SearchTextboxText = "6ES7";
            // The search text is stored as the Value of the family's search option.
            Assert.Equal("6ES7", _graph.GetSearchOption(_graph.GetDeviceFamily()).Properties.GetKeyValue("Value"));
            _editor.SearchTextboxText = "";
            // Clearing the text removes the value, and the property then reads null rather than
            // "".
            Assert.Null(_editor.SearchTextboxText);
            Assert.Single(_graph.GetSelectionGroups(_graph.GetDeviceFamily()), g => g.SelectionGroupType == "Filter");
            // Exactly one "Filter" group exists after two edits, so the hidden search group is
            // added only once; each edit raises SelectionOptionValueChanged once, giving the count
            // of 2.
            Assert.Equal(2, _changes.Count(c => c == DecisionGraphEditorModel.SelectionOptionValueChanged));
        }
    }
}
