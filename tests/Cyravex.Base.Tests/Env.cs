using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Text;
using Cyravex.Reflection;
using Cyravex.ServiceLocation;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cyravex.Base.Tests
{
    /// <summary>
    /// Stand-ins for the services whose implementations live in higher parts: the locale component,
    /// the text database, the xml resources and the container behind the service locator.
    /// </summary>
    internal static class Env
    {
        public static readonly Locale Locale = new Locale();
        public static readonly Texts Texts = new Texts();

        static Env()
        {
            if (AssemblyHelper.MainAssembly == null)
            {
                AssemblyHelper.MainAssembly = typeof(Env).Assembly;
            }
            var locator = new Locator();
            ServiceLocator.SetAction(() => locator);
        }

        /// <summary>Runs the static set-up before a test needs it.</summary>
        public static void Init()
        {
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

    internal sealed class Locale : ILocaleAppComponent
    {
        private CultureInfo _culture;
        public CultureInfo CurrentCulture { get { return _culture; } set { _culture = value; CultureChanged?.Invoke(value); } }
        public CultureInfo CurrentCulturePreview { get; set; }
        public CultureInfo FallbackCulture { get; }
        public IEnumerable<CultureInfo> InstalledCultures { get; }
        public IEnumerable<CultureInfo> SupportedCultures { get; }
        public IEnumerable<CultureInfo> SupportedCulturesPreview { get; }
        public void SetCurrentCultureFromSystem() { throw new NotSupportedException(); }
        public void SetCurrentCulturePreviewFromSystem() { throw new NotSupportedException(); }
        public event Action<CultureInfo> CultureChanged;
        public event Action<CultureInfo> CultureChanging;
    }

    internal sealed class XmlResources : IXmlResourceService
    {
        private readonly string _xml;
        public XmlResources(string xml) { _xml = xml; }
        public XmlReader GetXmlReader(string xmlFile, string baseFolder)
        {
            return _xml == null ? null : XmlReader.Create(new StringReader(_xml));
        }
        public XmlReader GetApplicationDataXml(string xmlFile) { throw new NotSupportedException(); }
        public string GetDataLocation() { throw new NotSupportedException(); }
        public string GetPathOfProductDefinitionGraph(string deviceFamilyName) { throw new NotSupportedException(); }
    }

    internal sealed class Locator : IServiceLocator
    {
        public TService GetInstance<TService>() { return (TService)GetInstance(typeof(TService)); }
        public object GetInstance(Type serviceType) { return serviceType == typeof(ILocaleAppComponent) ? Env.Locale : null; }
        public object GetService(Type serviceType) { return GetInstance(serviceType); }
        public object GetInstance(Type serviceType, string key) { throw new NotSupportedException(); }
        public TService GetInstance<TService>(string key) { throw new NotSupportedException(); }
        public TService TryGetInstance<TService>() { throw new NotSupportedException(); }
        public TService TryGetInstance<TService>(string key) { throw new NotSupportedException(); }
        public IEnumerable<object> GetAllInstances(Type serviceType) { throw new NotSupportedException(); }
        public IEnumerable<TService> GetAllInstances<TService>() { throw new NotSupportedException(); }
    }
}
