using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Services.ArticleSeries;
using Cyravex.Base.Services.ArticleSeries.Filter;
using Cyravex.Base.Services.ArticleSeries.Filter.Values;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Core.Presentation;
using Cyravex.SelectionTool.Services.Filtering;
using Cyravex.SelectionTool.Services.Filtering.Sqlite;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core.UiData;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels.Popups
{
    /// <summary>
    /// The explicit values keep the numbers stable for any code that stores them or casts them to
    /// int.
    /// </summary>
    public enum ArticleChooserTypes
    {
        CentralModules = 0,
        DecentralModules = 1,
        DecentralOutsideModules = 2
    }
}
