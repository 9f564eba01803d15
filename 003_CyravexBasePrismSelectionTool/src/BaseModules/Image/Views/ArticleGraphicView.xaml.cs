#region Imports

using System.Windows.Controls;



#endregion

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Views
{
    /// <summary>
    /// Baugruppen-Darstellung
    /// </summary>
    public partial class ArticleGraphicView : UserControl
    {
        /// <summary>
        /// Initialisiert eine neue Instanz.
        /// </summary>
        public ArticleGraphicView()
        {
            // Builds the ContentControl named GraphicGlobaleArea, which code can then look up by
            // name.
            InitializeComponent();
        }
    }
}
