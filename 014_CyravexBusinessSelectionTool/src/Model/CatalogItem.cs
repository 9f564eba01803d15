/*
 * A node in a catalog tree that holds an id, display text, article and item-type strings, enable
 * and colour status, and links to its parent and children. The item-type string decides which Is*
 * check holds, and Mlfb returns the id only for article nodes. Custom serialization writes each
 * field under a fixed key in GetObjectData and reads the same keys back in the protected
 * constructor, so the two lists must stay in step. ProposedOrderQuantity has no field and is kept
 * as a string in Properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Cyravex.Annotations;
using Cyravex.Business.Model;
using Cyravex.Collections.Generic;
using Cyravex.Collections.ObjectModel;
using Cyravex.ComponentModel;
using Cyravex.Graph;
using Type = System.Type;

namespace Cyravex.Business.SelectionTool.Model
{
    [Serializable]
    [DebuggerDisplay("Id={Id}, Mlfb={Mlfb}, Text={Text}, CatalogItemType={CatalogItemType}")]
    public class CatalogItem : Identifiable, IArticle
    {
        #region Fields

        /// <summary>
        /// Backing store for Children; stays null until Children is first read, assigned or
        /// deserialized.
        /// </summary>
        private IList<CatalogItem> _children;

        #endregion

        /// <summary>
        /// Every new item starts enabled. Setting the parent only links upward: this item is not
        /// added to the parent's Children, so callers must do that themselves if the tree should be
        /// walkable downward.
        /// </summary>
        public CatalogItem(string catalogId, string text, string articleType, string catalogItemType,
            CatalogItem parentCatalogItem)
        {
            IsEnabled = true;
            Id = catalogId;
            Text = text;
            ArticleType = articleType;
            CatalogItemType = catalogItemType;
            ParentCatalogItem = parentCatalogItem;
        }

        /// <summary>
        /// An item without a parent.
        /// </summary>
        public CatalogItem(string catalogId, string text, string articleType, string catalogItemType)
            : this(catalogId, text, articleType, catalogItemType, null)
        {
        }

        /// <summary>
        /// An item without article type, catalog item type and parent.
        /// </summary>
        public CatalogItem(string catalogId, string text)
            : this(catalogId, text, null, null, null)
        {
        }

        #region Serialization

        /// <summary>
        /// Reads back the keys written by GetObjectData; SerializationInfo getters throw if a key
        /// is missing from the stream, so renaming a key breaks older data.
        /// </summary>
        protected CatalogItem(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            ArticleType = info.GetString("ArticleType");
            CatalogItemType = info.GetString("CatalogItemType");
            // The raw field was written, so an item whose Children was never touched comes back
            // with null here; the Children getter replaces it on first read.
            _children = (IList<CatalogItem>)info.GetValue("Children", typeof(IList<CatalogItem>));
            ColorStatus = info.GetString("ColorStatus");
            ColorStatusToolTip = info.GetString("ColorStatusToolTip");
            IsEnabled = info.GetBoolean("IsEnabled");
            IsEnabledTextId = info.GetString("IsEnabledTextId");
            ParentCatalogItem = (CatalogItem)info.GetValue("ParentCatalogItem", typeof(CatalogItem));
            Position = info.GetString("Position");
            Source = info.GetString("Source");
            Text = info.GetString("Text");
        }

        /// <summary>
        /// Base data such as the Id is written first; every key added here must match a read in the
        /// serialization constructor.
        /// </summary>
        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ArticleType", ArticleType);
            info.AddValue("CatalogItemType", CatalogItemType);
            info.AddValue("Children", _children);
            info.AddValue("ColorStatus", ColorStatus);
            info.AddValue("ColorStatusToolTip", ColorStatusToolTip);
            info.AddValue("IsEnabled", IsEnabled);
            info.AddValue("IsEnabledTextId", IsEnabledTextId);
            info.AddValue("ParentCatalogItem", ParentCatalogItem);
            info.AddValue("Position", Position);
            info.AddValue("Source", Source);
            info.AddValue("Text", Text);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Values compared with CatalogItemType by the Is* properties; each item matches at most
        /// one of them.
        /// </summary>
        public struct CatalogItemTypes
        {
            public const string Folder = "Folder";
            public const string Grouping = "Grouping";
            public const string Filter = "Filter";
            public const string Article = "Article";
            public const string DeviceType = "DeviceType";
            public const string Command = "Command";
            public const string DeviceFamily = "DeviceFamily";
            public const string DeviceFamilies = "DeviceFamilies";
        }

        public struct FilterTypes
        {
            public const string Assistant = "Assistant";
            public const string DeviceType = "DeviceType";
            public const string UserSelection = "UserSelection";
        }
        public struct FilterVisualizationStyles
        {
            public const string Bar = "Bar";
            public const string Popup = "Popup";
        }

        public struct FilterNames
        {
            public const string AsInterface = "AS-Interface";
        }

        public string ArticleType { get; private set; }

        public string CatalogItemType { get; private set; }

        public IList<CatalogItem> Children
        {
            // Creates an empty ObservableCollection on first read, so callers never get null;
            // assigning null just makes the next read create a fresh empty collection.
            get { return _children ?? (_children = new ObservableCollection<CatalogItem>()); }
            set { _children = value; }
        }

        public string ColorStatus { get; set; }

        public string ColorStatusToolTip { get; set; }

        public bool IsArticle
        {
            // A null or empty type yields false for every Is* check, e.g. an item built with the
            // two-argument constructor is neither article, folder nor any other kind.
            get { return !string.IsNullOrEmpty(CatalogItemType) && CatalogItemType == CatalogItemTypes.Article; }
        }

        public bool IsCommand
        {
            get { return !string.IsNullOrEmpty(CatalogItemType) && CatalogItemType == CatalogItemTypes.Command; }
        }

        public bool IsDeviceFamily
        {
            get { return !string.IsNullOrEmpty(CatalogItemType) && CatalogItemType == CatalogItemTypes.DeviceFamily; }
        }

        public bool IsDeviceType
        {
            get { return !string.IsNullOrEmpty(CatalogItemType) && CatalogItemType == CatalogItemTypes.DeviceType; }
        }

        public bool IsEnabled { get; set; }

        public string IsEnabledTextId { get; set; }

        public bool IsFilter
        {
            get { return !string.IsNullOrEmpty(CatalogItemType) && CatalogItemType == CatalogItemTypes.Filter; }
        }

        public bool IsFolder
        {
            get { return !string.IsNullOrEmpty(CatalogItemType) && CatalogItemType == CatalogItemTypes.Folder; }
        }

        public bool IsGrouping
        {
            get { return !string.IsNullOrEmpty(CatalogItemType) && CatalogItemType == CatalogItemTypes.Grouping; }
        }

        /// <summary>
        /// An Article item whose Id is "A1" gives Mlfb "A1"; a Folder with the same Id gives an
        /// empty string.
        /// </summary>
        public string Mlfb => IsArticle ? Id : string.Empty;

        public CatalogItem ParentCatalogItem { get; set; }

        public string Position { get; set; }

        public int ProposedOrderQuantity
        {
            // Convert.ToInt32 turns a null string into 0 and throws FormatException on non-numeric
            // text; the setter stores 5 as "5", which reads back as 5.
            get { return Convert.ToInt32(Properties.GetKeyValue("ProposedOrderQuantity")); }
            set { Properties.SetKeyValue("ProposedOrderQuantity", Convert.ToString(value)); }
        }

        public string Source { get; set; }

        public string Text { get; private set; }

        #endregion

        #region Methods

        public struct StatusColor
        {
            public const string Red = "Red";
            public const string Yellow = "Yellow";
            public const string Green = "Green";
        }

        public const string DummyCatalogItem = "DUMMY";

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name when none is passed, and the
        /// null-conditional invoke skips raising when there are no subscribers.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Restores the enable state the constructors set: enabled, with no text id explaining why
        /// the item was disabled.
        /// </summary>
        public void ResetEnableStatus()
        {
            IsEnabled = true;
            IsEnabledTextId = null;
        }

        #endregion

        #endregion
    }
}
