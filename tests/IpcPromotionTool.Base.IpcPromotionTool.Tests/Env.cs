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
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.ComponentModel;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Globalization;
using Cyravex.IO;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.ProductSystem.XML;
using Cyravex.SelectionTool.Program.Cache;
using Cyravex.Transaction;
using IpcPromotionTool.Base.IpcPromotionTool.Services;
using IpcPromotionTool.Base.IpcPromotionTool.Settings;
using Microsoft.Practices.Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IpcPromotionTool.Base.IpcPromotionTool.Tests
{
    /// <summary>
    /// The container behind the service locator, as the program sets it up, with the text cache, the
    /// text component, the csv service, the change tracking service and the locale; stand-ins for
    /// what no part implements yet: the text database and the settings.
    /// </summary>
    internal sealed class Env
    {
        private readonly UnityContainer _container = new UnityContainer();

        public Env()
        {
            _container.RegisterType<IChangeSetGraph, ChangeSetGraph>(new ContainerControlledLifetimeManager(), new InjectionConstructor());
            _container.RegisterType<IAppSettings, Settings>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IChangeSetChangeTrackingService, ChangeSetChangeTrackingService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IXmlResourceService, XmlResourceService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ILocaleAppComponent, LocaleAppComponent>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ILocaleTextService, LocaleTexts>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ICacheAppComponent, CacheAppComponent>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ITextAppComponent, TextAppComponent>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ICsvService, CsvService>(new ContainerControlledLifetimeManager());
            ChangeSetHelper.SetChangeSet(Graph, BusinessFactory.CreateChangeSet("cs"));
            var locator = new ServiceLocatorService(_container);
            ServiceLocator.SetAction(() => locator);
        }

        public IChangeSetGraph Graph => _container.Resolve<IChangeSetGraph>();

        public Settings Settings => (Settings)_container.Resolve<IAppSettings>();

        public ChangeTrackingManager<TransactionContext, IEnumerable<object>> Manager => _container.Resolve<IChangeSetChangeTrackingService>().Manager;

        /// <summary>Writes the two text files and builds the service, which loads them; the locator hands out the newest.</summary>
        public TextService Texts(string productXml, string programXml)
        {
            Settings.ProductTextTranslationPath = Write(productXml);
            Settings.ProgramTextTranslationPath = Write(programXml);
            _container.RegisterType<ITextService, TextService>(new ContainerControlledLifetimeManager());
            return (TextService)_container.Resolve<ITextService>();
        }

        public static string Write(string content)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, content);
            return path;
        }
    }

    /// <summary>Every text id stands for itself.</summary>
    internal sealed class LocaleTexts : ILocaleTextService
    {
        public string GetText(string textId, CultureInfo cultureInfo, EditionsFilterMode editionsFilterMode = EditionsFilterMode.Use) { return textId; }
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
