using System;
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Services.Editions
{
    using Cyravex.Graph;
    using Cyravex.Person;
    using Cyravex.ServiceLocation;

    /// <summary>
    /// Beschreibt eine Edition aus der eine SelectionTool-Applikation aufgebaut wird.
    /// </summary>
    public class Edition
    {
        #region Constructors

        #region Public Constructors

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="Edition"/>-Klasse.
        /// </summary>
        public Edition()
        {
            // Every collection is created here, and the get-only ones cannot be replaced. Callers
            // fill them and need no null checks.
            this.AppModules = new HashSet<HideableBusinessObject>();
            this.Author = string.Empty;
            this.Description = string.Empty;
            this.DeviceTypes = new HashSet<HideableBusinessObject>();
            this.Graphics = new HashSet<ReplaceGraphic>();
            this.Mlfbs = new HashSet<HideableBusinessObject>();
            this.Texts = new HashSet<Translation>();
            this.StartAnimations = new HashSet<StartAnimation>();
            this.Name = string.Empty;
            // A new edition starts without a load error, editable, and with MLFBs and device types
            // hidden by default.
            this.IsLoadError = false;
            this.IsMlfbHiddenDefault = true;
            this.IsDeviceTypeHiddenDefault = true;
            // Version and date are plain strings that start empty, so an edition that was never
            // loaded has no version.
            this.Version = string.Empty;
            this.InternalVersion = string.Empty;
            this.ModifiedDateTime = string.Empty;
            this.IsEditable = true;
            this.SplashScreenHeaderColor = string.Empty;
            this.HasExclusiveSettings = false;
            this.UseDevicePlaceholders = false;
            this.UpdateVersionXmlUrl = string.Empty;
            this.IsEghEdition = false;
            this.Contacts = new HashSet<Person>();
            this.FeedbackTexts = new HashSet<Translation>();
            // FeedbackTexts and FeedbackUrls have setters, so unlike the get-only sets they may
            // later be null.
            this.FeedbackUrls = new List<string>();
            this.ExportTemplateFileName = string.Empty;
            this.ExportPortraitTemplateFileName = string.Empty;
            this.StatisticPrefix = string.Empty;
            this.PlugIns = new List<PlugIn>();
        }

        #endregion

        #endregion

        #region Properties

        #region Public Properties

        /// <summary>
        /// Gibt tatsächlich anzuzeigende Appbestandteile wie Ansichten zurück, es sind nur die aktuell
        /// dargestellten Elemente dieser Liste enthalten. Gesetzt wird diese Eigenschaft in der
        /// <code>ReplaceAppModuleCommand</code>.
        /// </summary>
        public ISet<HideableBusinessObject> AppModules { get; }

        /// <summary>
        /// Gibt oder legt den Autor der Ausgabe fest.
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// Gibt oder legt die an der Ausgabe beteiligten Personen fest.
        /// </summary>
        public ISet<Person> Contacts { get; }

        /// <summary>
        /// Gibt oder legt die Beschreibung der Ausgabe fest.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gibt tatsächlich zur Verfügung stehende Gerätetypen zurück, es sind also bspw. die durch die Preisarchiv-Eliminierung
        /// ausgeblendeten Elemente nicht enthalten.
        /// </summary>
        public ISet<HideableBusinessObject> DeviceTypes { get; }

        /// <summary>
        /// Gibt oder legt den Namen des PowerPoint-Pordukt-Exports fest.
        /// </summary>
        public string ExportPortraitTemplateFileName { get; set; }

        /// <summary>
        /// Gibt oder legt den Namen der Powerpoint-Exort-Vorlage fest.
        /// </summary>
        public string ExportTemplateFileName { get; set; }

        /// <summary>
        /// Gibt oder legt einen Link zu einem Feedback-Content ab.
        /// </summary>
        public ISet<Translation> FeedbackTexts { get; set; }

        /// <summary>
        /// Gibt oder legt die Liste der verfügbaren Feedback-URLs (30 Zeichen)
        /// </summary>
        public List<string> FeedbackUrls { get; set; }

        /// <summary>
        /// Gibt oder legt die Grafiken fest, welche in der SelectionTool-Applikation verwendet werden.
        /// </summary>
        public ISet<ReplaceGraphic> Graphics { get; }

        /// <summary>
        /// Gibt oder legt einen Wert zurück, ob die Edition eine exklusive Einstellungssammlung besitzt.
        /// </summary>
        public bool HasExclusiveSettings { get; set; }

        /// <summary>
        /// Gibt die interne Versionsnummer aus der Edition zurück oder legt sie fest
        /// </summary>
        public string InternalVersion { get; set; }

        /// <summary>
        /// Gibt oder legt einen Wert fest, ob die Gerätetypen standardmäßig ausgeblendet sind.
        /// </summary>
        public bool IsDeviceTypeHiddenDefault { get; set; }

        /// <summary>
        /// Gibt oder legt einen Wert fest, welcher Angibt ob die Edition editierbar ist.
        /// </summary>
        public bool IsEditable { get; set; }

        /// <summary>
        /// Gibt oder legt einen Wert fest, ob es sich bei der Edition um die Egh-Edition handelt.
        /// </summary>
        public bool IsEghEdition { get; set; }

        /// <summary>
        /// Gibt an, ob beim Laden der Edition ein Fehler aufgetreten ist.
        /// </summary>
        public bool IsLoadError { get; set; }

        /// <summary>
        /// Gibt oder legt einen Wert fest, ob die Mlfb standardmäßig ausgeblendet ist.
        /// </summary>
        public bool IsMlfbHiddenDefault { get; set; }

        /// <summary>
        /// Gibt tatsächlich zur Verfügung stehende Mlfbs zurück, es sind also bspw. die durch die Preisarchiv-Eliminierung
        /// ausgeblendeten Elemente nicht enthalten.
        /// </summary>
        public ISet<HideableBusinessObject> Mlfbs { get; }

        /// <summary>
        /// Gibt Datum und Zeit der letzten Ausgabe-Bearbeitung zurück oder legt sie fest
        /// </summary>
        public string ModifiedDateTime { get; set; }

        /// <summary>
        /// Gibt den Namen der Edition zurück oder legt ihn fest.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Beinhaltet alle erfassten SelectionTool-Applikation-PlugIns.
        /// </summary>
        public List<PlugIn> PlugIns { get; }

        /// <summary>
        /// Gibt den Hex-Wert der Farbe für den Header des SplashScreens zurück oder legt ihn fest.
        /// </summary>
        public string SplashScreenHeaderColor { get; set; }

        /// <summary>
        /// Gibt oder legt die Startanimationen fest, welche in der SelectionTool-Applikation verwendet werden.
        /// </summary>
        public ISet<StartAnimation> StartAnimations { get; }

        /// <summary>
        /// Gibt oder legt das Präfix für die Statistic-Lines fest
        /// </summary>
        public string StatisticPrefix { get; set; }

        /// <summary>
        /// Gibt tatsächlich anzuzeigende Texte zurück, es sind nur die aktuell
        /// dargestellten Elemente dieser Liste enthalten. Gesetzt wird diese Eigenschaft in der
        /// <code>ReplaceLanguageTextsCommand</code>.
        /// </summary>
        public ISet<Translation> Texts { get; }

        /// <summary>
        /// Gibt oder legt die Uri zur Xml-Datei fest, anhand derer nach einem Update der Connector gesucht wird.
        /// </summary>
        public string UpdateVersionXmlUrl { get; set; }

        /// <summary>
        /// Gibt oder legt einen Wert fest, welcher Angibt ob Gerätebilder durch einen Platzhalter ersetzt werden sollen.
        /// </summary>
        public bool UseDevicePlaceholders { get; set; }

        /// <summary>
        /// Gibt die Versionsnummer aus der Edition zurück oder legt sie fest
        /// </summary>
        public string Version { get; set; }

        #endregion

        #endregion
    }
}
