using System.Windows;

namespace Cyravex.SelectionTool.Program.Modules.HwConfigExportForeignProduct.View
{
    /// <summary>
    /// Tells the user which description files the HW Config export needs (HwConfigExportForeignProductViewModel).
    /// </summary>
    public partial class HwConfigExportForeignProductWindow : Window
    {
        public HwConfigExportForeignProductWindow()
        {
            InitializeComponent();
        }
    }
}
