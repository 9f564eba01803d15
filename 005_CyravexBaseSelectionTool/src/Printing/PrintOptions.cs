/*
 * Collects the settings for one print or export run. These cover the target format, a path or
 * memory stream, orientation, page numbering, order-list sorting, optimized order items, culture,
 * and whether to print a table of contents and disclaimer. The two content flags are fixed through
 * the constructors, while the remaining settings are assigned freely afterwards.
 */
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Cyravex.Base.SelectionTool.Printing
{
    public class PrintOptions
    {
        private string _customTemplatePath;
        private IEnumerable<OrderItem> _optimizedOrderItems;

        public PrintOptions(bool printTableOfContent, bool printDisclaimer)
        {
            PrintDisclaimer = printDisclaimer;
            PrintTableOfContent = printTableOfContent;
        }

        public PrintOptions(bool printTableOfContent, bool printDisclaimer, string customTemplatePath)
        {
            CustomTemplatePath = customTemplatePath;
            PrintDisclaimer = printDisclaimer;
            PrintTableOfContent = printTableOfContent;
        }

        /// <summary>
        /// Leaves every property at its default. CustomTemplatePath stays null here, while
        /// OptimizedOrderItems still reads as an empty list.
        /// </summary>
        public PrintOptions()
        {
        }

        public bool AutoOpenTargetPath { get; set; }
        /// <summary>
        /// Null unless the caller sets it.
        /// </summary>
        public CultureInfo CurrentCulture { get; set; }
        /// <summary>
        /// Path for custom template
        /// </summary>
        public string CustomTemplatePath
        {
            get
            {
                return _customTemplatePath;
            }
            private set
            {
                if (!File.Exists(_customTemplatePath))
                {
                    _customTemplatePath = string.Empty;
                }

                // ReSharper disable once PossibleUnintendedReferenceComparison
                if (Equals(_customTemplatePath, value))
                {
                    return;
                }

                _customTemplatePath = value;
            }
        }

        public IEnumerable<OrderItem> OptimizedOrderItems
        {
            get
            {
                // On the first read, the getter creates and keeps an empty list, and it does the
                // same after null is assigned, so readers never get null.
                return _optimizedOrderItems ?? (_optimizedOrderItems = new List<OrderItem>());
            }
            set
            {
                _optimizedOrderItems = value;
            }
        }

        public OrderListSortOptions OrderListSortOptions { get; set; }
        /// <summary>
        /// Possible values are [n] for actual page number and [m] for total pages in file.
        /// </summary>
        public string PageNumberFormat { get; set; }
        /// <summary>
        /// PrintDisclaimer and PrintTableOfContent have private setters, and only the two
        /// parameterized constructors set them. The parameterless one leaves both false.
        /// </summary>
        public bool PrintDisclaimer { get; private set; }
        public PrintOrientations PrintOrientation { get; set; }
        public bool PrintPageNumbers { get; set; }
        public bool PrintTableOfContent { get; private set; }
        public PrintFormats TargetFormat { get; set; }
        public string TargetPath { get; set; }
        public MemoryStream TargetStream { get; set; }
        public bool UseOptimizeOrderListItems { get; set; }
    }
}
