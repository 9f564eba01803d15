/*
 * Builds a side-by-side comparison in a WPF DataGrid, with one row per property, a first column
 * for the property names and one column per compared article or device type. Setting CompareItems
 * or CompareProperties calls UpdateCompare, which rebuilds the grid only while the control is
 * loaded. It takes a snapshot of both collections into the two internal fields, which ToTable and
 * the internal index lookups then read. The Loaded and Unloaded handlers swap their subscriptions
 * so the grid is built when the control appears and cleared when it leaves the tree. A
 * numeric-range property merges the values of several item keys into one text, and
 * PropertiesPaddingConverter turns a margin text plus an indentation level into a Thickness.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.ViewModels.Details;
using Cyravex.Collections;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Units;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.Views.Controls
{
    public partial class CompareGridView : UserControl
    {
        #region Members

        /// <summary>
        /// Text key resolved through ITextProvider in ToTable to name the first DataTable column.
        /// </summary>
        private const string PropertiesColumnNameId = "ArticleComparer.Properties";
        /// <summary>
        /// Resource keys looked up in this control's Resources by GetDataTemplate; a key that is
        /// missing there or is not a DataTemplate makes the build throw ComparePresenterException.
        /// </summary>
        private const string HeaderTemplateProperties = "HeaderTemplate_Properties";
        private const string HeaderTemplateArticle = "HeaderTemplate_Article";
        private const string HeaderTemplateDeviceType = "HeaderTemplate_DeviceType";
        private const string CellTemplateProperties = "CellTemplate_Properties";
        private const string CellTemplateCompareItem = "CellTemplate_CompareItem";

        /// <summary>
        /// Both collection properties share ComparePropertiesChanged, so assigning either one
        /// rebuilds the grid; UpdateCompare uses the value only if it implements ICollection of the
        /// matching view model type, otherwise it treats it as empty.
        /// </summary>
        public static readonly DependencyProperty CompareItemsProperty =
            DependencyProperty.Register(
                "CompareItems",
                typeof (IEnumerable),
                typeof (CompareGridView),
                new PropertyMetadata(Enumerable.Empty<object>(), ComparePropertiesChanged));

        public static readonly DependencyProperty ComparePropertiesProperty =
            DependencyProperty.Register(
                "CompareProperties",
                typeof (IEnumerable),
                typeof (CompareGridView),
                new PropertyMetadata(Enumerable.Empty<object>(), ComparePropertiesChanged));

        /// <summary>
        /// Has no change callback, so this control only stores the value.
        /// </summary>
        public static readonly DependencyProperty IsBusyIndicatorEnabledProperty =
            DependencyProperty.Register(
                "IsBusyIndicatorEnabled",
                typeof (bool),
                typeof (CompareGridView),
                new PropertyMetadata(true));

        /// <summary>
        /// Fixed column widths in device-independent units, applied to every template column.
        /// </summary>
        private const double ColumnWidthProperties = 300;
        private const double ColumnWidthCompareItem = 300;

        /// <summary>
        /// Snapshot written by UpdateCompare; if the property list is empty, UpdateCompare returns
        /// before reassigning this field, so it keeps the previous items.
        /// </summary>
        private ICollection<CompareItemViewModel> _internalCompareItems =
            new List<CompareItemViewModel>();

        private ICollection<PropertyViewModel> _internalCompareProperties =
            new List<PropertyViewModel>();

        #endregion

        #region Construction

        public CompareGridView()
        {
            // Must run first, because CompareGrid and the Resources used for the templates come
            // from the XAML.
            InitializeComponent();

            // Handle behavior after wpf-grid is loaded
            Loaded += OnCompareGridViewLoaded;

            // Handle behavior after wpf-grid is unloaded
            Unloaded += OnCompareGridViewUnloaded;
        }

        #endregion

        #region Event Handler Methods

        /// <summary>
        /// Any collection change that arrived before loading was skipped by the IsLoaded guard in
        /// UpdateCompare, so this handler builds the grid from the current values.
        /// </summary>
        private void OnCompareGridViewLoaded(object sender, RoutedEventArgs args)
        {
            var thisView = sender as CompareGridView;

            if (thisView == null)
            {
                return;
            }

            // Do not receive further events until unloaded
            thisView.Loaded -= OnCompareGridViewLoaded;

            // Receive the next unload exactly once
            thisView.Unloaded -= OnCompareGridViewUnloaded;
            // Removing before adding keeps exactly one Unloaded subscription, because the
            // constructor already attached one.
            thisView.Unloaded += OnCompareGridViewUnloaded;

            // Update compare information
            thisView.UpdateCompare();
        }

        /// <summary>
        /// Re-attaching Loaded lets the grid be rebuilt when the control enters the visual tree
        /// again.
        /// </summary>
        private void OnCompareGridViewUnloaded(object sender, RoutedEventArgs args)
        {
            var thisView = sender as CompareGridView;

            if (thisView == null)
            {
                return;
            }

            // Do not receive further events until loaded again
            thisView.Unloaded -= OnCompareGridViewUnloaded;
            thisView.Loaded += OnCompareGridViewLoaded;

            // Reset compare grid
            ClearCompareGrid(CompareGrid);
        }

        #endregion

        #region Event Handler Callback-Methods

        /// <summary>
        /// Static change callback shared by both collection properties; a sender of any other type
        /// is ignored.
        /// </summary>
        private static void ComparePropertiesChanged(DependencyObject depObject, DependencyPropertyChangedEventArgs args)
        {
            (depObject as CompareGridView)?.UpdateCompare();
        }

        #endregion

        #region Public Members

        public IEnumerable CompareProperties
        {
            get { return (IEnumerable)GetValue(ComparePropertiesProperty); }
            set { SetValue(ComparePropertiesProperty, value); }
        }

        public IEnumerable CompareItems
        {
            get { return (IEnumerable)GetValue(CompareItemsProperty); }
            set { SetValue(CompareItemsProperty, value); }
        }

        public bool IsBusyIndicatorEnabled
        {
            get { return (bool)GetValue(IsBusyIndicatorEnabledProperty); }
            set { SetValue(IsBusyIndicatorEnabledProperty, value); }
        }

        /// <summary>
        /// Mirrors the grid as a string-only DataTable with the same column order and one row per
        /// property, built from the last snapshot rather than from the grid's rows.
        /// </summary>
        public DataTable ToTable()
        {
            // Returns null only when the grid part is missing; otherwise a table is always
            // returned, possibly partial after a logged failure.
            if (CompareGrid == null)
            {
                return null;
            }

            var table = new DataTable();

            try
            {
                var textProvider = ServiceLocator.Current.GetInstance<ITextProvider<string>>();
                var propertiesColumnName = textProvider.GetText(PropertiesColumnNameId);

                // DataColumnCollection rejects duplicate names, so two items with the same header
                // text throw here; the catch logs it and the table keeps only the columns added so
                // far and no rows.
                table.Columns.Add(new DataColumn(propertiesColumnName, typeof(String)));

                foreach (var compareItem in _internalCompareItems)
                {
                    if (compareItem is ArticleViewModel)
                    {
                        var articleCompareItem = (ArticleViewModel)compareItem;

                        // An article header combines Text, a line break and ArticleNumber, e.g.
                        // "Drive" and "123" give "Drive\n123".
                        table.Columns.Add(new DataColumn(string.Format("{0}{1}{2}", articleCompareItem.Text, Environment.NewLine, articleCompareItem.ArticleNumber), typeof(String)));
                    }
                    else if (compareItem is DeviceTypeViewModel)
                    {
                        var typeCompareItem = (DeviceTypeViewModel)compareItem;

                        table.Columns.Add(new DataColumn(typeCompareItem.Text, typeof(String)));
                    }
                    else
                    {
                        // Any other item type aborts the export; the catch below logs it.
                        throw new ArgumentOutOfRangeException("compareItem", compareItem, string.Format("Unknown type of compare (VALUE: {0})", compareItem.GetType()));
                    }
                }

                var compareValues = new List<IList<string>>();

                for (var propertyIterator = 0; propertyIterator < _internalCompareProperties.Count; propertyIterator++)
                {
                    // Create a new row for the table
                    var compareValue = new List<string>();

                    var compareProperty = _internalCompareProperties.ElementAt(propertyIterator);

                    // The name cell is prefixed with " ".Repeat(Indentation) so the property
                    // hierarchy survives in plain text.
                    compareValue.Add(string.Format("{0}{1}", " ".Repeat(compareProperty.Indentation), compareProperty.Text));

                    foreach (var compareItem in _internalCompareItems)
                    {
                        PropertyViewModel compareItemProperty;

                        // Same choice as GetCompareItemProperty: a property with range keys yields
                        // a merged value, otherwise the item's property is matched by Key, and a
                        // missing match becomes an empty cell.
                        if ((compareProperty.NumericRangeItemKeys != null) &&
                            compareProperty.NumericRangeItemKeys.Any())
                        {
                            compareItemProperty = AsNumericRangeProperty(compareProperty, compareItem);
                        }
                        else
                        {
                            compareItemProperty = compareItem.Properties.FirstOrDefault(prop => prop.Key == compareProperty.Key);
                        }

                        // Add the value to the table
                        compareValue.Add(compareItemProperty == null
                                             ? string.Empty
                                             : compareItemProperty.DisplayValue);
                    }

                    // Add the row with all values for this property to the table
                    compareValues.Add(compareValue);
                }

                // Add all property-rows to the table
                foreach (var c in compareValues)
                {
                    var row = table.NewRow();
                    // Each list holds one name plus one value per item, matching the column count
                    // added above.
                    row.ItemArray = c.Cast<object>().ToArray();
                    table.Rows.Add(row);
                }
            }
            catch (Exception exc)
            {
                // The logger is optional; if none is registered, the failure is swallowed
                // silently.
                ServiceLocator.Current.TryGetInstance<ILogger>()?.Error(new Exception(string.Format("Create compare data table failed.Look at inner exception: {0}", exc), exc), this);
            }

            return table;
        }

        #endregion

        #region Privates

        /// <summary>
        /// Full rebuild: clears the grid, snapshots the properties and then the items, and leaves
        /// the grid empty if either is empty.
        /// </summary>
        private void UpdateCompare()
        {
            // Guard: Do not update until view model is not loaded
            if (!IsLoaded)
            {
                return;
            }

            // Clear the comparation to get a new one
            ClearCompareGrid(CompareGrid);

            _internalCompareProperties = (CompareProperties as ICollection<PropertyViewModel>) ??
                                         new List<PropertyViewModel>();

            if (!_internalCompareProperties.Any())
            {
                return;
            }

            _internalCompareItems = (CompareItems as ICollection<CompareItemViewModel>) ??
                                    new List<CompareItemViewModel>();

            if (!_internalCompareItems.Any())
            {
                return;
            }

            // The properties column is added first, then one column per item in collection order.
            AddPropertiesColumn(CompareGrid);
            _internalCompareItems.ForEach(item => { AddCompareItemColumn(CompareGrid, item); });

            // Binding the properties makes each row's DataContext a PropertyViewModel for the cell
            // templates.
            CompareGrid.ItemsSource = _internalCompareProperties;
        }

        /// <summary>
        /// Resolves the value of one item for one property by position; ElementAt throws for an
        /// index outside the snapshot, and range properties take the merged path before the item
        /// null check.
        /// </summary>
        internal PropertyViewModel GetCompareItemProperty(int propertyIndex, int itemIndex)
        {
            if (!_internalCompareItems.Any())
            {
                return null;
            }
            if (!_internalCompareProperties.Any())
            {
                return null;
            }

            var property = _internalCompareProperties.ElementAt(propertyIndex);

            if (property == null)
            {
                return null;
            }

            var item = _internalCompareItems.ElementAt(itemIndex);

            if ((property.NumericRangeItemKeys != null) && property.NumericRangeItemKeys.Any())
            {
                return AsNumericRangeProperty(property, item);
            }

            if (item == null)
            {
                return null;
            }

            return item.Properties.FirstOrDefault(prop => prop.Key == property.Key);
        }

        /// <summary>
        /// Returns null for an empty snapshot or an index at or past Count.
        /// </summary>
        internal CompareItemViewModel GetCompareItems(int index)
        {
            if (!_internalCompareItems.Any())
            {
                return null;
            }

            if (_internalCompareItems.Count <= index)
            {
                return null;
            }

            return _internalCompareItems.ElementAt(index);
        }

        /// <summary>
        /// Builds a synthetic property under the range property's Key from the item's values for
        /// each range key, e.g. keys Min and Max with "10 V" and "20 V" give "10 V ... 20 V"; if
        /// only Max has a value the result is "20 V", and if none do it holds a null string value.
        /// </summary>
        private PropertyViewModel AsNumericRangeProperty(PropertyViewModel property, CompareItemViewModel compareItem)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            if (compareItem == null)
            {
                throw new ArgumentNullException("compareItem");
            }

            var valueStartItemProperty = property.NumericRangeItemKeys.Select(numericRangeItem => compareItem.Properties.FirstOrDefault(p => p.Key == numericRangeItem)?.DisplayValue).ToList();

            // Missing keys give null and empty values are dropped, so the separator only joins
            // values that are present.
            valueStartItemProperty = valueStartItemProperty.Where(s => !String.IsNullOrEmpty(s)).ToList();

            var valueWithUnit = valueStartItemProperty.Any()
                                    ? ValueWithUnit.Create(string.Join(" ... ", valueStartItemProperty), Unit.String)
                                    : ValueWithUnit.CreateNull(Unit.String);

            return new PropertyViewModel(property.Key, valueWithUnit, CultureInfo.CurrentCulture);
        }

        private void AddPropertiesColumn(DataGrid compareGrid)
        {
            if (compareGrid == null)
            {
                throw new ArgumentNullException("compareGrid");
            }

            // Create the initial column of the grid
            var propertiesColumn = new DataGridTemplateColumn
            {
                HeaderTemplate = GetDataTemplate(Resources, HeaderTemplateProperties),
                CellTemplate = GetDataTemplate(Resources, CellTemplateProperties),
                Width = new DataGridLength(ColumnWidthProperties)
            };

            compareGrid.Columns.Add(propertiesColumn);
        }

        private void AddCompareItemColumn(DataGrid compareGrid, CompareItemViewModel compareItem)
        {
            if (compareGrid == null)
            {
                throw new ArgumentNullException("compareGrid");
            }

            if (compareItem == null)
            {
                throw new ArgumentNullException("compareItem");
            }

            // Create the column of the compare item
            var compareItemColumn = new DataGridTemplateColumn();

            // Only the header template depends on the item type; all item columns share the same
            // cell template and width.
            if (compareItem is ArticleViewModel)
            {
                compareItemColumn.HeaderTemplate = GetDataTemplate(Resources, HeaderTemplateArticle);
            }
            else if (compareItem is DeviceTypeViewModel)
            {
                compareItemColumn.HeaderTemplate = GetDataTemplate(Resources, HeaderTemplateDeviceType);
            }
            else
            {
                // Types other than ArticleViewModel and DeviceTypeViewModel are rejected, and this
                // exception propagates out of UpdateCompare.
                throw new ArgumentOutOfRangeException("compareItem", compareItem.GetType(), string.Format("Invalied type of compare item (VALUE: {0})", compareItem.GetType()));
            }

            compareItemColumn.CellTemplate = GetDataTemplate(Resources, CellTemplateCompareItem);
            compareItemColumn.Width = new DataGridLength(ColumnWidthCompareItem);

            compareGrid.Columns.Add(compareItemColumn);
        }

        private void ClearCompareGrid(DataGrid compareGrid)
        {
            if (compareGrid == null)
            {
                throw new ArgumentNullException("compareGrid");
            }

            // Remove the properties from the compared items
            compareGrid.ClearValue(ItemsControl.ItemsSourceProperty);

            // Remove the columns from the grid
            compareGrid.Columns.Clear();
        }

        private DataTemplate GetDataTemplate(ResourceDictionary resources, string templateKey)
        {
            if (resources == null)
            {
                throw new ArgumentNullException("resources");
            }

            if (string.IsNullOrEmpty(templateKey))
            {
                throw new ArgumentNullException("templateKey");
            }

            // Get the template from the reosurces
            var templateResource = resources[templateKey];

            // Guard: Invalid resource name
            if (templateResource == null)
            {
                throw new ComparePresenterException(string.Format("XAML-Resource with name '{0}' could not be find in '{1}'.", templateKey, typeof(CompareGridView).Name));
            }

            if (!(templateResource is DataTemplate))
            {
                throw new ComparePresenterException(string.Format("XAML-Resource with name '{0}' is not of type '{1}'.", templateKey, typeof(DataTemplate).Name));
            }

            return templateResource as DataTemplate;
        }

        #endregion
    }

    /// <summary>
    /// Computes a row margin, with values[0] as the base margin text and values[1] as the
    /// indentation level; each level adds 10 to Left, e.g. "5,2,0,2" with 3 gives Left 35.
    /// </summary>
    internal class PropertiesPaddingConverter : IMultiValueConverter
    {
        #region Implementation of IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any binding that does not supply exactly two values gets a zero margin.
            if (values.Length != 2)
            {
                return new Thickness(0.0d);
            }

            var marginText = values[0]?.ToString();
            // Is the value valid ??
            if (string.IsNullOrEmpty(marginText))
            {
                // Set to null
                return new Thickness(0.0d);
            }

            // Try convert into thickness
            var thicknessConverter = new ThicknessConverter();
            // ThicknessConverter accepts one, two or four comma-separated lengths and throws on
            // text it cannot parse.
            var thicknessConverted = thicknessConverter.ConvertFrom(marginText);
            if (thicknessConverted == null)
            {
                // Set to null
                return new Thickness(0.0d);
            }

            var thickness = (Thickness)thicknessConverted;

            // With no indentation value, the parsed base margin is returned unchanged.
            var indentationText = values[1]?.ToString();
            // Is the value valid ??
            if (string.IsNullOrEmpty(indentationText))
            {
                // Set to null
                return thickness;
            }

            // Convert.ToInt32 needs whole-number text, and "1.5" throws FormatException; a
            // negative level moves Left the other way.
            var additionalLeft = System.Convert.ToInt32(indentationText);
            thickness.Left = thickness.Left + (10 * additionalLeft);
            return thickness;
        }

        /// <summary>
        /// Supports one-way bindings only.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
