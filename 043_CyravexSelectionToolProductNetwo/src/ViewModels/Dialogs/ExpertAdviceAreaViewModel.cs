using System;
using System.Collections.Generic;
using System.Diagnostics;
using Cyravex.Windows.Prism;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Dialogs
{
    /// <summary>
    /// This is a expert advaice dialog representing a view of a dialog request in the view mode.
    /// </summary>
    public class ExpertAdviceAreaViewModel : ViewModelBase
    {
        #region fields

        /// <summary>
        /// Text key of the feedback link.
        /// </summary>
        private const string FeedbackLink = "Feedback.Link";

        /// <summary>
        /// Url of the Support Request.
        /// </summary>
        private const string Url = @"https://support.vendor.example/my/de/{0}/requests#createRequest";

        /// <summary>
        /// Configurator core.
        /// </summary>
        private readonly ConfiguratorCore _configuratorCore;

        /// <summary>
        /// Language and photo path directionary!
        /// </summary>
        private readonly Dictionary<string, string> _languagePhotoPath = new Dictionary<string, string>()
    {
        {"de","SReq_DE"},
        {"en","SReq_EN"},
        {"es","SReq_ES"},
        {"fr","SReq_FR"},
        {"it","SReq_IT"},
        {"zh","SReq_ZH"},
        {"ru","SReq_EN"} 
    };

        #endregion  // fields

        #region constructors

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="configuratorCore">THe configuratorCore instance</param>
        public ExpertAdviceAreaViewModel(ConfiguratorCore configuratorCore)
        {
            _configuratorCore = configuratorCore;
            RegistCommand();
        }

        #endregion  // constructors

        #region properties

        /// <summary>
        /// Gets the country image.
        /// </summary>
        public string CultureImage
        {
            get
            {
                var culture = _configuratorCore.LocaleAppComponent.CurrentCulture;
                string imageName;
                _languagePhotoPath.TryGetValue(culture.TwoLetterISOLanguageName, out imageName);
                return imageName;
            }
        }

        /// <summary>
        /// Gets the déclared link text and url.
        /// </summary>
        public IEnumerable<Tuple<string, string>> Links
        {
            get
            {
                var feedbackLinkText = _configuratorCore.LocaleText.GetText(FeedbackLink);
                            
                // The language code fills the {0} placeholder, for example "fr" gives
                // .../my/de/fr/requests#createRequest. It is not checked against the image table.
                var url = string.Format(Url, _configuratorCore.LocaleAppComponent.CurrentCulture.TwoLetterISOLanguageName);
                return new List<Tuple<string, string>>() { new Tuple<string, string>(feedbackLinkText, url) };
            }
        }

        /// <summary>
        /// Gets the command.
        /// </summary>
        public DelegateCommand StartFeedbackHyperlinkCommand { get; private set; }

        #endregion  // properties

        #region methods

        /// <summary>
        /// Called when help hyperlink is clicked.
        /// </summary>
        private void OnStartFeedbackHyperlinkExecute()
        {
            try
            {
                // Opens the URL with the shell's default handler. Any failure, such as no
                // registered browser, is logged as a warning and is not rethrown, so the click
                // never crashes the dialog.
                Process.Start(string.Format(Url, _configuratorCore.LocaleAppComponent.CurrentCulture.TwoLetterISOLanguageName));
            }
            catch (Exception exception)
            {
                _configuratorCore.Logger.Warning(new Exception("Could not start url", exception), this);
            }

        }

        /// <summary>
        /// Registers the command.
        /// </summary>
        private void RegistCommand()
        {
            // Has no CanExecute, so the command is always enabled.
            StartFeedbackHyperlinkCommand = new DelegateCommand(OnStartFeedbackHyperlinkExecute);
        }
        #endregion //methods

    }
}
