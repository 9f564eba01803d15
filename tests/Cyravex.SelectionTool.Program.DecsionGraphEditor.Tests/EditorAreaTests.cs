using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Program.DecsionGraphEditor.Model;
using Cyravex.SelectionTool.Program.DecsionGraphEditor.ViewModel.EditorAera;
using Cyravex.ServiceLocation;
using Xunit;

namespace Cyravex.SelectionTool.Program.DecsionGraphEditor.Tests
{
    /// <summary>
    /// Stand-in for the service locator and the product data (implemented in higher parts): the
    /// locator hands out the product service, whose queries answer empty sequences.
    /// </summary>
    internal sealed class StandIn<T> : RealProxy
    {
        private readonly object _answer;

        private StandIn(object answer) : base(typeof(T)) { _answer = answer; }

        public static T Create(object answer = null) => (T)new StandIn<T>(answer).GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var type = ((MethodInfo)call.MethodBase).ReturnType;
            object result = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? Array.CreateInstance(type.GetGenericArguments()[0], 0) : _answer;
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    public class EditorAreaTests
    {
        private readonly DecisionGraph _graph = new DecisionGraph();
        private readonly DecisionGraphEditorModel _model;
        private readonly EditorAreaViewModel _editor;
        private readonly List<string> _changes = new List<string>();

        public EditorAreaTests()
        {
            var locator = StandIn<IServiceLocator>.Create(StandIn<IProductService>.Create());
            ServiceLocator.SetAction(() => locator);
            var family = new DeviceFamily("Fam");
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
            Assert.Equal(new[] { "G1" }, _editor.SelectionGroupList.Select(g => g.Group.SelectionTypeId));
            Assert.Equal(new[] { "O1", "O2" }, _editor.SelectionOptionList.Select(o => o.OptionId));
            Assert.Equal(new[] { "Fam" }, _model.Identifiable);

            _editor.SelectionOptionList[1].Value = "True";
            Assert.Equal("True", _graph.GetSelectionOptions().Single(o => o.SelectionTypeId == "O2").Properties.GetKeyValue("Value"));
            Assert.True(_editor.SelectedCatagory.OptionsSelected);

            _editor.SelectedCatagory.CopyCategoryCommand.Execute(null);
            Assert.Equal(2, _editor.SelectionCategoryList.Count);
            Assert.Same(_model.NewSelectionCategory, _editor.SelectedCatagory.Category);
            Assert.Equal(4, _graph.GetSelectionOptions().Count());

            _editor.DeleteButtonClick.Execute(null);
            Assert.All(_editor.SelectionOptionList, o => Assert.Null(o.Value));
            Assert.Contains(DecisionGraphEditorModel.SelectionOptionValueRemoveAll, _changes);
        }

        [Fact]
        public void SearchText_AddsAHiddenSearchOptionOnceAndRemovesItsValue()
        {
            _editor.SearchTextboxText = "6ES7";
            Assert.Equal("6ES7", _graph.GetSearchOption(_graph.GetDeviceFamily()).Properties.GetKeyValue("Value"));
            _editor.SearchTextboxText = "";
            Assert.Null(_editor.SearchTextboxText);
            Assert.Single(_graph.GetSelectionGroups(_graph.GetDeviceFamily()), g => g.SelectionGroupType == "Filter");
            Assert.Equal(2, _changes.Count(c => c == DecisionGraphEditorModel.SelectionOptionValueChanged));
        }
    }
}
