/*
 * Holds the options handed to the catalog: root item, preselected item, navigation bar, edit mode,
 * image and accessory switches, and delegates for business filtering and multipliers. A new
 * instance starts with a breadcrumb bar, business information on and an empty accessory path list.
 * The copy constructor clones another instance field by field.
 */
using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects
{
    public class CatalogMetaInfos
    {
        #region Members

        public IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> AccessoriesGraphPathValues { get; set; } = new List<KeyValuePair<string, IScalarTypeDictionary<string, object>>>();

        #endregion Members

        #region Constructor

        /// <summary>
        /// Shallow copy: lists and delegates are shared by reference, so changing
        /// AccessoriesInputOptions through one instance shows in the other; metaInfos must not be
        /// null.
        /// </summary>
        public CatalogMetaInfos(CatalogMetaInfos metaInfos)
        {
            IgnoreSubCatalog = metaInfos.IgnoreSubCatalog;
            AccessoriesGraphPathValues = metaInfos.AccessoriesGraphPathValues;
            AccessoriesInputOptions = metaInfos.AccessoriesInputOptions;
            BusinessFilter = metaInfos.BusinessFilter;
            EditMode = metaInfos.EditMode;
            NavigationBar = metaInfos.NavigationBar;
            PreSelectItem = metaInfos.PreSelectItem;
            RequestMultiplier = metaInfos.RequestMultiplier;
            RootItem = metaInfos.RootItem;
            UseBusinessInformation = metaInfos.UseBusinessInformation;
            UseNormalImages = metaInfos.UseNormalImages;
            WithAccessories = metaInfos.WithAccessories;
        }

        public CatalogMetaInfos()
        {
        }

        #endregion Constructor

        #region Properties

        public List<KeyValuePair<string, object>> AccessoriesInputOptions { get; set; }

        /// <summary>
        /// Maps one sequence of catalog items to another; it stays null unless a caller assigns a
        /// filter.
        /// </summary>
        public Func<IEnumerable<CatalogItem>, IEnumerable<CatalogItem>> BusinessFilter { get; set; }

        public CatalogConstants.EditModes EditMode { get; set; }

        public bool IgnoreSubCatalog { get; set; }

        public CatalogConstants.NavigationBars NavigationBar { get; set; } = CatalogConstants.NavigationBars.BreadCrumb;

        public string PreSelectItem { get; set; }


        /// <summary>
        /// Produces a Multiplier for a given catalog item; it stays null unless a caller assigns
        /// it.
        /// </summary>
        public Func<CatalogItem, Multiplier> RequestMultiplier { get; set; }


        public CatalogItem RootItem { get; set; }


        public bool UseBusinessInformation { get; set; } = true;


        public bool UseNormalImages { get; set; }


        public bool WithAccessories { get; set; }

        #endregion Properties
    }
}
