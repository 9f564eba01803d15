using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

namespace Cyravex.Windows.Controls.NumericUpDown {
    /// <summary>
    /// UpDown control allowing input of numeric values allowing setting decimal digit count.
    /// </summary>
    /// <remarks>
    /// This control allows to set different decimal digit counts per range. If value is outside every range,
    /// decimal digit count is set to zero for default range is used. Ranges are evaluated in order they are in
    /// <see cref="InputRangesProperty"/>.
    /// Where bit confused: Since every range also needs a step size, steps are used of the range that is
    /// used for an actual value. If actual value is max, than range determined by <see cref="Max"/> is used.
    /// If value is min value, than range determined by <see cref="Min"/> is used.
    /// If value is inside range, full range step size is applied. So to reach values inside another range, the range overlapping is needed.
    /// </remarks>
    [TemplatePart(Name = "PART_InputTextBox", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_UpRepeatButton", Type = typeof(RepeatButton))]
    [TemplatePart(Name = "PART_DownRepeatButton", Type = typeof(RepeatButton))]
    [ContentProperty("InputRanges")]
    public class FlexibleNumericUpDown : Control {
        /// <summary>
        /// Decimal separator for comma.
        /// </summary>
        private const string NumberDecimalSeparatorComma = ",";

        /// <summary>
        /// Decimal separator for point.
        /// </summary>
        private const string NumberDecimalSeparatorPoint = ".";

        /// <summary>
        /// <see cref="DependencyProperty"/> for <see cref="Min"/>.
        /// </summary>
        public static readonly DependencyProperty MinProperty;

        /// <summary>
        /// <see cref="DependencyProperty"/> for <see cref="Max"/>.
        /// </summary>
        public static readonly DependencyProperty MaxProperty;

        /// <summary>
        /// <see cref="DependencyProperty"/> for <see cref="DecimalPlaces"/>.
        /// </summary>
        public static readonly DependencyProperty DecimalPlacesProperty;

        /// <summary>
        /// <see cref="DependencyProperty"/> for <see cref="StepSize"/>.
        /// </summary>
        public static readonly DependencyProperty StepSizeProperty;

        /// <summary>
        /// <see cref="DependencyProperty"/> for <see cref="Value"/>.
        /// </summary>
        public static readonly DependencyProperty ValueProperty;

        /// <summary>
        /// <see cref="DependencyProperty"/> for <see cref="InputRanges"/>.
        /// </summary>
        public static readonly DependencyProperty InputRangesProperty;

        /// <summary>
        /// Input text box of the template.
        /// </summary>
        private TextBox _textBox;

        /// <summary>
        /// Class constructor.
        /// </summary>
        static FlexibleNumericUpDown() {
            // Default limits are the infinities, so Clamp never changes a value until Min or Max
            // is set.
            MinProperty = DependencyProperty.Register("Min", typeof (double), typeof (FlexibleNumericUpDown), new PropertyMetadata(Double.NegativeInfinity));
            MaxProperty = DependencyProperty.Register("Max", typeof (double), typeof (FlexibleNumericUpDown), new PropertyMetadata(Double.PositiveInfinity));
            // Zero decimal places by default; together with integer-only ranges this blocks
            // decimal-separator keys.
            DecimalPlacesProperty = DependencyProperty.Register("DecimalPlaces", typeof (int), typeof (FlexibleNumericUpDown), new PropertyMetadata(0));
            StepSizeProperty = DependencyProperty.Register("StepSize", typeof (double), typeof (FlexibleNumericUpDown), new PropertyMetadata(1.0));
            // Two-way binding by default, so bound sources get every rounded and clamped value
            // written back.
            ValueProperty = DependencyProperty.Register("Value", typeof (double), typeof (FlexibleNumericUpDown),
                new FrameworkPropertyMetadata(0.0, OnValueChanged) {BindsTwoWayByDefault = true});
            // The default is null here; the instance constructor sets a fresh collection so each
            // control gets its own list.
            InputRangesProperty = DependencyProperty.Register("InputRanges", typeof (IList), typeof (FlexibleNumericUpDown),
                new PropertyMetadata(null, OnInputRangesChanged));
            DefaultStyleKeyProperty.OverrideMetadata(typeof (FlexibleNumericUpDown), new FrameworkPropertyMetadata(typeof (FlexibleNumericUpDown)));
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        public FlexibleNumericUpDown() {
            // A new list per instance; a shared default in the metadata would make every control
            // share one list of ranges.
            InputRanges = new ObservableCollection<InputRange>();
        }

        /// <summary>
        /// Default amount of decimal places for values not inside any <see cref="InputRange"/>.
        /// </summary>
        public int DecimalPlaces {
            get { return (int) GetValue(DecimalPlacesProperty); }
            set { SetValue(DecimalPlacesProperty, value); }
        }

        /// <summary>
        /// List of ranges, that are used to determine allowed values for this control.
        /// </summary>
        public IList InputRanges {
            get { return (IList) GetValue(InputRangesProperty); }
            set { SetValue(InputRangesProperty, value); }
        }

        /// <summary>
        /// Maximum allowed value.
        /// </summary>
        public double Max {
            get { return (double) GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }

        /// <summary>
        /// Minimum allowed value.
        /// </summary>
        public double Min {
            get { return (double) GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }

        /// <summary>
        /// Step size of increment or decrement.
        /// </summary>
        public double StepSize {
            get { return (double) GetValue(StepSizeProperty); }
            set { SetValue(StepSizeProperty, value); }
        }

        /// <summary>
        /// Value of this control.
        /// </summary>
        public double Value {
            get { return (double) GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Adjust given value to decimal places.
        /// </summary>
        /// <param name="value">Value to adjust.</param>
        /// <param name="range">Input range to use decimal place count from.</param>
        /// <returns>Adjusted value</returns>
        private double AdjustValue(double value, InputRange range) {
            // Clamps before rounding, so the result stays within Min and Max before the range
            // precision is applied.
            var clampedValue = Clamp(value);
            // Rounds with the range's precision; for example 3.14159 with 2 places becomes 3.14.
            return Math.Round(clampedValue, range.DecimalPlaces);
        }

        /// <summary>
        /// Clamps value to min and max values.
        /// </summary>
        /// <param name="value">Value to clamp.</param>
        /// <returns>Clamped value.</returns>
        private double Clamp(double value) {
            // Min is checked first, so if Min is greater than Max the result is Min.
            if (Min > value)
                return Min;
            if (Max < value)
                return Max;
            return value;
        }

        /// <summary>
        /// Creates a default input range, using current step size, decimal place count, minimum and maximum.
        /// </summary>
        /// <returns><see cref="InputRange"/>.</returns>
        private InputRange CreateDefaultInputRange() {
            // Used when no configured range matches; it carries the control-wide step, precision
            // and limits.
            return new InputRange {
                                      DecimalPlaces = DecimalPlaces,
                                      Min = Min,
                                      Max = Max,
                                      StepSize = StepSize
                                  };
        }

        /// <summary>
        /// Gets the input range containing value.
        /// </summary>
        /// <param name="value">Value to determine input range for.</param>
        /// <returns><see cref="InputRange"/></returns>
        private InputRange GetInputRange(double value) {
            // Both ends are inclusive, so at a shared border the first range in the list wins.
            return GetInputRange(r => r.Min <= value && r.Max >= value);
        }

        /// <summary>
        /// Get input range for predicate.
        /// </summary>
        /// <param name="predicate">Predicate to search for values.</param>
        /// <returns><see cref="InputRange"/></returns>
        /// <remarks>
        /// If no predicate matches, a default input range is returned.
        /// </remarks>
        private InputRange GetInputRange(Func<InputRange, bool> predicate) {
            // A null list is allowed and means only the default range applies.
            if (InputRanges == null)
                return CreateDefaultInputRange();
            // OfType skips entries that are not InputRange, and list order decides which match is
            // used.
            var range = InputRanges.OfType<InputRange>().FirstOrDefault(predicate);
            return range ?? CreateDefaultInputRange();
        }

        /// <summary>
        /// Loses focus.
        /// </summary>
        private void LoseFocus() {
            // Clearing keyboard focus does not always raise LostFocus on the text box, so the
            // commit is called directly.
            Keyboard.ClearFocus();
            // When LostFocus is also raised, the commit runs twice; it sets the same value, so the
            // result does not change.
            OnLostFocus();
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            // Direct casts throw if the template lacks any of the three named parts.
            _textBox = (TextBox) Template.FindName("PART_InputTextBox", this);
            var upButton = (RepeatButton) Template.FindName("PART_UpRepeatButton", this);
            var downButton = (RepeatButton) Template.FindName("PART_DownRepeatButton", this);
            // Handlers are attached on each template application, so the old parts are not
            // unsubscribed here.
            _textBox.LostFocus += OnLostFocus;
            _textBox.KeyDown += OnKeyDown;
            _textBox.PreviewTextInput += OnPreviewTextInput;
            // Fills the text as soon as the text box exists, since value changes made earlier
            // could not reach it.
            UpdateTextBox();
            upButton.Click += OnUp;
            downButton.Click += OnDown;
        }

        /// <summary>
        /// Event logic for down button click.
        /// </summary>
        private void OnDown(object sender, RoutedEventArgs e) {
            // The lower bound is exclusive, so a value sitting on a range's Min uses the range
            // below it and can step into it. Example: ranges [0,1] step 0.1 and [1,10] step 1;
            // from 1 the down step is 0.1, giving 0.9.
            var range = GetInputRange(r => r.Min < Value && r.Max >= Value);
            // The step is rounded with the precision of the range it came from, not the range the
            // result lands in.
            UpdateValue(Value - range.StepSize, range);
        }

        /// <summary>
        /// Event handler for single input range changed.
        /// </summary>
        private void OnInputRangeChanged(object sender, PropertyChangedEventArgs e) {
            // A change to any range's limits, step or precision re-clamps and re-rounds the
            // current value.
            ReadjustValue();
        }

        /// <summary>
        /// Event handler for input ranges changed.
        /// </summary>
        private static void OnInputRangesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((FlexibleNumericUpDown) d).OnInputRangesChanged(e);
        }

        /// <summary>
        /// Event logic for input ranges changed.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        private void OnInputRangesChanged(DependencyPropertyChangedEventArgs e) {
            // old value might be observable collection
            if (e.OldValue is INotifyCollectionChanged) {
                // unregister for property changed events of it's containing InputRanges
                var oldList = e.OldValue as IEnumerable;
                // Old InputRanges are unsubscribed so that ranges which were removed no longer
                // trigger readjusting.
                if (oldList != null) {
                    // unregister every old InputRange
                    foreach (var r in oldList.OfType<InputRange>()) {
                        r.PropertyChanged -= OnInputRangeChanged;
                    }
                }

                ((INotifyCollectionChanged) e.OldValue).CollectionChanged -= OnInputRangesCollectionChanged;
            }

            // new value might be observable collection
            if (e.NewValue is INotifyCollectionChanged) {
                // The handler is removed before it is added, so assigning the same collection
                // again does not register it twice.
                var newColl = (INotifyCollectionChanged) e.NewValue;
                newColl.CollectionChanged -= OnInputRangesCollectionChanged;
                newColl.CollectionChanged += OnInputRangesCollectionChanged;

                // register for property changed events of it's containing InputRanges
                var newList = e.NewValue as IEnumerable;
                // Ends early only for a collection that is not enumerable; after that no readjust
                // is done for the new list.
                if (newList == null) return;
                // Ranges already in the list are subscribed as well; the collection handler only
                // sees ranges added later.
                foreach (var r in newList.OfType<InputRange>()) {
                    r.PropertyChanged -= OnInputRangeChanged;
                    r.PropertyChanged += OnInputRangeChanged;
                }
            }
        }

        /// <summary>
        /// Event logic for input ranges colletion changed.
        /// </summary>
        private void OnInputRangesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // Removed ranges stop notifying; a Reset event gives no OldItems, so nothing is
            // removed in that case.
            var oldItems = e.OldItems?.OfType<InputRange>() ?? Enumerable.Empty<InputRange>();
            // Materialized once so that the loop below does not enumerate the event's list again.
            var newItems = (e.NewItems?.OfType<InputRange>() ?? Enumerable.Empty<InputRange>()).ToList();

            // remove old items from property change listeners
            foreach (var oldItem in oldItems) {
                oldItem.PropertyChanged -= OnInputRangeChanged;
            }

            // remove new items from property change listeners and add from start - double registrations are prevented by code above. But
            // if silently we get a new container we re-register here
            foreach (var newItem in newItems) {
                newItem.PropertyChanged -= OnInputRangeChanged;
                newItem.PropertyChanged += OnInputRangeChanged;
            }

            // After any add, remove or move, the value is re-clamped and rounded with the range
            // that now contains it.
            ReadjustValue();
        }

        /// <summary>
        /// Event handler for textbox key down.
        /// </summary>
        /// <remarks>
        /// Only numbers are allowed to be input. Up and Down button are used for stepping.
        /// The decimal places are taken into account: If the current ranges got any decimal places,
        /// decimal point is allowed.</remarks>
        private void OnKeyDown(object sender, KeyEventArgs e) {
            // The UI culture decides which separator key is accepted and how text is parsed and
            // shown.
            var decimalSepartorInUse = CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
            // find out if decimal input should be allowed (only if user wants integers)
            var onlyIntegerAllowed = DecimalPlaces == 0 &&
                                     (InputRanges == null || InputRanges.OfType<InputRange>().All(r => r.DecimalPlaces == 0));

            switch (e.Key) {
                // decimal places
                case Key.Decimal:
                case Key.OemComma:
                    // A comma is accepted only when the culture uses comma and some precision
                    // above zero exists.
                    e.Handled = decimalSepartorInUse != NumberDecimalSeparatorComma || onlyIntegerAllowed;
                    break;
                case Key.OemPeriod:
                    // A period follows the same rule as the comma, but for point cultures.
                    e.Handled = decimalSepartorInUse != NumberDecimalSeparatorPoint || onlyIntegerAllowed;
                    break;

                // if return pressed, lose focus
                case Key.Return:
                    // Handled so that the key does not reach parent controls or default buttons.
                    e.Handled = true;
                    LoseFocus();
                    break;

                // if tab pressed, lose focus and do nothing else
                case Key.Tab:
                    e.Handled = true;
                    LoseFocus();
                    break;

                // minus only if negative values are allowed
                case Key.Subtract:
                case Key.OemMinus:
                    // A minus sign is accepted only when Min is negative and the caret is at the
                    // start or the whole text is selected. Because && binds before ||, that is Min
                    // >= 0 || (partial selection && start > 0).
                    e.Handled = Min >= 0 || _textBox.SelectedText.Length != _textBox.Text.Length &&
                                _textBox.SelectionStart != 0;
                    break;

                // numbers and editing keys are allowed
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                case Key.NumPad0:
                case Key.NumPad1:
                case Key.NumPad2:
                case Key.NumPad3:
                case Key.NumPad4:
                case Key.NumPad5:
                case Key.NumPad6:
                case Key.NumPad7:
                case Key.NumPad8:
                case Key.NumPad9:

                // Editing and arrow keys are not handled, so the text box processes them as usual.
                case Key.Back:
                case Key.Left:
                case Key.Right:
                case Key.Delete:
                    break;

                // all other things are not allowed
                default:
                    // Blocks all other keys, including Up and Down; stepping happens only through
                    // the buttons.
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Event handler for textbox text input.
        /// </summary>
        /// <remarks>
        /// A digit key gives a symbol with a modifier on many layouts (e.g. Shift+1 gives "!"), so the typed
        /// text is checked as well: only digits, the decimal separator and the minus sign get through.</remarks>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e) {
            var decimalSepartorInUse = CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
            e.Handled = e.Text.Any(c => (c < '0' || c > '9') && c.ToString() != decimalSepartorInUse && c != '-');
        }

        /// <summary>
        /// Event handler for lose focus.
        /// </summary>
        private void OnLostFocus(object sender, RoutedEventArgs e) {
            OnLostFocus();
        }

        /// <summary>
        /// Event logic for lose focus.
        /// </summary>
        private void OnLostFocus() {
            double v;
            // NumberStyles.Any also accepts thousands separators, currency signs and exponents in
            // the current culture.
            if (Double.TryParse(_textBox.Text, NumberStyles.Any, CultureInfo.CurrentUICulture, out v)) {
                var clampedValue = Clamp(v);
                var inputRange = GetInputRange(clampedValue);
                UpdateValue(clampedValue, inputRange);
            }
            else {
                // Text that cannot be parsed resets the value to 0, clamped into Min..Max.
                var clampedValue = Clamp(0);
                var inputRange = GetInputRange(clampedValue);
                UpdateValue(clampedValue, inputRange);
            }
        }

        /// <summary>
        /// Event logic for up button click.
        /// </summary>
        private void OnUp(object sender, RoutedEventArgs e) {
            // The upper bound is exclusive, so a value at a range's Max uses the range above it
            // and can step into it.
            var range = GetInputRange(r => r.Min <= Value && r.Max > Value);
            UpdateValue(Value + range.StepSize, range);
        }

        /// <summary>
        /// Event handler for value changed.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((FlexibleNumericUpDown) d).UpdateTextBox();
        }

        /// <summary>
        /// Readjsusts current value after something changed.
        /// </summary>
        private void ReadjustValue() {
            // input ranges changed, so value should be decimal place rounded again
            var clampedValue = Clamp(Value);
            // The range is chosen by the clamped value, both ends inclusive, so its precision
            // applies to this value.
            var inputRange = GetInputRange(clampedValue);
            UpdateValue(clampedValue, inputRange);
        }

        /// <summary>
        /// Updates text box if it is there.
        /// </summary>
        private void UpdateTextBox() {
            // Value changes that come before the template is applied leave no text;
            // OnApplyTemplate fills it later.
            if (_textBox == null)
                return;
            // The full double is shown without format digits; rounding is done only by
            // AdjustValue.
            _textBox.Text = Value.ToString(CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Updates value.
        /// </summary>
        /// <param name="value">Value to set.</param>
        /// <param name="range">Range to use fore decimal places.</param>
        private void UpdateValue(double value, InputRange range) {
            // Every path goes through clamping and rounding, so Value never holds more digits than
            // its range allows.
            var preciseValue = AdjustValue(value, range);
            // Setting Value raises OnValueChanged, which refreshes the text only when the value
            // actually changed.
            Value = preciseValue;
            // Called explicitly so that text the user edited is replaced even if Value itself did
            // not change.
            UpdateTextBox();
        }
    }
}
