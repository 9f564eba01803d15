using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq.Expressions;
using Cyravex.Base.Prism.SelectionTool.AppComponent;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense.ValueObjects;
using Cyravex.Base.Settings;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Reflection;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense.ViewModels
{
  /// <summary>
  /// Presenter für die abgesetzte AboutView
  /// </summary>
  public class AboutLicenseViewModel : ViewModelBase, IAboutLicensePresenter
  {
    /// <summary>
    /// Every text, path and service the view model uses comes from this one holder, so each
    /// property used here must be set before the first binding reads it.
    /// </summary>
    private readonly AboutLicenseMetaInfos _metaInfos;

    /// <summary>
    /// Commands are built here and again on Refresh, so a view bound before Refresh keeps the old
    /// command instances.
    /// </summary>
    public AboutLicenseViewModel(AboutLicenseMetaInfos metaInfos)
    {
      _metaInfos = metaInfos;
      
      CreateCommands();
    }

    /// <summary>
    /// Gibt die Anwendungsbeschreibung aus
    /// </summary>
    public string AppCopyright
    {
      get
      {
        return _metaInfos.TextProvider.GetText("License.AppCopyright.Base")+" "+ _metaInfos.AppSettings.CopyrightDate.Year;
      }
    }

    /// <summary>
    /// Gibt den Anwendungstitel aus
    /// </summary>
    public string AppTitle
    {
      get
      {
        return _metaInfos.AppSettings.ApplicationTitle;
      }
    }

    /// <summary>
    /// Gibt den Titel der installierten Edtion aus.
    /// Bei der BasisEdition ist der Editionstitel ein Leerstring.
    /// </summary>
    public string EditionTitle
    {
      // This is an empty string for the base edition; ShowEditionInfo relies on that to hide the
      // edition block.
      get { return _metaInfos.AppSettings.ActualEdition; }
    }

    /// <summary>
    /// Gibt die Version der Anwendung aus
    /// </summary>
    public string AppVersion
    {
      get
      {
        // The version is read from the entry assembly, so it shows the host executable's version
        // rather than this library's.
        return AssemblyHelper.GetEntryAssembly().GetAssemblyVersion();
      }
    }

    /// <summary>
    /// Gibt den Copyrighthinweis aus
    /// </summary>
    public string Disclaimer
    {
      get
      {
        return LicenseFilesHelper.GetDisclaimer();
      }
    }

    /// <summary>
    /// Kennzeichnung von Fremdprodukten
    /// </summary>
    public string ForeignProductDisclaimer
    {
      get { return LicenseFilesHelper.GetForeignProductDisclaimer(); }
    }

    /// <summary>
    ///  Link-ähnlichen Hinweis auszugeben, über den die HTML-Datei LegalNotice.htm geöffnet wird.
    /// </summary>
    public string LegalNoticeDisclaimer
    {
      get { return LicenseFilesHelper.GetLegalNoticeDisclaimer(); }
    }

    /// <summary>
    /// Gibt das DelegateCommand für Öffnen der HTML Datei zurück
    /// </summary>
    public DelegateCommand OpenLicenseFileHtmCommand { get; set; }

		/// <summary>
		/// Gibt das DelegateCommand für das Öffnen der Release Note PDF zurück
		/// </summary>
    public DelegateCommand OpenReleaseNoteFilePdfCommand { get; set; }

    /// <summary>
    /// Gibt den Zustimmungsstatus zurück
    /// </summary>
    public bool ProtestUserProfiling
    {
      get
      {
        // The bound value is the declined flag, so true means the user objects to profiling.
        return _metaInfos.AppSettings.PrivacyPolicyDeclined;  
      }
      set
      {
        // The setting is stored first so that the statistics event below reports the new value.
        _metaInfos.AppSettings.PrivacyPolicyDeclined = value;
        var kvp = new KeyValuePair<string, string>("Mode", _metaInfos.AppSettings.PrivacyPolicyDeclined.ToString());
        // The statistics call is not awaited; the property change is raised whether or not the
        // record succeeds.
        _metaInfos.StatisticsService.RecordAsync(StatisticsEventIds.AppListStatisticsSetting, kvp, null, null);
        RaisePropertyChanged(() => ProtestUserProfiling);
      }
    }
		
    /// <summary>
    /// Gibt die NutzungsbedingungenHTML-Datei
    /// </summary>
    public string SecurityDisclaimer
    {
      get { return LicenseFilesHelper.GetSecurityDisclaimer(); }
    }

    /// <summary>
    /// Gibt true zurück, wenn eine Edition installiert ist
    /// </summary>
    public bool ShowEditionInfo
    {
      // An edition counts as installed only when its title is neither null nor empty.
      get { return !string.IsNullOrEmpty(_metaInfos.AppSettings.ActualEdition); }
    }

    /// <summary>
    /// Gibt true zurück, wenn auch das Siemenslogo angezeigt werden soll.
    /// </summary>
    public bool ShowSiemensLogo
    {
      // The logo is hidden only for the edition the editions service reports as IsEghEdition.
      get { return !_metaInfos.EditionsService.IsEghEdition;}
    }

    /// <summary>
    /// Erzeugt Commands.
    /// </summary>
    private void CreateCommands()
    {
      // Both commands have no CanExecute predicate, so they are always enabled.
      OpenLicenseFileHtmCommand= new DelegateCommand(OnOpenLicenseFileHtmCommandExecute);
      OpenReleaseNoteFilePdfCommand = new DelegateCommand(OnOpenReleaseNoteFilePdfCommand);
    }

    /// <summary>
    /// Öffnet die Htm-Datei.
    /// </summary>
    protected void OnOpenLicenseFileHtmCommandExecute()
    {
      // Both paths stay null when the directory is empty or has no matching .htm file, and then
      // nothing is opened.
      string licenseFilePath = null;
      string licenseFileEnPath = null;
      // The culture name must have at least two characters, or Substring throws; for example
      // "de-DE" gives "de".
      string cultureDescriptor = _metaInfos.LocaleAppComponent.CurrentCulture.Name.Substring(0,2).ToLower();

      var directoryToAccess = System.IO.Path.GetDirectoryName(AssemblyHelper.GetEntryAssembly().Location);
      if (!String.IsNullOrEmpty(directoryToAccess))
      {
        // Only the top level of the entry assembly's directory is searched, and the files come
        // back in whatever order the file system gives.
        var files = System.IO.Directory.EnumerateFiles(directoryToAccess, "*.htm");
        foreach (var file in files)
        {
          var fileInfo = new System.IO.FileInfo(file);
          // This is a plain substring match, so any .htm name that contains "en" anywhere counts
          // as the English file.
          if (fileInfo.Name.ToLower().Contains("en"))
            licenseFileEnPath = file;

          // A later match overwrites an earlier one, so with several matching files the last one
          // enumerated wins.
          if (fileInfo.Name.ToLower().Contains(cultureDescriptor))
            licenseFilePath = file;

          // English is the fallback only while no culture match has been seen yet; a later culture
          // match still replaces it.
          if (String.IsNullOrEmpty(licenseFilePath) && !String.IsNullOrEmpty(licenseFileEnPath))
              licenseFilePath = licenseFileEnPath;                 
        }
      }

      if (!String.IsNullOrEmpty(licenseFilePath))
      {
        try
        {
          // The file is handed to the shell, so it opens in whatever program is associated with
          // .htm.
          Process.Start(licenseFilePath);
        }
        catch (AboutLicenseException exception)
        {
          _metaInfos.Logger.Info(exception, this);
          try
          {
            // If opening the file fails, the containing folder is opened instead.
            Process.Start(System.IO.Directory.GetParent(licenseFilePath).FullName);
          }
          catch (AboutLicenseException exception2)
          {
            _metaInfos.Logger.Info(exception2, this);
          }
        }
      }
    }

		/// <summary>
		/// Öffnet die Release Notes Pdf-Datei.
		/// </summary>
    protected void OnOpenReleaseNoteFilePdfCommand()
    {
      string releaseNoteFilePath;
      // Only "de" picks the German PDF; every other culture gets the English one.
      string cultureDescriptor = _metaInfos.LocaleAppComponent.CurrentCulture.Name.Substring(0, 2).ToLower();

      if (cultureDescriptor == "de")
        releaseNoteFilePath = _metaInfos.ProductService.GetImagePath(".\\", "Release_Notes_TIA_Selection_Tool_de.pdf");
      else
        releaseNoteFilePath = _metaInfos.ProductService.GetImagePath(".\\", "Release_Notes_TIA_Selection_Tool_en.pdf");

      if (!String.IsNullOrEmpty(releaseNoteFilePath))
      {
        try
        {
          Process.Start(releaseNoteFilePath);
        }
        catch (AboutLicenseException exception)
        {
          _metaInfos.Logger.Info(exception, this);
          try
          {
            Process.Start(System.IO.Directory.GetParent(releaseNoteFilePath).FullName);
          }
          catch (AboutLicenseException exception2)
          {
            _metaInfos.Logger.Info(exception2, this);
          }
        }
      }
    }

    /// <summary>
    /// Recreating the commands here makes the view pick up new command instances on refresh.
    /// </summary>
    public override void Refresh()
    {
      base.Refresh();
			// 1st: Really ugly workaround for automatically update view (DelegateCommand CanExecute())
			CreateCommands();
    }

  	/// <summary>
  	/// The commands are cleared before the base reset, so bindings see null until Refresh or the
  	/// constructor creates them again.
  	/// </summary>
  	public override void Reset()
  	{
  		OpenLicenseFileHtmCommand = null;
			OpenReleaseNoteFilePdfCommand = null;
			base.Reset();
  	}
  }
}
