/*
 * Builds a Unity container, registers every service the command and text tests need as one
 * instance per container, and makes that container the source of the global service locator.
 * Construction ends by giving the change-set graph a new change set. Tests then read the graph,
 * the settings and the change tracking manager through the properties. Texts writes translation
 * files to temporary paths, points the settings at them and only then registers and resolves the
 * text service. Settings is a minimal IAppSettings whose paths and flags are plain properties.
 */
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
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.SelectionTool.Platform;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService;
using Cyravex.SelectionTool.Platform.Text;
using Cyravex.Text;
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

namespace IpcPromotionTool.Base.IpcPromotionTool.Tests
{
    /// <summary>
    /// The container behind the service locator, as the program sets it up, with the text cache, the
    /// text component, the csv service, the change tracking service, the locale and the program
    /// texts (035's LocaleTextService over the data folder, the editions service reading 054's
    /// AppSettings as the Bootstrapper registers them; Mono can't build the dialog service, which
    /// only shows an edition's load error).
    /// </summary>
    internal sealed class Env
    {
        /// <summary>
        /// ContainerControlledLifetimeManager makes each registration below resolve to one shared
        /// instance for this container.
        /// </summary>
        private readonly UnityContainer _container = new UnityContainer();

        public Env()
        {
            // The static main assembly is set only once, so later Env instances keep whichever
            // assembly was set first.
            if (AssemblyHelper.MainAssembly == null)
            {
                AssemblyHelper.MainAssembly = typeof(Env).Assembly;
            }
            // The settings look at the recent files on the synchronization context the program's window gives.
            System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Threading.SynchronizationContext());
            var locator = new ServiceLocatorService(_container);
            // The locator is static, so each new Env replaces the previous container for all code
            // that goes through ServiceLocator.
            ServiceLocator.SetAction(() => locator);
            // The empty InjectionConstructor makes Unity call the graph's parameterless
            // constructor.
            _container.RegisterType<IChangeSetGraph, ChangeSetGraph>(new ContainerControlledLifetimeManager(), new InjectionConstructor());
            _container.RegisterType<IAppSettings, Settings>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IChangeSetChangeTrackingService, ChangeSetChangeTrackingService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IXmlResourceService, XmlResourceService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ILocaleAppComponent, LocaleAppComponent>(new ContainerControlledLifetimeManager());
            _container.RegisterType<Cyravex.Base.SelectionTool.Settings.IAppSettings, AppSettings>(new ContainerControlledLifetimeManager());
            // The logger gets fixed constructor arguments, with its folder under the temp path.
            _container.RegisterType<ILogger, Logger>(new ContainerControlledLifetimeManager(), new InjectionConstructor(null, Path.Combine(Path.GetTempPath(), "t002log"), "1"));
            _container.RegisterType<ILocaleTextService, LocaleTextService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ITextProvider<string>, TextAppComponent>(new ContainerControlledLifetimeManager());
            // The arguments are resolved right here, so the settings, text provider, logger and
            // locale component must be registered above this line; each one is the container's
            // shared instance.
            _container.RegisterType<IEditionsService, EditionsService>(new ContainerControlledLifetimeManager(), new InjectionConstructor(_container.Resolve<Cyravex.Base.SelectionTool.Settings.IAppSettings>(),
                _container.Resolve<ITextProvider<string>>(), null, _container.Resolve<ILogger>(), _container.Resolve<ILocaleAppComponent>()));
            _container.RegisterType<IApplicationDatabaseService, XmlDatabaseService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ICacheAppComponent, CacheAppComponent>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ITextAppComponent, TextAppComponent>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ICsvService, CsvService>(new ContainerControlledLifetimeManager());
            // Graph resolves the single graph instance, so the change set set here is the one
            // every test reads.
            ChangeSetHelper.SetChangeSet(Graph, BusinessFactory.CreateChangeSet("cs"));
        }

        public IChangeSetGraph Graph => _container.Resolve<IChangeSetGraph>();

        /// <summary>
        /// Cast to the concrete class so tests can set its paths.
        /// </summary>
        public Settings Settings => (Settings)_container.Resolve<IAppSettings>();

        public ChangeTrackingManager<TransactionContext, IEnumerable<object>> Manager => _container.Resolve<IChangeSetChangeTrackingService>().Manager;

        /// <summary>Writes the two text files and builds the service, which loads them; the locator hands out the newest.</summary>
        public TextService Texts(string productXml, string programXml)
        {
            // Both paths are set before the resolve below, because the service loads the files
            // when it is built.
            Settings.ProductTextTranslationPath = Write(productXml);
            Settings.ProgramTextTranslationPath = Write(programXml);
            // Registering again replaces the mapping and its lifetime, so the resolve builds a new
            // service instead of returning a cached one.
            _container.RegisterType<ITextService, TextService>(new ContainerControlledLifetimeManager());
            return (TextService)_container.Resolve<ITextService>();
        }

        public static string Write(string content)
        {
            // GetTempFileName creates an empty file with a unique name, which is then overwritten
            // with the content; nothing here deletes it.
            var path = Path.GetTempFileName();
            File.WriteAllText(path, content);
            return path;
        }
    }

    // 002's own IAppSettings belongs to the IPC promotion program, which is not among the parts: no part implements it.
    internal sealed class Settings : IAppSettings
    {
        /// <summary>
        /// Read-only members return fixed values: null for file lists, paths and version, and
        /// DateTime.MinValue for the date.
        /// </summary>
        public IEnumerable<string> ChangeSetFiles => null;
        public DateTime CopyrightDate => DateTime.MinValue;
        /// <summary>
        /// Settable members are plain auto-properties that keep whatever a test assigns.
        /// </summary>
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
        /// <summary>
        /// The recent-file, recent-project and save members all throw NotSupportedException, so any
        /// code path that reaches them fails.
        /// </summary>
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
