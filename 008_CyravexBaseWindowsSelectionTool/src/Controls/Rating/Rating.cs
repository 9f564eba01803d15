/*
 * A templated control that turns a score into a list of filled and unfilled RatingItem objects for
 * its style to show. A change to Current, Maximum or RatingCount calls UpdateRating. UpdateRating
 * works out how many of the RatingCount icons are filled from Current divided by Maximum and
 * assigns a new list to Ratings. Callbacks run only on changes, so Ratings stays null while all
 * three keep their defaults of 0, 1 and 5. The fill and unfill templates are only stored here.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.Base.Windows.SelectionTool.Controls.Rating
{
    public class Rating : Control
    {
        #region Dependency Properties

        public static readonly DependencyProperty CurrentProperty = DependencyProperty.RegisterAttached("Current",
            typeof (int), typeof (Rating), new PropertyMetadata(0, OnCurrentChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.RegisterAttached("Maximum",
            typeof (int), typeof (Rating), new PropertyMetadata(1, OnMaximumChanged));

        public static readonly DependencyProperty RatingCountProperty = DependencyProperty.RegisterAttached(
            "RatingCount", typeof (int), typeof (Rating), new PropertyMetadata(5, OnRatingCountChanged));

        public static readonly DependencyProperty RatingIconFillTemplateProperty =
            DependencyProperty.RegisterAttached("RatingIconFillTemplate", typeof (ControlTemplate), typeof (Rating),
                new PropertyMetadata(null));

        public static readonly DependencyProperty RatingIconUnfillTemplateProperty =
            DependencyProperty.RegisterAttached("RatingIconUnfillTemplate", typeof (ControlTemplate), typeof (Rating),
                new PropertyMetadata(null));

        public static readonly DependencyProperty RatingsProperty = DependencyProperty.RegisterAttached(
            "Ratings", typeof (IEnumerable<RatingItem>), typeof (Rating), new PropertyMetadata(null));

        #endregion

        #region Properties

        public int Current
        {
            get { return (int) GetValue(CurrentProperty); }
            set { SetValue(CurrentProperty, value); }
        }

        public int Maximum
        {
            get { return (int) GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public int RatingCount
        {
            get { return (int) GetValue(RatingCountProperty); }
            set { SetValue(RatingCountProperty, value); }
        }

        public ControlTemplate RatingIconFillTemplate
        {
            get { return (ControlTemplate) GetValue(RatingIconFillTemplateProperty); }
            set { SetValue(RatingIconFillTemplateProperty, value); }
        }

        public ControlTemplate RatingIconUnfillTemplate
        {
            get { return (ControlTemplate) GetValue(RatingIconUnfillTemplateProperty); }
            set { SetValue(RatingIconUnfillTemplateProperty, value); }
        }

        public IEnumerable<RatingItem> Ratings
        {
            get { return (IEnumerable<RatingItem>) GetValue(RatingsProperty); }
            set { SetValue(RatingsProperty, value); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Overriding the default style key makes WPF look up the theme style keyed by the Rating
        /// type instead of the one for Control.
        /// </summary>
        static Rating()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (Rating), new FrameworkPropertyMetadata(typeof (Rating)));
        }

        #endregion

        #region Methods

        static void OnCurrentChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            UpdateRating(dependencyObject);
        }

        static void OnMaximumChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            UpdateRating(dependencyObject);
        }

        static void OnRatingCountChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            UpdateRating(dependencyObject);
        }

        /// <summary>
        /// Each call builds a fresh list and replaces Ratings, so anything bound to Ratings
        /// receives a new object instead of changed items.
        /// </summary>
        static void UpdateRating(DependencyObject dependencyObject)
        {
            var rating = dependencyObject as Rating;
            if (rating == null)
            {
                return;
            }
            // Example: Current 3, Maximum 10 and RatingCount 5 give a ratio of 0.3 and 0.2 per
            // icon, and 0.3/0.2 rounds up to 2 filled icons. Current 1 of 20 gives 0.05, which is
            // not below the threshold, so 0.25 rounds up to 1. A Current of 0 or any negative
            // Current fills none.
            var ratio = rating.Current/(double) rating.Maximum;
            var ratioPerIcon = 1.0/rating.RatingCount;
            // A ratio below 0.05 fills nothing, and any higher ratio fills at least one icon. If
            // Current exceeds Maximum, all icons are filled. A Maximum of 0 gives NaN or infinity,
            // so it fills nothing. A RatingCount of 0
            // gives an empty list.
            var filledCount = rating.Maximum == 0 || ratio < 0.05 ? 0 : Convert.ToInt32(Math.Ceiling(ratio/ratioPerIcon));
            // Items are built in order, so the filled ones always come first in the list.
            var list = new List<RatingItem>();
            for (var i = 0; i < rating.RatingCount; i++)
            {
                RatingItem item;
                if (i >= filledCount)
                {
                    item = new RatingItem();
                }
                else
                {
                    item = new RatingItem {IsFilled = true};
                }
                list.Add(item);
            }
            rating.Ratings = list;
        }

        #endregion
    }
}
