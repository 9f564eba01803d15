/*
 * Opens the help start page in German or English depending on the current UI culture.
 */
namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class ShowHelpCommand : ApplicationCommand
    {
        private const string GermanStartUrl = "http://help.example/de/tab.aspx";
        private const string EnglishStartUrl = "http://help.example/en/tab.aspx";

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// A culture whose two-letter code is "de" selects German; every other culture falls back
        /// to English.
        /// </summary>
        private string ChooseCultureBasedUrl()
        {
            if (LocaleAppComponent.CurrentCulture.TwoLetterISOLanguageName == "de")
            {
                return GermanStartUrl;
            }

            return EnglishStartUrl;
        }

        public override void Execute(object parameter)
        {
            var url = ChooseCultureBasedUrl();
            ApplicationCommandHelper.StartUrl(Logger, url);
        }
    }
}
