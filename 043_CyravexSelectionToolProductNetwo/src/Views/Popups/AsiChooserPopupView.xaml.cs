using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Popups
{
    /// <summary>
    /// The AS-i chooser popup (AsiChooserPopupViewModel): the article chooser the slave is picked from (its own Apply and
    /// Cancel), closed by Cancel.
    /// </summary>
    public partial class AsiChooserPopupView : UserControl
    {
        public AsiChooserPopupView()
        {
            InitializeComponent();
        }
    }
}
