/*
 * Code-behind for a popup view whose layout is declared in XAML; it adds no behaviour of its own.
 */
#region using

using System.Windows.Controls;
using Cyravex.Windows.Controls.Popup;

#endregion

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Views
{
  /// <summary>
  /// Interaction logic for SoftwareForHardwareView.xaml
  /// </summary>
  public partial class SoftwareForHardwareView : PopupControl
  {
    #region ctors

    public SoftwareForHardwareView()
    {
      // Builds the controls declared in the markup, so the view is empty without this call.
      this.InitializeComponent();
    }
    #endregion
  }
}
