/*
 * Names the three module sections an article chooser can serve, with explicit values 0, 1 and 2 so
 * that each member's number stays fixed.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels.Popups
{
    public enum ArticleChooserTypes
    {
        CentralModules = 0,
        DecentralModules = 1,
        DecentralOutsideModules = 2
    }
}
