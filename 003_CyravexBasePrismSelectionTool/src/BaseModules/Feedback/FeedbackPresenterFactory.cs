using System;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback.ViewModels;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback
{
  /// <summary>
  /// Represents a feedback presenter factory to create according feedback presenter regarding the current edition.
  /// </summary>
  public class FeedbackPresenterFactory
  {
    /// <summary>
    /// Method to check if the meta informations are valid.
    /// </summary>
    /// <param name="metaInfos">Meta informations to check.</param>
    private static void CheckMetaInfos(FeedbackMetaInfos metaInfos)
    {
      // Each null check throws ArgumentNullException carrying the property name, so the caller
      // learns which service of the meta infos is missing.
      if (metaInfos == null)
      {
        throw new ArgumentNullException("metaInfos");
      }

      if (metaInfos.Messenger == null)
      {
        throw new ArgumentNullException("Messenger");
      }

      if (metaInfos.EditionService == null)
      {
        throw new ArgumentNullException("EditionService");
      }

      if (metaInfos.Logger == null)
      {
        throw new ArgumentNullException("Logger");
      }

      if (metaInfos.LocaleAppComponent == null)
      {
        throw new ArgumentNullException("LocaleAppComponent");
      }

      if (metaInfos.TextProvider == null)
      {
        throw new ArgumentNullException("TextProvider");
      }
    }

    /// <summary>
    /// Method to create an feedback presenter.
    /// </summary>
    /// <param name="metaInfos">The feedback presenter meta informations.</param>
    /// <returns>The according feedback presenter.</returns>
    public static IFeedbackPresenter GetPresenter(FeedbackMetaInfos metaInfos)
    {
      // Validation runs first, so EditionService is known to be non-null when the edition is
      // checked below.
      CheckMetaInfos(metaInfos);

      // The edition decides the presenter: this edition gets the mail-based view model, all others
      // the standard support-link one.
      if (metaInfos.EditionService.IsEghEdition)
      {
        return new EghFeedbackViewModel(metaInfos);
      }

      return new FeedbackViewModel(metaInfos);
    }
  }
}
