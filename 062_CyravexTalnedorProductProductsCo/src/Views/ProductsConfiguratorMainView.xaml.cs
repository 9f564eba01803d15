/*
 * Code-behind for a WPF user control; the constructor only loads its XAML content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.Views
{
    public partial class ProductsConfiguratorMainView : UserControl
    {
        #region Constructors and Destructors

        public ProductsConfiguratorMainView() 
        {
            InitializeComponent();
        }

        #endregion


    }
}
