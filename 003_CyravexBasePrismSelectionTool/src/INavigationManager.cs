using System.Collections.Generic;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool
{
  /// <summary>
  /// Stellt Funktionaliät für die Verwaltung der einzelnen <see cref="ViewModelBase"/>s,
  /// die in der Shell innerhalb eines Tabs präsentiert werden zur Verfügung.
  /// </summary>
  public interface INavigationManager
  {
    #region Public Methods
    /// <summary>
    /// Returns the name under which a module was registered with RegisterModule.
    /// </summary>
    string GetModuleName(ViewModelBase appModule);
    List<string> GetModuleNames();
    /// <summary>
    /// The reverse of GetModuleName: it gives the view model registered under a name.
    /// </summary>
    ViewModelBase GetViewModelForModule(string appName);

    /// <summary>
    /// Fügt die Datencontexte der an der anwendung teilnehmenden Application Modules der Shell
    /// zur Verfügung. Die einzelnen Datencontexte werden anhand ihrer Namen, mit denen
    /// die Visual Elemente der Einstellungen versehen sind an die Shell gebunden.
    ///
    /// Die Navigation zu den einzelnen Einstellungsmoduls wird hier noch nicht angestoßen.
    /// </summary>
    /// <param name="appName">
    /// Der Name des Application Module, wird gleichzeitig als Navigationsziel verwendet.
    /// </param>
    /// <param name="appModule">
    /// Datencontext des Application Modules, der zum Einstellungsmodul gemacht wird.
    /// </param>
    void RegisterModule(string appName, ViewModelBase appModule);
    /// <summary>
    /// Tells whether the portal is active.
    /// </summary>
    bool IsPortalActive();
    #endregion Public Methods
  }
}
