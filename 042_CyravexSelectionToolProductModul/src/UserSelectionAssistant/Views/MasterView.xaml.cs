/*
 * Code-behind for the assistant's main view; it only loads the XAML-defined content.
 */
namespace Cyravex.SelectionTool.Product.Modules.UserSelectionAssistant.Views
{
  using System.Windows.Controls;

  public partial class MasterView: UserControl
  {
    public MasterView()
    {
      InitializeComponent();
    }
  }
}
