/*
 * Builds the localized legal texts for the about and license views. Each public method resolves
 * ITextAppComponent through ServiceLocator.Current on every call and looks up fixed text keys.
 * GetDisclaimer joins three texts; the other methods return the text of a single key.
 */
using Cyravex.Base.Text;
using Cyravex.ServiceLocation;
using System;
using System.Linq;
using System.Text;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense.Core
{
  public static class LicenseFilesHelper
  {
    /// <summary>
    /// These constants are text keys handed to GetText, not file names, and the returned text
    /// depends on the active text component.
    /// </summary>
    private const string Disclaimer2          = "PDF.EXP.DIS2";
    private const string Disclaimer3          = "PDF.EXP.DIS3";
    private const string Disclaimer4          = "PDF.EXP.DIS4";
    private const string Disclaimer6          = "PDF.EXP.DISsecurity";
    private const string Disclaimer7          = "PDF.EXP.ForeignProduct";
    private const string Disclaimer8          = "About.Tst.LegalNotice.Protections";

    public const string Path = @"\";

    /// <summary>
    /// Gibt den Copyrighthinweis aus
    /// </summary>
    public static string GetDisclaimer()
    {
      var textProvider = ServiceLocator.Current.GetInstance<ITextAppComponent>();

      var sb = new StringBuilder();
      // The texts for DIS2, DIS3 and DIS4 are separated by Environment.NewLine with no trailing
      // break, so texts "A", "B" and "C" become "A", newline, "B", newline, "C".
      sb.Append(textProvider.GetText(Disclaimer2));
      sb.Append(Environment.NewLine);
      sb.Append(textProvider.GetText(Disclaimer3));
      sb.Append(Environment.NewLine);
      sb.Append(textProvider.GetText(Disclaimer4));
      return sb.ToString();
    }
    /// <summary>
    /// Kennzeichnung von Fremdprodukten
    /// </summary>
    public static string GetForeignProductDisclaimer()
    {
      return ServiceLocator.Current.GetInstance<ITextAppComponent>().GetText(Disclaimer7);
    }

    /// <summary>
    /// Ausgabe des Textes für den LegalNotice-Link
    /// </summary>
    public static string GetLegalNoticeDisclaimer()
    {
      return ServiceLocator.Current.GetInstance<ITextAppComponent>().GetText(Disclaimer8);
    }
    
    /// <summary>
    /// NutzungsbedingungenHTML-Datei
    /// </summary>
    public static string GetSecurityDisclaimer()
    {
      return ServiceLocator.Current.GetInstance<ITextAppComponent>().GetText(Disclaimer6);
    }
  }
}
