/*
 * Tests AssistentModel, the state the assistant's view models share. xUnit builds a new class
 * instance per test, so each test starts with a fresh model and an empty _changes. The constructor
 * fills _changes with every PropertyChanged name, in the order they are raised.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Product.Assistent.Model;
using Cyravex.SelectionTool.Product.Assistent.ViewModel.Compare;
using Xunit;

namespace Cyravex.SelectionTool.Product.Assistent.Tests
{
    /// <summary>
    /// The state of an assistant run that its view models share (the result list over 035's data
    /// is in ResultTests).
    /// </summary>
    public class AssistentTests
    {
        /// <summary>
        /// Only the decision graph evaluation service is supplied; the tests touch only members
        /// that run with the other arguments null.
        /// </summary>
        private readonly AssistentModel _model = new AssistentModel(null, null, null, null, null, null, new DecisionGraphEvaluationService(), null);
        private readonly List<string> _changes = new List<string>();

        public AssistentTests()
        {
            _model.PropertyChanged += (sender, e) => _changes.Add(e.PropertyName);
        }

        [Fact]
        public void ASuggestedDevice_IsAnnouncedAndAskedToBeCreated_AndCleanEndsTheRun()
        {
            var suggestion = new object();
            _model.SelectedDeviceType = suggestion;
            _model.SelectedItem = "S7_1500";
            _model.CompareItems.Add("S7_1500");
            _model.CreateDeviceTypeExecute();

            // Exactly these two notifications arrive, in this order: setting SelectedItem and
            // adding to CompareItems raise no PropertyChanged on the model, and creating the
            // device type keeps the suggestion as SelectedDeviceType.
            Assert.Equal(new[] { AssistentModel.SelectedDeviceTypeChanged, AssistentModel.CreateDeviceTypeCommand }, _changes);
            Assert.Same(suggestion, _model.SelectedDeviceType);

            _model.ItemSelectedInTechnicalCompare = "S7_1200";
            // One call clears the selection, the technical compare item, the compare list and the
            // device family.
            _model.Clean();
            Assert.Null(_model.SelectedDeviceType);
            Assert.Null(_model.SelectedItem);
            Assert.Null(_model.ItemSelectedInTechnicalCompare);
            Assert.Empty(_model.CompareItems);
            Assert.Null(_model.CurrentDeviceFamily);
        }

        [Fact]
        public void TheCompareChooser_OpensTheTechnicalCompareWithTheSelection_AndClosesIt()
        {
            var displayed = new List<bool>();
            _model.TechnicalComparerDisplayedChanged += displayed.Add;
            _model.SelectedItem = "S7_1500";
            var chooser = new CompareChooserViewModel(_model);

            // Opening the additional info and then refreshing makes the model open the technical
            // comparer, with SelectedItem as its only compare item.
            chooser.IsAdditionalInfoOpen = true;
            chooser.Refresh();
            Assert.True(_model.IsOpenTechnicalComparer);
            Assert.Equal(new[] { "S7_1500" }, _model.CompareItems);

            chooser.CloseCommand.Execute();
            Assert.False(chooser.IsAdditionalInfoOpen || _model.IsOpenTechnicalComparer);
            // The model raises TechnicalComparerDisplayedChanged once when the comparer opens and
            // once when it closes.
            Assert.Equal(new[] { true, false }, displayed);
        }
    }
}
