/*
 * Opens the FAQ page in German or English depending on the current UI culture.
 */
namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class ShowFaqsCommand : ApplicationCommand
    {
        private const string GermanFaqUrl = "http://help.example/de/tab.aspx?tabcardname=faqs";
        private const string EnglishFaqUrl = "http://help.example/en/tab.aspx?tabcardname=faqs";

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Only the two-letter code "de" selects German; any other culture, for example "fr", gets
        /// the English page.
        /// </summary>
        private string ChooseCultureBasedUrl()
        {
            if (LocaleAppComponent.CurrentCulture.TwoLetterISOLanguageName == "de")
            {
                return GermanFaqUrl;
            }

            return EnglishFaqUrl;
        }

        public override void Execute(object parameter)
        {
            var url = ChooseCultureBasedUrl();
            // Opening and any error logging are left to ApplicationCommandHelper with this
            // command's logger.
            ApplicationCommandHelper.StartUrl(Logger, url);
        }
    }
}
