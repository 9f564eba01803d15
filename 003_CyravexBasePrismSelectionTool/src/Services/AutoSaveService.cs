/*
 * Keeps a periodic backup of the solution graph in a .tia file named after a GUID fixed per
 * service instance, inside an AutoSave folder beside the per-user configuration file. Saving is
 * driven by the rule engine's violation event. After Start sets the active flag, a save runs when
 * a rule pass reports no violations and at least 30 seconds have passed since the previous save. A
 * non-autosave file save or a file close deletes this instance's backup. GetAutoSaveDocuments
 * lists every other .tia file in that folder.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using Cyravex.Base.AppComponents.Rules;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.DesignPatterns;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Rule;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Prism.SelectionTool.Services
{
    public class AutoSaveService : IAutoSaveService
    {
        private const string AutoSaveDirectory = "AutoSave";
        /// <summary>
        /// Minimum gap between two autosaves: 30000 ms, that is 30 seconds.
        /// </summary>
        private const int WaitTimeInMs = 30000;
        /// <summary>
        /// Fixed for the lifetime of the instance, so every autosave targets the same file path.
        /// </summary>
        private readonly string _guid;
        private readonly IPersistenceProvider _persistenceProvider;
        private string _autoSaveDirectoryPath;
        private bool _isActiv;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first qualifying event saves at once.
        /// </summary>
        private DateTime _lastSaveTime;

        public AutoSaveService(IViolationReceiver violationReceiver, IPersistenceProvider persistenceProvider)
        {
            _persistenceProvider = persistenceProvider;
            ServiceLocator.Current.GetInstance<IMessenger>().Subscribe<FileSaveTechMessage>(OnFileSave);
            ServiceLocator.Current.GetInstance<IMessenger>().Subscribe<FileCloseTechMessage>(OnFileClose);

            violationReceiver.RuleConstraintViolationsRaised += RuleConstraintViolationsRaised;

            _guid = Guid.NewGuid().ToString();
        }

        #region IAutoSaveService Members

        public event Action AutoSaveDocumentsChanged;

        /// <summary>
        /// A missing folder gives an empty list. Otherwise the top-level .tia files are returned
        /// lazily, without this instance's own backup.
        /// </summary>
        public IEnumerable<string> GetAutoSaveDocuments()
        {
            if (string.IsNullOrEmpty(AutoSaveDirectoryPath) || !Directory.Exists(AutoSaveDirectoryPath))
            {
                return new List<string>();
            }

            var documents = Directory.EnumerateFiles(AutoSaveDirectoryPath, "*.tia", System.IO.SearchOption.TopDirectoryOnly);
            var currentFile = GetCurrentFilePath();
            return documents.Where(file => file != currentFile);
        }

        /// <summary>
        /// Deletes only paths that exist and then raises AutoSaveDocumentsChanged, even when
        /// nothing was deleted. A null array throws.
        /// </summary>
        public void RemoveAutoSaveDocument(params string[] documents)
        {
            if (documents == null)
            {
                throw new ArgumentNullException(nameof(documents));
            }

            foreach (var document in documents.Where(File.Exists))
            {
                File.Delete(document);
            }

            AutoSaveDocumentsChanged?.Invoke();
        }

        public void Start()
        {
            _isActiv = true;
        }

        public void Stop()
        {
            _isActiv = false;
        }

        /// <summary>
        /// Resolved from the folder of the per-user configuration file and kept once found. It is
        /// null when that folder has no name, and then the lookup runs again on the next access.
        /// </summary>
        private string AutoSaveDirectoryPath
        {
            get
            {
                if (!string.IsNullOrEmpty(_autoSaveDirectoryPath))
                {
                    return _autoSaveDirectoryPath;
                }

                var configPath = new FileInfo(ConfigurationManager
                                                  .OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath);
                var directory = configPath.DirectoryName;
                if (string.IsNullOrEmpty(directory))
                {
                    return null;
                }
                var autoSaveDirectoryPath = Path.Combine(directory, AutoSaveDirectory);
                _autoSaveDirectoryPath = autoSaveDirectoryPath;
                return autoSaveDirectoryPath;
            }
        }

        private void DeleteAutoSaveFile()
        {
            var autoSavepath = GetCurrentFilePath();
            if (string.IsNullOrEmpty(autoSavepath))
            {
                return;
            }

            this.RemoveAutoSaveDocument(autoSavepath);
        }

        private string GetCurrentFilePath()
        {
            if (string.IsNullOrEmpty(AutoSaveDirectoryPath))
            {
                return null;
            }

            return Path.Combine(AutoSaveDirectoryPath, _guid + ".tia");
        }

        private void OnFileClose(FileCloseTechMessage fileCloseTechMessage)
        {
            this.DeleteAutoSaveFile();
        }

        private void OnFileSave(FileSaveTechMessage fileSaveTechMessage)
        {
            // Saves flagged as autosave keep the backup; only other saves delete it.
            if (fileSaveTechMessage.IsAutoSave)
            {
                return;
            }

            this.DeleteAutoSaveFile();
        }

        /// <summary>
        /// Example: clean passes at 0 s and 20 s save only once, at 0 s, and a clean pass at 31 s
        /// saves again. A pass with violations skips the save without touching the timer.
        /// </summary>
        private void RuleConstraintViolationsRaised(IEnumerable<RuleConstraintViolation> violations)
        {
            if (violations.Any())
            {
                return;
            }

            if (!_isActiv)
            {
                return;
            }

            var time = DateTime.Now;
            if ((time - _lastSaveTime).TotalMilliseconds < WaitTimeInMs)
            {
                return;
            }

            Save();
            // The time is recorded only after Save returns, so a save that throws leaves the
            // previous time in place.
            _lastSaveTime = time;
        }

        private void Save()
        {
            if (string.IsNullOrEmpty(AutoSaveDirectoryPath))
            {
                ServiceLocator.Current.GetInstance<ILogger>().Warning(@"Autosave-Directory not found", this);
                return;
            }

            if (!Directory.Exists(AutoSaveDirectoryPath))
            {
                Directory.CreateDirectory(AutoSaveDirectoryPath);
            }

            var path = GetCurrentFilePath();
            // The output path must be set before Save(stream), so that the provider writes to this
            // instance's file.
            _persistenceProvider.SetOutputMedium(path);

            using (var stream = new MemoryStream())
            {
                var saveCommand = new FileSaveCommand();

                saveCommand.SolutionStream = stream;
                saveCommand.GraphToSave = ServiceLocator.Current.GetInstance<ISolutionGraph>();
                // The command receives the memory stream and the solution graph; the stream is
                // then passed to the provider for writing.
                saveCommand.Execute(null);

                _persistenceProvider.Save(stream);

                AutoSaveDocumentsChanged?.Invoke();
            }
        }

        #endregion
    }
}
