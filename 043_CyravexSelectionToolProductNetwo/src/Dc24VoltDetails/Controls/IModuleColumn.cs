using System.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.Controls
{
    /// <summary>
    /// One module column of the 24 V details table, with its picture and the columns of the
    /// modules plugged into it.
    /// </summary>
    public interface IModuleColumn
    {
        IGraphicPresenterArea Image { get; }

        IEnumerable<IModuleColumn> SubModules { get; }
    }
}
