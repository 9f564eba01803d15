using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Reflection;
using Cyravex.SelectionTool.ProductSystem.XML;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cyravex.Base.Tests
{
    /// <summary>
    /// The container behind the service locator, the xml resources and the locale component as the
    /// program sets them up, with a stand-in for the text database, which no part implements yet.
    /// </summary>
    internal static class Env
    {
        public static readonly UnityContainer Container = new UnityContainer();
        public static readonly ServiceLocatorService Locator = new ServiceLocatorService(Container);
        public static readonly Texts Texts = new Texts();

        static Env()
        {
            if (AssemblyHelper.MainAssembly == null)
            {
                AssemblyHelper.MainAssembly = typeof(Env).Assembly;
            }
            Container.RegisterType<IXmlResourceService, XmlResourceService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ILocaleAppComponent, LocaleAppComponent>(new ContainerControlledLifetimeManager());
            ServiceLocator.SetAction(() => Locator);
        }

        public static ILocaleAppComponent Locale => Locator.GetInstance<ILocaleAppComponent>();

        /// <summary>Runs the static set-up before a test needs it.</summary>
        public static void Init()
        {
        }

        /// <summary>
        /// The xml resources of the data folder (DataFolderPath in App.config), holding the given
        /// file under the given folder; a null content leaves the file out.
        /// </summary>
        public static XmlResourceService XmlResources(string folder, string file, string content)
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData", folder, file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Delete(path);
            if (content != null)
            {
                File.WriteAllText(path, content);
            }
            return new XmlResourceService();
        }

        public static TextAppComponent TextComponent()
        {
            Locale.CurrentCulture = Locale.CurrentCulturePreview = new CultureInfo("en");
            return new TextAppComponent(Locale, Texts);
        }
    }

    internal sealed class Texts : Dictionary<string, string>, ILocaleTextService
    {
        public string GetText(string textId, CultureInfo cultureInfo, EditionsFilterMode editionsFilterMode = EditionsFilterMode.Use)
        {
            string text;
            return TryGetValue(cultureInfo.Name + "|" + textId, out text) ? text : textId;
        }
    }
}
