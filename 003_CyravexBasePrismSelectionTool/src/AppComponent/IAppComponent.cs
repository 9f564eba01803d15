using Cyravex.Base.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using System;

namespace Cyravex.Base.Prism.SelectionTool.AppComponent
{
  /// <summary>
  /// Applikationsspezifischer Teil des TST.
  /// </summary>
  public interface IAppComponent
  {
    /// <summary>
    /// Absoluter Pfad der Anwendung.
    /// </summary>
    string ApplicationPath { get; }

    /// <summary>
    /// File, das beim Start der Applikation aufgemacht/übergeben wurde, oder null.
    /// </summary>
    string StartArgTiaPath { get; }

    /// <summary>
    /// Dateieigenschaften
    /// </summary>
    FileProperties FileProperties { get; }

    /// <summary>
    /// Changed-Event für Dateieigenschaften
    /// </summary>
    event Action FilePropertiesChanged;

    /// <summary>
    /// Startet die AppLibrary 
    /// </summary>
    void Init();

    /// <summary>
    /// Liest einen SolutionGraph ein.
    /// </summary>
    /// <param name="file">
    /// Dateipfad.
    /// </param>
    /// <param name="loadAsSolution">
    /// Gibt an, ob die Datei als Projektlösung geladen werden soll.
    /// </param>
    /// <param name="withoutMlfbConverter">
    /// Gibt an, ob der MlfbConverter eingesetzt werden soll.
    /// </param>
    ISolutionGraph ReadTiaFile(string file, bool loadAsSolution, bool withoutMlfbConverter);
  }
}
