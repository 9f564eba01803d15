/*
 * Extends a ComponentOne template column so that its cells are read, written and copied by
 * reflection on the row's data item. It uses the property named by Binding.Path and the optional
 * Binding.Converter. BindCellContent subscribes to the item's PropertyChanged event and stores the
 * handler per row in a dictionary, and UnbindCellContent takes it out again, so each bind must be
 * matched by an unbind before the same row is bound anew. When the bound property changes and
 * AutoUpdate is set, the row and its group row are refreshed on the grid's dispatcher. GetCellText
 * supplies the text for clipboard copying and quotes values unless CopyWithoutQuotes is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using C1.WPF.DataGrid;
using Cyravex.Windows.Controls;

namespace Cyravex.Windows.Extensions.ComponentOne.Controls.DataGrid
{
    /// <summary>
    /// Extended version of the <see cref="DataGridTemplateColumn"/> column. This extensions allows copying the column content with or without quotes.
    /// <remarks>
    /// Could be used for <see cref="ClipboardControlExtension"/>
    /// </remarks>
    /// </summary>
    public class C1DataGridTemplateColumn : DataGridTemplateColumn
    {
        #region Class constants

        /// <summary>
        /// Format string for the exception thrown by BindCellContent; {0} receives the runtime type
        /// of the data item.
        /// </summary>
        private const string BindingTypeException = "The \"DataContext/DataItem\" of the row must implement \"INotifyPropertyChanged\". (Type of Context: {0})";

        /// <summary>
        /// Keeps the exact delegate added for each row, because a newly created lambda would not
        /// equal the subscribed one and could not be removed with -=.
        /// </summary>
        private readonly IDictionary<DataGridRow, PropertyChangedEventHandler> _rowDataContextChanged = new Dictionary<DataGridRow, PropertyChangedEventHandler>();

        #endregion Class constants

        #region Properties

        /// <summary>
        /// When false, changes to the bound item are still observed, but no refresh is made.
        /// </summary>
        public bool AutoUpdate { get; set; }

        /// <summary>
        /// Only Path, Converter, ConverterParameter and ConverterCulture are used. Path must name a
        /// single property of the item's runtime type, since a dotted path finds no property and
        /// yields null.
        /// </summary>
        public Binding Binding { get; set; }
        public bool CopyWithoutQuotes { get; set; }

        /// <summary>
        /// When true, GetCellText returns null instead of any text.
        /// </summary>
        public bool DoNotCopyToClipboard { get; set; }

        #endregion Properties

        #region Instance methods

        public override void BindCellContent(FrameworkElement cellContent, DataGridRow row)
        {
            // The item must raise PropertyChanged, otherwise binding fails with the exception
            // above, which names the item's type.
            var propertyChangedHandler = row.DataItem as INotifyPropertyChanged;
            if (propertyChangedHandler == null)
            {
                throw new Exception(string.Format(BindingTypeException, row.DataItem.GetType()));
            }

            var dataContextChangedHandler = new PropertyChangedEventHandler((sender, args) => OnDataContextPropertyChanged(args, row));
            // Add throws if the row already has a handler, so a row must be unbound before it is
            // bound again.
            _rowDataContextChanged.Add(row, dataContextChangedHandler);
            propertyChangedHandler.PropertyChanged += dataContextChangedHandler;

            base.BindCellContent(cellContent, row);
        }

        public override string GetCellText(DataGridRow row)
        {
            if (DoNotCopyToClipboard)
            {
                return null;
            }

            var cellValue = GetCellValue(row);

            if (cellValue == null)
            {
                return string.Empty;
            }

            // For a value of 12.5 this gives 12.5 with CopyWithoutQuotes and "12.5" in double
            // quotes without it; a null value gives an empty string with no quotes.
            return CopyWithoutQuotes ? string.Format("{0}", cellValue) : string.Format("\"{0}\"", cellValue);
        }

        public override object GetCellValue(DataGridRow row)
        {
            var dataItem = row.DataItem;

            if (Binding == null)
            {
                return null;
            }

            var prop = dataItem.GetType().GetProperty(Binding.Path.Path);
            if (null == prop)
            {
                return null;
            }

            var val = prop.GetValue(dataItem, null);
            if (null == val)
            {
                return null;
            }

            // Null values skip the converter, and Convert is called with a null target type.
            return Binding.Converter == null ? val : Binding.Converter.Convert(val, null, Binding.ConverterParameter, Binding.ConverterCulture);
        }

        public override string GetGroupText(DataGridGroupRow groupRow)
        {
            var groupValue = base.GetGroupText(groupRow);
            // Group text is quoted regardless of CopyWithoutQuotes, and an empty group text stays
            // empty.
            return string.IsNullOrEmpty(groupValue) ? string.Empty : string.Format("\"{0}\"", groupValue);
        }

        private void OnDataContextPropertyChanged(PropertyChangedEventArgs args, DataGridRow row)
        {
            if (Binding == null || Binding.Path == null || row == null)
            {
                return;
            }

            // A null or empty PropertyName, which signals that all properties changed, does not
            // match and is ignored too.
            if (args.PropertyName != Binding.Path.Path)
            {
                return;
            }

            // Invoke runs the refresh synchronously on the grid's UI thread, since PropertyChanged
            // can be raised from another thread. The row is looked up again because it may have
            // left the grid in the meantime.
            DataGrid.Dispatcher.Invoke(() =>
                                                  {
                                                      var currRow = DataGrid.Rows.FirstOrDefault(item => Equals(item, row));
                                                      if (currRow == null)
                                                      {
                                                          return;
                                                      }
                                                      if (!AutoUpdate)
                                                      {
                                                          return;
                                                      }

                                                      currRow.Refresh(true, true, true);
                                                      ((DataGridRow)currRow.ParentGroup)?.Refresh(true, true, true);
                                                  });
        }

        public override void SetCellValue(DataGridRow row, object value)
        {
            if (Binding == null)
            {
                return;
            }

            var dataItem = row.DataItem;

            var prop = dataItem.GetType().GetProperty(Binding.Path.Path);
            if (prop == null)
            {
                return;
            }

            // A converter on the Binding is applied in reverse before the type conversion,
            // mirroring GetCellValue.
            if (Binding.Converter != null)
            {
                value = Binding.Converter.ConvertBack(value, null, Binding.ConverterParameter, Binding.ConverterCulture);
            }

            // The value is used as is if it already has the property's type; otherwise the
            // TypeConverter of the property type converts it.
            var converter = TypeDescriptor.GetConverter(prop.PropertyType);
            object newValue = null;
            try
            {
                newValue = prop.PropertyType.IsInstanceOfType(value) ? value : converter.ConvertFrom(value);
            }
            catch (Exception)
            {
                // Fallback for doubles only: parsing uses NumberStyles.Any with the current
                // culture, so "1.234,5" under a culture with a comma decimal separator becomes
                // 1234.5. A string that still fails throws FormatException.
                if (converter is DoubleConverter && value is string)
                {
                    var valueString = ((String)value).Trim();
                    var numberFormat = (NumberFormatInfo)CultureInfo.CurrentCulture.GetFormat(typeof(NumberFormatInfo));
                    newValue = Double.Parse(valueString, NumberStyles.Any, numberFormat);
                }
                else
                {
                    throw;
                }
            }

            // A null result leaves the property unchanged, so null is never written back.
            if (newValue != null)
            {
                prop.SetValue(dataItem, newValue);
            }
        }

        public override void UnbindCellContent(FrameworkElement cellContent, DataGridRow row)
        {
            var propertyChangedHandler = row.DataItem as INotifyPropertyChanged;
            if (propertyChangedHandler != null)
            {
                // Only a row found in the map is detached, and removing its entry lets the same
                // row be bound again without Add throwing.
                if (_rowDataContextChanged.ContainsKey(row))
                {
                    var dataContextChangedHandler = _rowDataContextChanged[row];
                    propertyChangedHandler.PropertyChanged -= dataContextChangedHandler;
                    _rowDataContextChanged.Remove(row);
                }
            }

            base.UnbindCellContent(cellContent, row);
        }

        #endregion Instance methods
    }
}
