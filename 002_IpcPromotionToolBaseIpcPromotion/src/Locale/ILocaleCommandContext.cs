/*
 * A contract for switching the working culture and, separately, the culture used for previews.
 */
using System.Globalization;

namespace IpcPromotionTool.Base.IpcPromotionTool.Locale
{
    public interface ILocaleCommandContext
    {
        #region Methods

        void ChangeCulture(CultureInfo cultureInfo);

        void ChangePreviewCulture(CultureInfo cultureInfo);

        #endregion Methods
    }
}
