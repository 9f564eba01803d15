using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Mail;
using System.Text;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback.ViewModels
{
  /// <summary>
  /// Feedback presenter for the edition checked in FeedbackPresenterFactory: offers the edition's
  /// feedback addresses as mail drafts and opens the log file.
  /// </summary>
  public class EghFeedbackViewModel : ViewModelBase, IFeedbackPresenter
  {
    private readonly FeedbackMetaInfos _metaInfos;

    /// <summary>
    /// Initializes a new instance of the <see cref="EghFeedbackViewModel"/> class.
    /// </summary>
    /// <param name="metaInfos">The meta informations.</param>
    public EghFeedbackViewModel(FeedbackMetaInfos metaInfos)
    {
      _metaInfos = metaInfos;
      // The command parameter is the feedback address bound to the clicked entry.
      StartFeedbackHyperlinkCommand = new DelegateCommand<string>(OnStartFeedbackHyperlinkCommandExecute);
      OpenPathCommand = new DelegateCommand(OnOpenPathCommandExecute);
    }

    /// <summary>
    /// Gets the edition related feedback email addresses.
    /// </summary>
    public IEnumerable<string> EghFeedbackEmails
    {
      // The addresses come from FeedbackUrls; each one is passed back as the command parameter.
      get { return _metaInfos.EditionService.FeedbackUrls; }
    }

    /// <summary>
    /// Localized feedback text supplied by the edition service.
    /// </summary>
    public string EghFeedbackText
    {
      get { return _metaInfos.EditionService.GetLocalizedFeedbackText(); }
    }

    /// <summary>
    /// Gets or sets the command which shows the log file in the explorer.
    /// </summary>
    public DelegateCommand OpenPathCommand { get; private set; }

    /// <summary>
    /// Gets the command which starts a feedback mail.
    /// </summary>
    public DelegateCommand<string> StartFeedbackHyperlinkCommand { get; }

    private void OnOpenPathCommandExecute()
    {
      // "/select," makes explorer open the containing folder with the log file selected.
      string path = "/select," + _metaInfos.Logger.LogPath;

      // An empty or null log path does nothing rather than opening explorer at its default
      // location.
      if (string.IsNullOrEmpty(_metaInfos.Logger.LogPath))
      {
        return;
      }

      try
      {
        // Failure to start explorer is logged as an error and never reaches the UI.
        Process.Start("explorer.exe", path);
      }
      catch (Exception ex)
      {
        _metaInfos.Logger.Error(new Exception("file path could not open.", ex), this);
      }
    }

    /// <summary>
    /// Called when the feedback command for a specific edition is executed.
    /// </summary>
    /// <param name="feedbackEmail">the feedback email.</param>
    private void OnStartFeedbackHyperlinkCommandExecute(string feedbackEmail)
    {
      try
      {
        // The MailMessage constructor throws for a null, empty or malformed address, which lands
        // in the warning below.
        var msg = new MailMessage("notEmpty@notEmpty.local", feedbackEmail)
        {
          BodyEncoding = Encoding.UTF8,
          Subject = " ",
          Body = string.Empty
        };

        // Nothing is sent from this class; the message is published with ViaMailClient set.
        var sendMessage = new SendMailTechMessage(this, msg) { ViaMailClient = true };
        _metaInfos.Messenger.Publish(sendMessage);
      }
      catch (Exception ex)
      {
        _metaInfos.Logger.Warning(new Exception("Could not send Mail", ex), this);
      }
    }
  }
}
