/*
 * Reads news entries from an XML resource, keeps those whose From/To window contains the current
 * time, and caches the result for the lifetime of the service. Each News element becomes a
 * BreakingNews whose per-language titles and texts come from the Language and Value attributes of
 * the children of Title and Content. Alongside the news, the service holds a hide flag that starts
 * as true. The flag is overridden to false while the state machine is in
 * ModuleInPortalSelectedState, and setting it raises ShowNewsStatusChanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.ValueObjects;
using Cyravex.Xml;

namespace Cyravex.Base.Prism.SelectionTool.Services
{
    /// <summary>
    /// This service is used to read breaking news.
    /// </summary>
    /// <seealso cref="IBreakingNewsService" />
    public class BreakingNewsService : IBreakingNewsService
    {
        private readonly IStateMachineClientApplication _stateMaschineClientApplication;
        private readonly IXmlResourceService _xmlResourceService;

        /// <summary>
        /// Set to true in the constructor, so news stays hidden until SetHideStatus changes it.
        /// </summary>
        private bool _hideStatus;
        /// <summary>
        /// Null until the first GetBreakingNews call; after that the same sequence is returned, so
        /// later changes to the XML resource or the passing of time are not picked up.
        /// </summary>
        private IEnumerable<BreakingNews> _newsCache;

        /// <summary>
        /// Initializes a new instance of the <see cref="BreakingNewsService"/> class.
        /// </summary>
        /// <param name="xmlResourceService"></param>
        /// <param name="stateMaschineClientApplication"></param>
        public BreakingNewsService(IXmlResourceService xmlResourceService, IStateMachineClientApplication  stateMaschineClientApplication)
        {
            _xmlResourceService = xmlResourceService;
            _stateMaschineClientApplication = stateMaschineClientApplication;
            _hideStatus = true;
        }

        /// <summary>
        /// Tried in order: a full date and time first, then a date alone, which parses as midnight.
        /// </summary>
        private static IEnumerable<string> DateTimeFormat => new List<string>
        {
            "dd.MM.yyyy HH:mm:ss",
            "dd.MM.yyyy"
        };

        /// <summary>
        /// A missing From means no lower bound and a missing To means no upper bound; both bounds
        /// are inclusive.
        /// </summary>
        private bool CheckNewsIsInValidTimePeriod(XElement news)
        {
            var rawFrom = news.HasAttribute("From") ? ConvertToDateTime(news.Attribute("From")) : DateTime.MinValue;
            var rawTo = news.HasAttribute("To") ? ConvertToDateTime(news.Attribute("To")) : DateTime.MaxValue;

            // The parsed values are in UTC, so they are turned back into local time before being
            // compared with DateTime.Now.
            var from = rawFrom.ToLocalTime();
            var to   = rawTo.ToLocalTime();

            return from <= DateTime.Now && DateTime.Now <= to;
        }

        /// <summary>
        /// Each value is read as local time and shifted to UTC. When neither format matches,
        /// DateTime.MinValue is returned, which for From means no lower bound and for To puts the
        /// entry outside its window.
        /// </summary>
        private static DateTime ConvertToDateTime(XAttribute dateString)
        {
            foreach (var format in DateTimeFormat)
            {
                DateTime outDateTime;
                if (DateTime.TryParseExact(dateString.Value, format, DateTimeFormatInfo.InvariantInfo,
                    DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal, out outDateTime))
                {
                    return outDateTime;
                }
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Gets the breaking news.
        /// </summary>
        /// <returns>
        /// A list of offline and online news.
        /// </returns>
        public IEnumerable<BreakingNews> GetBreakingNews()
        {
            // Offline news is materialized once with ToList, while the online part is concatenated
            // lazily and evaluated again each time the cached sequence is enumerated.
            return _newsCache ?? (_newsCache = GetOfflineNews().ToList()
                .Concat(GetOnlineNews()));
        }

        /// <summary>
        /// Indicates whether the breaking news should be hidden or not.
        /// </summary>
        /// <returns>
        /// A bool value indicating, if the news should be hidden or not.
        /// </returns>
        public bool GetHideStatus()
        {
            // While a module is selected in the portal, the news is shown regardless of the stored
            // flag.
            if (_stateMaschineClientApplication.GetCurrentState() is ModuleInPortalSelectedState)
            {
                return false;
            }

            return _hideStatus;
        }

        private IEnumerable<BreakingNews> GetOfflineNews()
        {
            var newsList = new List<BreakingNews>();
            // A missing resource yields an empty list rather than null.
            var news = LoadXml();
            if (news == null)
            {
                return newsList;
            }

            var newsNodes = news.Descendants(Xml.Element.News);
            foreach (var xNews in newsNodes)
            {
                // Entries without a Title or Content element, or outside their time window, are
                // skipped.
                var titleNode   = xNews.Element(Xml.Element.Title)?.Elements();
                var contentNode = xNews.Element(Xml.Element.Content)?.Elements();
                if (titleNode == null || contentNode == null || !CheckNewsIsInValidTimePeriod(xNews))
                {
                    continue;
                }

                var breakingNews = new BreakingNews();
                foreach (var xTitleElement in titleNode)
                {
                    var language = xTitleElement.Attribute(Xml.Attribute.Language)?.Value;
                    var value = xTitleElement.Attribute(Xml.Attribute.Value)?.Value;
                    // Child elements missing either attribute are ignored.
                    if (language != null && value != null)
                    {
                        breakingNews.Title.Add(language, value);
                    }
                }

                foreach (var xContentElement in contentNode)
                {
                    var language = xContentElement.Attribute(Xml.Attribute.Language)?.Value;
                    var value = xContentElement.Attribute(Xml.Attribute.Value)?.Value;
                    if (language != null && value != null)
                    {
                        breakingNews.Text.Add(language, value);
                    }
                }

                // An entry is added even when none of its child elements had both attributes,
                // leaving its title and text empty.
                newsList.Add(breakingNews);
            }

            return newsList;
        }

        private IEnumerable<BreakingNews> GetOnlineNews()
        {
            // Returns an empty list, so GetBreakingNews yields only offline news.
            return new List<BreakingNews>();
            // No online news yet for prism application
        }

        private XElement LoadXml()
        {
            // The file name and folder come from ConfigurationHelper; a null reader is treated as
            // no news file.
            var reader = _xmlResourceService.GetXmlReader(ConfigurationHelper.BreakingNewsFile,
                ConfigurationHelper.MediaInformationsPath);
            return reader == null ? null : XElement.Load(reader);
        }

        /// <summary>
        /// Sets the status of the hidden property.
        /// </summary>
        /// <param name="status">A bool value, indicating whether the news area should be hidden or not.</param>
        public void SetHideStatus(bool status)
        {
            // The event fires on every call with the stored value, even when it did not change;
            // the portal-state override in GetHideStatus is not applied to it.
            _hideStatus = status;
            ShowNewsStatusChanged?.Invoke(_hideStatus);
        }

        /// <summary>
        /// Occurs when [show news status changed].
        /// </summary>
        public event Action<bool> ShowNewsStatusChanged;

        /// <summary>
        /// Element and attribute names used while reading the news XML.
        /// </summary>
        private struct Xml
        {
            public struct Attribute
            {
                public const string Language = "Language";
                public const string Value = "Value";

                public const string From = "From";
                public const string To = "To";
            }

            public struct Element
            {
                public const string News = "News";
                public const string Title = "Title";
                public const string Content = "Content";
            }
        }
    }
}
