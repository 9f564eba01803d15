/*
 * Lets the user hand a device's configuration to an externally installed sizer program and read
 * the result back into the solution. Refresh finds the sizer in the Windows uninstall registry and
 * stores its executable path, version and key in fields that the enabling properties and the start
 * command read. The start command writes a configuration into a temporary project file, starts the
 * sizer with it, then unpacks and deserializes that file and adds its devices and articles to the
 * device's project. Reset drops both commands and Refresh recreates them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Services;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.IO.Zip;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Product.SizerConfigurator.Helpers;
using Cyravex.Talnedor.Product.SizerConfigurator.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Win32;
using ModuleViewModelBase = Cyravex.Base.Windows.Prism.ModuleViewModelBase;

namespace Cyravex.Talnedor.Product.SizerConfigurator.ViewModels
{
    public class SizerConfiguratorViewModel : ModuleViewModelBase
    {
        public const string ApplicationModuleName = "SizerConfigurator";
        private readonly SizerConfiguratorModel _sizerModel;
        private string _installLocation;
        private string _sizerConfiguration;
        private string _sizerPath;
        private string _sizerRegistryKey;
        private double _sizerVersion;


        public SizerConfiguratorViewModel(SizerConfiguratorModel sizerModel)
          : base("SizerConfigurator")
        {
            _sizerModel = sizerModel;
        }

        /// <summary>
        /// Enabled only when the version check passes and no start parameter contains the
        /// industry-configuration marker. When there are no start parameters at all, the version
        /// check alone decides.
        /// </summary>
        public bool IsSizerEnabled {
            get 
            {
                if (_sizerModel.AppSetting.StartParameter == null)
                {
                    return IsSizerInCorrectVersion;
                }
                bool hasAllStartParametrer = _sizerModel.AppSetting.StartParameter.Any(item => item.Contains("siemensindustryconfiguration"));
                return IsSizerInCorrectVersion && !hasAllStartParametrer;
            }
        }
        
        public bool IsSizerInCorrectVersion
        {
            get 
            {
                // Example: with an existing executable, a registry version of 3.12 gives false and
                // 3.13 gives true. The file's existence is rechecked on disk every time this is
                // read.
                if (string.IsNullOrEmpty(_sizerPath) || !File.Exists(_sizerPath) || _sizerVersion < SizerConstants.MinimalSizerVersion)
                {
                    return false;
                }
                return true;
            }
        }

        public bool IsSizerInstalled
        {
            get
            {
                // Returns true exactly when the path is empty or no file exists there.
                if (string.IsNullOrEmpty(_sizerPath) || !File.Exists(_sizerPath))
                {
                    return true;
                }
                return false;
            }
        }

        public bool SizerWithNetworkConnection
        {
            get { return SizerHelper.IsSizerWithNetworkConnection(_sizerModel.SolutionGraph, _sizerModel.StateMachineClientBusiness); }
        }

        public DelegateCommand StartSizerConfigCommand { get; private set; }

        public DelegateCommand StartSizerHyperlinkCommand { get; private set; }

        /// <summary>
        /// A configuration string already stored on the device wins. Only when that property is
        /// missing or is not a string are the basis XML and zip built in the temporary folder and
        /// their encrypted form used. The start command then writes out whatever ends up in
        /// _sizerConfiguration.
        /// </summary>
        private void CreateAndSetSizerBasisConfiguration(IGraphElement device, string tempFolderPath)
        {
            _sizerConfiguration = device.GetProperty(SizerConstants.SizerConfiguration) as string;
            if (_sizerConfiguration != null)
            {
                return;
            }
            SizerHelper.CreateBasisSizerConfigurationXml(tempFolderPath, _sizerModel.AppSetting);
            SizerHelper.CreateSizerBasisConfigurationZip(tempFolderPath, _sizerModel.ZipService);
            _sizerConfiguration = SizerHelper.GetEncryptedBasisSizerConfiguration(tempFolderPath);
        }

        /// <summary>
        /// The key's own InstallLocation wins unless it is empty, in which case the location
        /// remembered from an earlier Database entry is used. Example: cached C:\A with key value
        /// c:\a match ignoring case and give C:\A; cached C:\A with key value C:\B gives C:\B; an
        /// empty key value gives C:\A.
        /// </summary>
        private string GetInstallLocation(RegistryKey productKey)
        {
            var installLocation = Convert.ToString(productKey.GetValue(SizerConstants.InstallLocation));
            if (string.IsNullOrEmpty(_installLocation))
            {
                return installLocation;
            }
            if (string.IsNullOrEmpty(installLocation))
            {
                return _installLocation;
            }
            if (_installLocation.Equals(installLocation, StringComparison.InvariantCultureIgnoreCase))
            {
                return _installLocation;
            }
            return installLocation;
        }

        private Tuple<Device, Business.SelectionTool.Model.Project> GetSizerDeviceAndProject(Device sizerDevice)
        {
            Business.SelectionTool.Model.Project selectedProject = _sizerModel.SolutionGraph.GetProject(sizerDevice);
            return new Tuple<Device, Business.SelectionTool.Model.Project>(sizerDevice, selectedProject);
        }

        private string GetSizerExePath()
        {
            // The dialog result is ignored and FileName is returned as it is; the caller then
            // rejects an empty or missing path.
            var fileDialog = _sizerModel.DialogService.CreateOpenFileDialog("exe", string.Empty);
            fileDialog.ShowDialog();
            return fileDialog.FileName;
        }

        private static bool OnStartSizeConfigCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Runs the sizer round trip in a fixed order: locate the executable, find the sizer
        /// device, prepare the configuration, write the project file, start the sizer, then read
        /// the file back. Any step that reports failure ends the command silently, and nothing is
        /// added to the solution.
        /// </summary>
        private void OnStartSizerConfigExecute()
        {
            // The user is asked to pick the executable only when the registry path does not exist.
            // The chosen path stays in _sizerPath for later runs.
            if (!File.Exists(_sizerPath))
            {
                _sizerPath = GetSizerExePath();
            }
            if (string.IsNullOrEmpty(_sizerPath) || !File.Exists(_sizerPath))
            {
                return;
            }
            var tempFolderPath = SizerHelper.CreateAndGetTempFolder();
            Device sizerDevice = SizerHelper.GetSizerDeviceProject(_sizerModel.SolutionGraph, _sizerModel.StateMachineClientBusiness, false);
            if (sizerDevice == null)
            {
                return;
            }
            CreateAndSetSizerBasisConfiguration(sizerDevice, tempFolderPath);
            // The project file is named after the device: a device named Pump1 gives Pump1.sztst
            // in the temporary folder. The same path is passed to the start, unpack and
            // deserialize steps.
            string sizerProjectPath = Path.Combine(tempFolderPath, sizerDevice.Name + SizerConstants.Extension);
            //write config to sizer-project-file
            if (!SizerHelper.DecodeConfigurationToSizerProject(sizerProjectPath, _sizerConfiguration)) 
            {
                return;
            }
            // This statistics call, with an empty article list, marks the launch; the last call
            // reports the articles that came back.
            SizerHelper.SetSizerStats(_sizerModel.StatisticService, true, new List<Article>());
            
            if (!SizerHelper.StartSizer(SizerHelper.GetSizerInfo(sizerProjectPath, _sizerPath))) 
            {
                return;
            }
            if (!SizerHelper.UnpackConfigurationFile(sizerProjectPath, _sizerModel.ZipService))
            {
                return;
            }
            ISolutionGraph loadedSolutionGraph = SizerHelper.DeserializeConfigurationFile(sizerProjectPath, _sizerModel.IndustryConfigurationService);
            if (loadedSolutionGraph == null)
            {
                return;
            }
            Tuple<Device, Business.SelectionTool.Model.Project> selectedSizerDeviceAndProject = GetSizerDeviceAndProject(sizerDevice);
            SizerHelper.CreateDevicesAndArticlesInSolution(loadedSolutionGraph, sizerProjectPath, selectedSizerDeviceAndProject);
            // The temporary folder is removed only here, after the loaded content has been placed
            // in the solution.
            SizerHelper.ClearAndDeleteFolder(tempFolderPath);
            SizerHelper.SetSizerStats(_sizerModel.StatisticService, false, loadedSolutionGraph.GetIdentifiables<Article>());
        }
       
        private static bool OnStartSizerHyperlinkCanExecute()
        {
            return true;
        }

        private void OnStartSizerHyperlinkExecute()
        {
            try
            {
                // A German UI culture opens the German page; every other culture gets the English
                // one.
                Process.Start(_sizerModel.LocaleAppComponent.CurrentCulture.TwoLetterISOLanguageName == "de"
                  ? "http://www.drive-sizer.example/de/sizer.aspx"
                  : "http://www.drive-sizer.example/en/sizer.aspx");
            }
            catch (Exception ex)
            {
                // A failed launch is logged as a warning and not rethrown.
                _sizerModel.Logger.Warning(new Exception("Could not start url", ex), this);
            }
        }


        /// <summary>
        /// The module calls this each time it is selected, so every selection rescans the registry,
        /// replaces both commands with new instances and records another launch statistics event.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            SetSizerInfoFromRegistry(SizerConstants.RegistryKeyWin64);
            // A path found under the first key, or still held from an earlier refresh, skips the
            // second scan.
            if (string.IsNullOrEmpty(_sizerPath))
            {
              SetSizerInfoFromRegistry(SizerConstants.RegistryKeyWin32);
            }
            RaisePropertyChanged(() => SizerWithNetworkConnection);
            RegistCommands();
            var statisticsData = new Dictionary<string, string> { { "Source", "SIZER3" } };
            _sizerModel.StatisticService.RecordAsync(Business.GlobalConstants.StatisticsEventIds.SizerConfigLaunch, statisticsData);
        }

        private void RegistCommands()
    {
      StartSizerConfigCommand = new DelegateCommand(OnStartSizerConfigExecute, OnStartSizeConfigCanExecute);
      StartSizerHyperlinkCommand = new DelegateCommand(OnStartSizerHyperlinkExecute, OnStartSizerHyperlinkCanExecute);
    }


        public override void Reset()
        {
            base.Reset();
            UnregistCommands();
        }

        /// <summary>
        /// This only turns nulls into empty strings; values found by an earlier scan are kept.
        /// </summary>
        private void ResetPathAndRegistryKey()
        {
            if (_sizerRegistryKey == null)
            {
                _sizerRegistryKey = string.Empty;
            }
            if (_sizerPath == null)
            {
                _sizerPath = string.Empty;
            }
        }


        private void SetSizerInfoFromRegistry(string key)
        {
            // A missing key yields null and the scan is skipped; for example, the Wow6432Node
            // branch does not exist on 32-bit Windows.
            var localMachineSubKeys = Registry.LocalMachine.OpenSubKey(key);
            if (localMachineSubKeys == null)
            {
                return;
            }
            _sizerModel.Logger.Warning("Start: Reading registry.", this);
            // The query is lazy, so each subkey is opened only when the loop reaches it, and keys
            // after the first accepted one are never opened.
            var productKeys = from String keyName in localMachineSubKeys.GetSubKeyNames()
                      select localMachineSubKeys.OpenSubKey(keyName);

            // Enumeration order matters, because only a Database entry seen earlier can supply the
            // fallback install location.
            foreach (var productKey in productKeys.Where(productKey => productKey != null))
            {
              ResetPathAndRegistryKey();
              if (TryInitializeSizerFields(productKey))
              {
                break;
              }
            }
        }

        private bool TryInitializeSizerFields(RegistryKey productKey)
        {
            try
            {
                // Convert.ToString turns a missing value into an empty string, so an entry without
                // a DisplayName fails the contains test instead of throwing.
                var displayName = Convert.ToString(productKey.GetValue(SizerConstants.DisplayName)).ToUpper();
                if (!displayName.Contains(SizerConstants.Sizer.ToUpper()))
                {
                    return false;
                }
                // Only use SIZER for configuration and not SIZER Database
                if (displayName.Contains(SizerConstants.Database.ToUpper()))
                {
                    // The Database entry itself is rejected, but its install location is
                    // remembered for GetInstallLocation on the entries checked after it.
                    _installLocation = Convert.ToString(productKey.GetValue(SizerConstants.InstallLocation));
                    return false;
                }

                var displayVersion = Convert.ToString(productKey.GetValue(SizerConstants.DisplayVersion));
                if (string.IsNullOrEmpty(displayVersion))
                {
                    _sizerModel.Logger.Warning("Product-Version is empty", this);
                    return false;
                }

                var installLocation = GetInstallLocation(productKey);
                if (string.IsNullOrEmpty(installLocation))
                {
                    _sizerModel.Logger.Warning("Install-Location is empty", this);
                    return false;
                }
                // Path, key and version are set only after every check has passed, so a rejected
                // entry leaves them as they were.
                _sizerRegistryKey = productKey.Name;
                _sizerPath = Path.Combine(installLocation, SizerConstants.SizerExePath);
                _sizerVersion = SizerHelper.GetSizerVersion(displayVersion);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception while reading an entry is logged together with the values held so
                // far, and the entry counts as not found, so the scan moves on to the next key.
                _sizerModel.Logger.Error(new Exception(" Sizer entry in Windows Registry is corrupted", ex), this);
                _sizerModel.Logger.Warning(string.Format("Sizer found in registry under key: {0}, Sizer.exe found under {1},", _sizerRegistryKey, _sizerPath) +
                    string.Format("Sizer-Version from registry is {0}", _sizerVersion), this);
            }
            return false;
        }

        private void UnregistCommands()
        {
            StartSizerConfigCommand = null;
            StartSizerHyperlinkCommand = null;
        }
    }
}
