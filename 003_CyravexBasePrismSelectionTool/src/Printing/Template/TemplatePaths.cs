/*
 * Resolves the file path of the selection tool's export template for landscape or portrait output.
 * It prefers a path configured by the current edition and falls back to fixed files under the data
 * folder.
 */
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Prism.SelectionTool.Printing.Template
{
  public static class TemplatePaths
  {
    #region Fields

    private static readonly string TemplateSelectionToolLandscape = $@"{ConfigurationHelper.DataFolderPath}printing\template.docx";
    private static readonly string TemplateSelectionToolPortrait = $@"{ConfigurationHelper.DataFolderPath}printing\templatePortrait.docx";
    public static readonly string TemplatePromotionToolLandscape = $@"{ConfigurationHelper.DataFolderPath}printing\\Templates\\IPC\\template.docx";
    public static readonly string TemplatePromotionToolPortrait = $@"{ConfigurationHelper.DataFolderPath}printing\\Templates\\IPC\\templatePortrait.docx";

    #endregion Fields

    #region Methods

    /// <summary>
    /// Looks up the edition service on each call. An edition path that is null or empty selects the
    /// default; for example, landscape=false with no portrait path gives templatePortrait.docx
    /// under the printing folder.
    /// </summary>
    public static string GetTemplateSelectionTool(bool landscape = true)
    {
      var editionsService = ServiceLocator.Current.GetInstance<IEditionsService>();
      if(landscape)
      {
        return string.IsNullOrEmpty(editionsService.ExportTemplateFilePath)
          ? TemplateSelectionToolLandscape
          : editionsService.ExportTemplateFilePath;
      }

      return string.IsNullOrEmpty(editionsService.ExportPortraitTemplateFilePath)
          ? TemplateSelectionToolPortrait
          : editionsService.ExportPortraitTemplateFilePath;
    }

    #endregion Methods
  }
}
