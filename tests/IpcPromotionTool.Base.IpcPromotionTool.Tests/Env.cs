using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.IO;
using Business.ProductDefinition.Extension.Factories;
using Business.ProductDefinition.Extension.Helper;
using Business.ProductDefinition.Extension.Structure;
using Cyravex;
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Cache;
using Cyravex.ComponentModel;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Globalization;
using Cyravex.IO;
using Cyravex.ServiceLocation;
using Cyravex.Transaction;
using IpcPromotionTool.Base.IpcPromotionTool.Services;
using IpcPromotionTool.Base.IpcPromotionTool.Settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IpcPromotionTool.Base.IpcPromotionTool.Tests
{
    /// <summary>
    /// Stand-ins for what the application provides: the container behind the service locator, the
    /// change tracking service, the text cache, the locale, the text database and the settings.
    /// </summary>
    internal sealed class Env : IServiceLocator, IChangeSetChangeTrackingService, ICacheAppComponent, ILocaleAppComponent, ILocaleTextService
    {
        public readonly IChangeSetGraph Graph = BusinessFactory.CreateGraph();
        public readonly Settings Settings = new Settings();
        private TextService _textService;

        public Env()
        {
            ChangeSetHelper.SetChangeSet(Graph, BusinessFactory.CreateChangeSet("cs"));
            Manager.Transaction = new TransactionManager<TransactionContext, IEnumerable<object>>()
                .CreateTransaction(new TransactionFactory(), new XGraphRecordingStrategy());
            ServiceLocator.SetAction(() => this);
        }

        /// <summary>Writes the two text files and builds the service, which loads them.</summary>
        public TextService Texts(string productXml, string programXml)
        {
            Settings.ProductTextTranslationPath = Write(productXml);
            Settings.ProgramTextTranslationPath = Write(programXml);
            return _textService = new TextService(Settings, this, Graph, this, new CsvService(), new TextAppComponent(this, this));
        }

        public static string Write(string content)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, content);
            return path;
        }

        public ChangeTrackingManager<TransactionContext, IEnumerable<object>> Manager { get; } = new ChangeTrackingManager<TransactionContext, IEnumerable<object>>();
        public ICache<string, object> CommercialDataCache => null;
        public ICache<TextKey, string> IpcTextCache { get; } = new Cache<TextKey, string>();
        public CultureInfo CurrentCulture { get; set; } = new CultureInfo("en");
        public CultureInfo CurrentCulturePreview { get; set; }
        public CultureInfo FallbackCulture => null;
        public IEnumerable<CultureInfo> InstalledCultures => null;
        public IEnumerable<CultureInfo> SupportedCultures => null;
        public IEnumerable<CultureInfo> SupportedCulturesPreview { get; } = new[] { new CultureInfo("de"), new CultureInfo("en") };
        public void SetCurrentCultureFromSystem() { throw new NotSupportedException(); }
        public void SetCurrentCulturePreviewFromSystem() { throw new NotSupportedException(); }
        public event Action<CultureInfo> CultureChanged;
        public event Action<CultureInfo> CultureChanging;

        /// <summary>Every text id stands for itself.</summary>
        public string GetText(string textId, CultureInfo cultureInfo, EditionsFilterMode editionsFilterMode = EditionsFilterMode.Use) { return textId; }

        public object GetInstance(Type serviceType)
        {
            if (serviceType == typeof(IChangeSetGraph)) return Graph;
            if (serviceType == typeof(ITextService)) return _textService;
            if (serviceType == typeof(IAppSettings)) return Settings;
            return serviceType.IsInstanceOfType(this) ? this : null;
        }

        public TService GetInstance<TService>() { return (TService)GetInstance(typeof(TService)); }
        public object GetService(Type serviceType) { return GetInstance(serviceType); }
        public object GetInstance(Type serviceType, string key) { throw new NotSupportedException(); }
        public TService GetInstance<TService>(string key) { throw new NotSupportedException(); }
        public TService TryGetInstance<TService>() { throw new NotSupportedException(); }
        public TService TryGetInstance<TService>(string key) { throw new NotSupportedException(); }
        public IEnumerable<object> GetAllInstances(Type serviceType) { throw new NotSupportedException(); }
        public IEnumerable<TService> GetAllInstances<TService>() { throw new NotSupportedException(); }
    }

    internal sealed class Settings : IAppSettings
    {
        public IEnumerable<string> ChangeSetFiles => null;
        public DateTime CopyrightDate => DateTime.MinValue;
        public string DeploymentPath { get; set; }
        public string DeveloperProgramTextTranslationPath => null;
        public string LanguagePreview { get; set; }
        public string ProductTextTranslationPath { get; set; }
        public string ProgramTextTranslationPath { get; set; }
        public string IpcCapdFilePath { get; set; }
        public bool IsHeadquaterVersion { get; set; }
        public string AppVersion => null;
        public string DeviceId { get; set; }
        public string Language { get; set; }
        public string OrderListGrouping { get; set; }
        public string OrderListSortDirection { get; set; }
        public string OrderListSorting { get; set; }
        public bool PrivacyPolicyDeclined { get; set; }
        public IEnumerable<string> RecentFiles => null;
        public void AddChangeSetRecentFile(string file) { throw new NotSupportedException(); }
        public void AddRecentFile(string file) { throw new NotSupportedException(); }
        public void AddRecentProject(Cyravex.IO.FileInfo fileInfo) { throw new NotSupportedException(); }
        public IEnumerable<string> GetRecentFiles(string fileExtension) { throw new NotSupportedException(); }
        public IEnumerable<Cyravex.IO.FileInfo> GetRecentProjects(string fileExtension) { throw new NotSupportedException(); }
        public void Save() { throw new NotSupportedException(); }
        public event Action ChangeSetFilesChanged;
        public event PropertyChangedEventHandler PropertyChanged;
        public event NotifyCollectionChangedEventHandler RecentFilesChanged;
        public event SettingsSavingEventHandler SettingsSaving;
    }
}
