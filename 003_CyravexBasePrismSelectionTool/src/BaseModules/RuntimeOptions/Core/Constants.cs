/*
 * Keeps two internal constants for the runtime options module. The icon path ends in a slash, so
 * an icon file name can be appended directly.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RuntimeOptions.Core
{
    internal struct Constants
    {
        #region public constants

        public const string IconPath = "/Product.RuntimeOptions;component/Views/Icons/";
        public const string RuntimeOptionPrefix = "RuntimeOption";

        #endregion
    }
}
