namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense.Core
{
	/// <summary>
	/// Release Note PDF Datei
	/// </summary>
	public static class ReleaseNoteFiles
	{
    /// <summary>
    /// Verzeichnis
    /// </summary>
    public const string Path          = @".\";

		/// <summary>
		/// Dateiname der Release Note PDF Datei (deutsch)
		/// </summary>
		public const string GermanPdf = "Release_Notes_TIA_Selection_Tool_de.pdf";

    /// <summary>
    /// Dateiname der Release Note PDF Datei (englisch)
    /// </summary>
    public const string EnglishPdf = "Release_Notes_TIA_Selection_Tool_en.pdf";
  }
}
