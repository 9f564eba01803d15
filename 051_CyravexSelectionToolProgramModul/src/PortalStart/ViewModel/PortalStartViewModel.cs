/*
 * Builds the list of start pages shown in the portal. Refresh first takes start animations from
 * the editions service. Only if there are none does it read media entries from an XML resource,
 * skip entries without a usable Id, and keep those whose From/To window contains the current time.
 * If any kept entry is marked OnlyGraphic, all other entries are dropped. Reset disposes and
 * clears the pages, and Refresh appends to the collection, so the two are expected to alternate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Practices.Prism;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Collections;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Xml;
using Cyravex.Base.Services.Resources;
using Cyravex.SelectionTool.Program.Modules.PortalStart;

namespace Cyravex.SelectionTool.Program.Modules.PortalStart.ViewModel
{
    public class PortalStartViewModel : ModuleViewModelBase
    {
        public const string ApplikationModuleName = "PortalStartModule";

        private IEditionsService _editionsService;
        private ILogger _logger;

        private ObservableCollection<PageViewModel> _startPages;

        private IXmlResourceService _xmlResourceService;

        public PortalStartViewModel() : base(ApplikationModuleName)
        {
            DefineServices();
        }

        /// <summary>
        /// Formats are tried in order: full timestamp first, then date only, both with the
        /// invariant culture.
        /// </summary>
        private static IEnumerable<string> DateTimeFormat
        {
            get { return new List<string> { "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy" }; }
        }

        public ObservableCollection<PageViewModel> StartPages
        {
            get { return _startPages ?? (_startPages = new ObservableCollection<PageViewModel>()); }
        }

        private bool CheckMediaIsInValidTimePeriod(XElement media)
        {
            // A missing From means no lower bound, and a missing To means no upper bound.
            var dtFrom = media.HasAttribute(Xml.Attribute.From)
                                 ? ConvertToDateTime(media.Attribute(Xml.Attribute.From))
                                 : DateTime.MinValue;
            var dtTo = media.HasAttribute(Xml.Attribute.To)
                               ? ConvertToDateTime(media.Attribute(Xml.Attribute.To))
                               : DateTime.MaxValue;

            // Both bounds are converted to local time for comparison with DateTime.Now; a media
            // item counts when now lies inside the window, both ends included.
            var localTimeFrom = dtFrom.ToLocalTime();
            var localTimeTo = dtTo.ToLocalTime();

            return localTimeFrom <= DateTime.Now && DateTime.Now <= localTimeTo;
        }

        private static DateTime ConvertToDateTime(XAttribute dateString)
        {
            foreach(string format in DateTimeFormat)
            {
                DateTime result;
                if(DateTime.TryParseExact(dateString.Value,
                                          format,
                                          CultureInfo.InvariantCulture,
                                          DateTimeStyles.AdjustToUniversal,
                                          out result))
                {
                    return result;
                }
            }

            // If no format fits, MinValue is returned. A bad From then acts as no lower bound,
            // while a bad To puts the window end in the past, so that media is never shown.
            return DateTime.MinValue;
        }

        private void DefineServices()
        {
            var container = ServiceLocator.Current;

            // Without a locator the service fields stay null.
            if (ReferenceEquals(container, null))
            {
                return;
            }

            _xmlResourceService = container.GetInstance<IXmlResourceService>();
            _editionsService = container.GetInstance<IEditionsService>();
            _logger = container.GetInstance<ILogger>();
        }

        private void DefineStartPages()
        {
            // Edition start animations take priority. When present, they become pages without the
            // graphic-only flag, and the XML file is not read.
            List<StartAnimation> animations = _editionsService.GetStartAnimations().ToList();
            if (animations.Any())
            {
                StartPages.AddRange(animations
                                        .Select(animation => new PageViewModel(animation.Name, false)));
                return;
            }

            XmlReader reader = _xmlResourceService.GetXmlReader(ConfigurationHelper.MediaInformationsFile,
                                                                ConfigurationHelper.MediaInformationsPath);

            // With no reader, no XML pages are added and the collection keeps what it already
            // held.
            if(reader == null)
            {
                return;
            }

            XElement document = XElement.Load(reader);

            // Descendants finds Media elements at any depth below the root.
            IEnumerable<XElement> medias = document.Descendants(Xml.Element.Media);

            foreach(XElement media in medias)
            {
                XAttribute attrID = media.Attribute(Xml.Attribute.Id);

                // Entries with a missing or empty Id are logged as errors and skipped; the loop
                // continues with the next entry.
                if (attrID == null)
                {
                    _logger.Error(new PortalStartException($"media element has no Attribute with name '{Xml.Attribute.Id}'. (XML: {media})"), this);
                    continue;
                }

                if(string.IsNullOrEmpty(attrID.Value))
                {
                    _logger.Error(new PortalStartException($"The value of attribute '{Xml.Attribute.Id}' is empty. (XML: {media})"), this);
                    continue;
                }
               
                var onlyGraphic = false;
                if (media.HasAttribute(Xml.Attribute.OnlyGraphic))
                {
                    // Case-insensitive match against "true": "True" or "TRUE" sets the flag, and
                    // any other value leaves it false.
                    onlyGraphic = media.Attribute(Xml.Attribute.OnlyGraphic)?.Value.ToLower() == bool.TrueString.ToLower();
                }

                if(CheckMediaIsInValidTimePeriod(media))
                {
                    StartPages.Add(new PageViewModel(attrID.Value, onlyGraphic));
                }             
            }

            // For example, kept pages A (plain) and B (graphic-only) end up as B alone.
            if (StartPages.Any(x => x.OnlyGraphic))
            {
                FilterMediaCache();
            }
        }

        public override void Refresh()
        {
            base.Refresh();
            DefineStartPages();
        }

        public override void Reset()
        {
            base.Reset();
            // ForEach goes through the StartPages getter, which creates the collection if needed,
            // so the field is not null when Clear runs.
            StartPages.ForEach(page =>
            {
                page.Dispose();
            });
            _startPages.Clear();
        }

        /// <summary>
        ///     If there are medias with OnlyGraphics=true the animations will be removed.
        /// </summary>
        private void FilterMediaCache()
        {
            // ToList takes a copy first, because removing items while enumerating the collection
            // itself would throw.
            foreach (PageViewModel pageViewModel in StartPages.Where(x => !x.OnlyGraphic).ToList())
            {
                StartPages.Remove(pageViewModel);
            }
        }

        #region Nested type: Xml

        /// <summary>
        /// Names of the XML elements and attributes read from the media file.
        /// </summary>
        private struct Xml
        {
            public struct Attribute
            {
                public const string Id = "Id";
                public const string From = "From";
                public const string To = "To";
                public const string OnlyGraphic = "OnlyGraphic";
            }

            public struct Element
            {
                public const string Media = "Media";
            }
        }

        #endregion
    }
}
