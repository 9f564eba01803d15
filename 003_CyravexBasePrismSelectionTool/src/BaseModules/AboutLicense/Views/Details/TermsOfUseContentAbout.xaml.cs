/*
 * Code-behind for the terms-of-use content in the about screen; its constructor only builds the
 * XAML-defined content through InitializeComponent.
 */
using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense.Views.Details
{
    public partial class TermsOfUseContentAbout : UserControl
    {
        public TermsOfUseContentAbout()
        {
            InitializeComponent();
        }
    }
}
