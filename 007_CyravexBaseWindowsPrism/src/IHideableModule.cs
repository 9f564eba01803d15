/*
 * Lets a module say whether it is visible for the selected business item.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Windows.Prism
{
    public interface IHideableModule
    {
        #region Methods

        bool IsModuleVisible(Identifiable selectedBusinessItem);

        #endregion
    }
}
