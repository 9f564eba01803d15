using System;
using System.Collections.Generic;
using System.Diagnostics;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback.ViewModels
{
  /// <summary>
  /// Creates the feedback View for the standard Edition.
  /// </summary>
  public class FeedbackViewModel : ViewModelBase, IFeedbackPresenter
  {
    /// <summary>
    /// Text key for the label of the single feedback link.
    /// </summary>
    private const string FeedbackLink = "Feedback.Link";
    private const string EnglishUrl = "https://support.vendor.example/my/de/en/requests#createRequest";
    private const string GermanUrl = "https://support.vendor.example/my/de/de/requests#createRequest";
    /// <summary>
    /// Set in DefineFields from the current culture and read by the link and its command.
    /// </summary>
    private readonly FeedbackMetaInfos _metaInfos;
    private string _url;

    /// <summary>
    /// Maps the two-letter language code to an image name; "ru" shares the English image.
    /// </summary>
    private readonly Dictionary<string, string> _languagePhotoPath = new Dictionary<string, string>
    {
      { "de", "SReq_DE" },
      { "en", "SReq_EN" },
      { "es", "SReq_ES" },
      { "fr", "SReq_FR" },
      { "it", "SReq_IT" },
      { "zh", "SReq_ZH" },
      { "ru", "SReq_EN" }
    };

    /// <summary>
    /// Initializes a new instance of the <see cref="FeedbackViewModel"/> class.
    /// </summary>
    /// <param name="metaInfos">The meta informations.</param>
    public FeedbackViewModel(FeedbackMetaInfos metaInfos)
    {
      _metaInfos = metaInfos;

      RegistCommand();
      DefineFields();
    }

    /// <summary>
    /// Gets the name of the feedback image for the current culture.
    /// </summary>
    public string CultureImage
    {
      get
      {
        // An unmapped language leaves pngPath null, so no image name is returned.
        var culture = _metaInfos.LocaleAppComponent.CurrentCulture;
        string pngPath;
        _languagePhotoPath.TryGetValue(culture.TwoLetterISOLanguageName, out pngPath);

        return pngPath;
      }
    }

    /// <summary>
    /// Gets links which will be opened via StartHyperlinkCommand.
    /// </summary>
    public IEnumerable<Tuple<string, string>> Links
    {
      get
      {
        // The URL is read at call time, so it follows the culture chosen in the last DefineFields.
        var text = _metaInfos.TextProvider.GetText(FeedbackLink);
        return new List<Tuple<string, string>>
        {
          new Tuple<string, string>(text, _url)
        };
      }
    }

    /// <summary>
    /// Gets or sets the command which shows the log file in the explorer.
    /// </summary>
    public DelegateCommand OpenPathCommand { get; private set; }

    /// <summary>
    /// Gets or sets the StartHyperlinkCommand which will open an a link.
    /// </summary>
    public DelegateCommand StartFeedbackHyperlinkCommand { get; private set; }

    /// <summary>
    /// Method to define the fields.
    /// </summary>
    private void DefineFields()
    {
      // Only "de" gets the German page; every other language, mapped or not, gets the English one.
      _url = _metaInfos.LocaleAppComponent.CurrentCulture.TwoLetterISOLanguageName == "de" ? GermanUrl : EnglishUrl;
    }

    private void OnOpenPathCommandExecute()
    {
      // "/select," makes explorer open the folder with the log file selected.
      string path = "/select," + _metaInfos.Logger.LogPath;

      // An empty or null log path does nothing.
      if (string.IsNullOrEmpty(_metaInfos.Logger.LogPath))
      {
        return;
      }

      try
      {
        Process.Start("explorer.exe", path);
      }
      catch (Exception ex)
      {
        _metaInfos.Logger.Error(new Exception("file path could not open.", ex), this);
      }
    }

    /// <summary>
    /// Called when the feedback hyperlink is clicked.
    /// </summary>
    private void OnStartFeedbackHyperlinkExecute()
    {
      try
      {
        // Opens the URL through the shell's default handler; failure is only logged as a warning.
        Process.Start(_url);
      }
      catch (Exception ex)
      {
        _metaInfos.Logger.Warning(new Exception("Could not start url", ex), this);
      }
    }

    /// <inheritdoc />
    public override void Refresh()
    {
      base.Refresh();
      // Recomputes the URL for a culture changed since construction before the image name is
      // re-announced.
      DefineFields();
      RaisePropertyChanged(() => CultureImage);
    }

    /// <summary>
    /// Method to register the according commands.
    /// </summary>
    private void RegistCommand()
    {
      // Both commands can always execute.
      StartFeedbackHyperlinkCommand = new DelegateCommand(OnStartFeedbackHyperlinkExecute, () => true);
      OpenPathCommand = new DelegateCommand(OnOpenPathCommandExecute, () => true);
    }
  }
}
