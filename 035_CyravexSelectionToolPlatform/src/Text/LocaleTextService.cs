using System.Globalization;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Platform.Text
{
    /// <summary>
    /// The program texts of the data folder (TextsProgram_&lt;language&gt;.xml), read through the
    /// application database service, with the texts the current edition replaces taking their
    /// place. Both services are resolved on first use: the editions service itself reads its texts
    /// through this one.
    /// </summary>
    public class LocaleTextService : ILocaleTextService
    {
        private IApplicationDatabaseService _databaseService;
        private IEditionsService _editionsService;

        private IApplicationDatabaseService DatabaseService => _databaseService ?? (_databaseService = ServiceLocator.Current.GetInstance<IApplicationDatabaseService>());

        private IEditionsService EditionsService => _editionsService ?? (_editionsService = ServiceLocator.Current.GetInstance<IEditionsService>());

        /// <summary>
        /// Any mode but None lets the current edition's text of the language replace the program
        /// text; a text id without a text is returned as it is.
        /// </summary>
        public string GetText(string textId, CultureInfo cultureInfo, EditionsFilterMode editionsFilterMode = EditionsFilterMode.Use)
        {
            if (editionsFilterMode != EditionsFilterMode.None)
            {
                var replacedText = EditionsService.GetReplacedTexts().FirstOrDefault(text => text.TextId == textId && text.Language == cultureInfo.TwoLetterISOLanguageName);
                if (replacedText != null)
                {
                    return replacedText.TextValue;
                }
            }

            return DatabaseService.GetApplicationText(textId, cultureInfo);
        }
    }
}
