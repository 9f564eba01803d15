/*
 * Disposable feedback presenter contract that exposes only a refresh.
 */
using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Feedback
{
  public interface IFeedbackPresenter: IDisposable
  {
    #region Public Methods

    void Refresh();

    #endregion Public Methods
  }
}
