using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.DecsionGraphEditor.View
{
    /// <summary>
    /// The decision graph editor (DecisionGraphEditorViewModel): groups, categories and options of the graph, and the
    /// options chosen so far.
    /// </summary>
    public partial class DecisionGraphEditorView : UserControl
    {
        public DecisionGraphEditorView()
        {
            InitializeComponent();
        }
    }
}
