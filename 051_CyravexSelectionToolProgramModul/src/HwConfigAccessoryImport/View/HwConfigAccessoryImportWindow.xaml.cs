using System.Windows;

namespace Cyravex.SelectionTool.Program.Modules.HwConfigAccessoryImport.View
{
    /// <summary>
    /// Lets the user choose the accessories of the devices imported from HW Config (HwConfigAccessoryImportViewModel).
    /// </summary>
    public partial class HwConfigAccessoryImportWindow : Window
    {
        public HwConfigAccessoryImportWindow()
        {
            InitializeComponent();
        }
    }
}
