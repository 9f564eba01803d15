/*
 * Contract for a configuration option area that can be reset and announces when its configuration
 * popup has run.
 */
using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions
{
  public interface IConfigurationOptionArea
  {
    #region Events
    #region Public Events
    event Action ConfigurationPopupPerformed;
    #endregion Public Events
    #endregion Events
    #region Public Methods
    void Reset();
    #endregion Public Methods
  }
}
