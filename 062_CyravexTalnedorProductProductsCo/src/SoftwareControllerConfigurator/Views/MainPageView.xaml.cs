/*
 * Code-behind for a WPF user control; the constructor only loads its XAML content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.Views
{
    public partial class MainPageView : UserControl
    {
        #region Constructors and Destructors

        public MainPageView() 
        {
            InitializeComponent();
        }

        #endregion


    }
}
