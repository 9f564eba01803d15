using System;
using System.Collections.Generic;
using Cyravex.Collections.Generic;
using Cyravex.PropertyGrid;

namespace Cyravex.Windows.Controls.PropertyGrid {

    /// <summary>
    /// Notification object for text with hyperlink items in property grid
    /// </summary>
    /// <remarks>
    /// Has two properties:
    /// <see cref="PropertyGridItemNotificationObject.Value"/>
    /// displays text
    /// <see cref="ValueHyperLinks" />
    /// displays multiple hyperlinks. Each entry is a tuple. Item1 is displayed name, Item2 is url.
    /// </remarks>
    public class PropertyGridTextWithHyperLinkItemNotificationObject :
        PropertyGridItemNotificationObject {

        /// <summary>
        /// Field for hyperlinks
        /// </summary>
        public const string ValueHyperLinks = "HyperLinks";
        /// <summary>
        /// Field for <see cref="HyperLinks"/>
        /// </summary>
        private readonly IList<Tuple<string, string>> _hyperLinks = new List<Tuple<string, string>>();

        /// <summary>
        /// The list is filled once here; the public property has no setter, so callers can only
        /// change its contents.
        /// </summary>
        public PropertyGridTextWithHyperLinkItemNotificationObject(
            PropertyGridTextWithHyperLinkItem propertyGridItem) : base(propertyGridItem) {
            // Each tuple holds the display name in Item1 and the URL in Item2, in the order the
            // source item lists them.
            this._hyperLinks.AddRange(propertyGridItem.HyperLinks);
        }

        /// <summary>
        /// Multiple hyperlinks with tuple for entries. Item1 is name, Item2 is url
        /// </summary>
        public IList<Tuple<string, string>> HyperLinks {
            // Returns the live list, so edits by callers change what this object shows.
            get { return this._hyperLinks; }
        }


    }
}
