using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Windows.Controls.Button;
using Cyravex.Windows.Prism;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Program.MainMenuBar.ViewModel;

namespace Cyravex.SelectionTool.Program.MainMenuBar
{
    public partial class ToolBarView : UserControl
    {
        /// <summary>
        /// initializes a new instance of the <see cref="ToolBarView"/> class.
        /// </summary>
        public ToolBarView()
        {
            // Builds the named elements declared in the XAML; any code that reaches them must run
            // after this call.
            InitializeComponent();
            // MainMenuBarViewModel is internal to this part, so its view creates it; the menu binds
            // MenuBarArea, the tool bar ToolBarArea.
            DataContext = new MainMenuBarViewModel();
        }
    }
}
