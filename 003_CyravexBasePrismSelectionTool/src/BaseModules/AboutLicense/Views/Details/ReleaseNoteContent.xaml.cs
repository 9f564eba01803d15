/*
 * Code-behind for the release note detail content; its constructor only builds the XAML-defined
 * content through InitializeComponent.
 */
using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense.Views.Details
{
    public partial class ReleaseNoteContent
    {
        public ReleaseNoteContent()
        {
            InitializeComponent();
        }
    }
}
