/*
 * Carries the services, predicate and options an article chooser needs, all filled through
 * settable properties. Validate reports readiness as a bool instead of throwing: five services
 * must be set, and a solution graph is required once any slot is given. DeviceTypeId, Filter,
 * MlfbSearchService and the option collections are not looked at by Validate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Logging;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ValueObjects
{
    public class ArticleChooserMetaInfos
    {
        /// <summary>
        /// Both flags start as true, while IgnoreAccessories starts as false, so accessories are
        /// offered unless a caller opts out.
        /// </summary>
        public bool AccessoriesGroupsVisible { get; set; } = true;
        public bool LoadAsync { get; set; } = true;

        #region Members

        public IAccessoryTypeService AccessoryTypeService { get; set; }

        public IConfigurationWizardService ConfigurationWizardService { get; set; }

        public string DeviceTypeId { get; set; }

        /// <summary>
        /// Predicate to filter the articles in the selection
        /// </summary>
        public Predicate<CatalogItem> Filter { get; set; }

        public IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GraphPathValues { get; set; }

        public bool IgnoreAccessories { get; set; }

        public IEnumerable<KeyValuePair<string, object>> InputOptions { get; set; }

        public ILocaleAppComponent LocaleAppComponent { get; set; }

        public ILogger Logger { get; set; }

        public IMlfbSearchService MlfbSearchService { get; set; }

        public IProductService ProductService { get; set; }

        public IEnumerable<Slot> Slots { get; set; }

        public ISolutionGraph SolutionGraph { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false at the first missing service and never throws, so callers must act on the
        /// result themselves.
        /// </summary>
        public bool Validate()
        {
            if (AccessoryTypeService == null)
                return false;

            if (ConfigurationWizardService == null)
                return false;

            if (LocaleAppComponent == null)
                return false;

            if (Logger == null)
                return false;

            if (ProductService == null)
                return false;

            // Null or empty Slots let SolutionGraph stay null; one or more slots without a graph
            // fail validation.
            if (Slots != null && Slots.Any() && SolutionGraph == null)
                return false;

            return true;
        }

        #endregion
    }
}
