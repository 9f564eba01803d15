using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.DecsionGraphEditor.View
{
    /// <summary>
    /// The editor area of the decision graph editor (EditorAreaViewModel): search, groups, categories and options.
    /// </summary>
    public partial class EditorAreaView : UserControl
    {
        public EditorAreaView()
        {
            InitializeComponent();
        }
    }
}
