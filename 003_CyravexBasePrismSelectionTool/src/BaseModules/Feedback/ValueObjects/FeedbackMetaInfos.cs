using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Text;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback.ValueObjects
{
  /// <summary>
  /// Bundles the services the feedback presenters use; FeedbackPresenterFactory rejects it if any
  /// of the five is null.
  /// </summary>
  public class FeedbackMetaInfos
  {
    /// <summary>
    /// Gets or sets the edition service which is providing edition specific action.
    /// </summary>
    public IEditionsService EditionService { get; set; }

    /// <summary>
    /// Gets or sets the loacal appcomponent.
    /// </summary>
    public ILocaleAppComponent LocaleAppComponent { get; set; }

    /// <summary>
    /// Gets or sets the logger.
    /// </summary>
    public ILogger Logger { get; set; }

    /// <summary>
    /// Gets or sets the messenger.
    /// </summary>
    public IMessenger Messenger { get; set; }

    /// <summary>
    /// Gets or sets the text provider.
    /// </summary>
    public ITextProvider<string> TextProvider { get; set; }
  }
}
