/// <summary>
/// NumericUpDownControl.xaml interne Logik
/// </summary>

using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

#pragma warning disable 1591

namespace Cyravex.Windows.Controls.NumericUpDown
{
	/// <summary>
	/// Interaktionslogik für NumericUpDownControl.xaml
	/// </summary>
	public partial class NumericUpDownControl
	{
		#region Public Events

		/// <summary>
		/// Raised through OnNummericValueChanged with the control and the committed NummericValue
		/// string. The shown code raises it after a button step, a lost-focus commit, or a clamp
		/// while typing, but not when NummericValue is changed from outside.
		/// </summary>
		public event Action<object, string> NummericValueChanged;

		#endregion // Public Events

		#region Public Dependency Properties

		/// <summary>
		/// Maximum count of digits allowed after the first decimal separator. With the default 0,
		/// OnKeyDown marks the separator keys handled, and the Loaded handler throws for negative
		/// values.
		/// </summary>
		public static readonly DependencyProperty DecimalPlacesProperty =
		 DependencyProperty.Register("DecimalPlaces", typeof(int),
							  typeof(NumericUpDownControl),
							  new PropertyMetadata(0));


		public static readonly DependencyProperty ErrorToolTipProperty =
		 DependencyProperty.Register("ErrorToolTip", typeof(string),
							  typeof(NumericUpDownControl),
							  new PropertyMetadata(null));


		/// <summary>
		/// Cleared at the start of every text change and set to true only when the text does not
		/// parse as a number in the current culture.
		/// </summary>
		public static readonly DependencyProperty IsErrorProperty =
			DependencyProperty.Register("IsError", typeof(bool),
							  typeof(NumericUpDownControl),
							  new PropertyMetadata(false));


		public static readonly DependencyProperty NumericUpDownStyleProperty =
		 DependencyProperty.Register("NumericUpDownStyle", typeof(NumericUpDownStyles),
							  typeof(NumericUpDownControl),
							  new PropertyMetadata(NumericUpDownStyles.Normal));


		/// <summary>
		/// Read as an invariant-culture number. When it is empty, the step buttons use
		/// double.MaxValue as the bound and the text-change check skips the upper limit.
		/// </summary>
		public static readonly DependencyProperty MaxNummericValueProperty =
			DependencyProperty.Register("MaxNummericValue", typeof(string),
							  typeof(NumericUpDownControl),
							  new PropertyMetadata(""));


		public static readonly DependencyProperty MinNummericValueProperty =
			DependencyProperty.Register("MinNummericValue", typeof(string),
							  typeof(NumericUpDownControl),
							  new PropertyMetadata(""));


		public static readonly DependencyProperty NumericHeaderProperty =
			DependencyProperty.Register("NumericHeader", typeof(string),
							  typeof(NumericUpDownControl),
							  new PropertyMetadata(""));


		/// <summary>
		/// When this is LostFocus, typed values are stored unclamped and are clamped to Min and Max
		/// only when focus leaves. Any other value clamps on each text change.
		/// </summary>
		public static readonly DependencyProperty NummericValidationProperty =
			DependencyProperty.Register("NummericValidation", typeof(UpdateSourceTrigger),
							  typeof(NumericUpDownControl),
							  new PropertyMetadata(UpdateSourceTrigger.PropertyChanged));


		/// <summary>
		/// Committed value as an invariant-culture string, while the text box shows it in the
		/// current culture. For example, "1.5" is displayed as "1,5" under a culture whose
		/// separator is a comma.
		/// </summary>
		public static readonly DependencyProperty NummericValueProperty =
			DependencyProperty.Register("NummericValue", typeof(string),
							  typeof(NumericUpDownControl),
							  new PropertyMetadata(""));


		/// <summary>
		/// A null step makes either button handler store 1 here on the first click, so later clicks
		/// read 1.
		/// </summary>
		public static readonly DependencyProperty StepSizeProperty =
			DependencyProperty.Register("StepSize", typeof(double?),
							  typeof(NumericUpDownControl),
							  new PropertyMetadata(null));


		/// <summary>
		/// Mirrors _currentValue after each parsed, unclamped edit.
		/// </summary>
		public static readonly DependencyProperty TemporaryValueProperty =
			DependencyProperty.Register("TemporaryValue", typeof(string),
							  typeof(NumericUpDownControl),
							  new PropertyMetadata(null));


		public static readonly DependencyProperty TextboxWidthProperty =
			DependencyProperty.Register("TextboxWidth", typeof(double),
							  typeof(NumericUpDownControl),
							  new PropertyMetadata(0.0));

		/// <summary>
		/// Executed with a null parameter after Return moves focus onward.
		/// </summary>
		public static readonly DependencyProperty EnterCommandProperty =
			DependencyProperty.Register("EnterCommand", typeof(ICommand),
				typeof(NumericUpDownControl),
				new PropertyMetadata(null));

		#endregion // Public Dependency Properties

		#region Public Properties

		public int DecimalPlaces
		{
			get => (int)GetValue(DecimalPlacesProperty);
			set => SetValue(DecimalPlacesProperty, value);
		}

		public string ErrorToolTip
		{
			get => (string)GetValue(ErrorToolTipProperty);
			set => SetValue(ErrorToolTipProperty, value);
		}

		public bool IsError
		{
			get => (bool)GetValue(IsErrorProperty);
			set => SetValue(IsErrorProperty, value);
		}

		public NumericUpDownStyles NumericUpDownStyle
		{
			get => (NumericUpDownStyles)GetValue(NumericUpDownStyleProperty);
			set => SetValue(NumericUpDownStyleProperty, value);
		}

		public string MaxNummericValue
		{
			get => (string)GetValue(MaxNummericValueProperty);
			// Only assignments through this wrapper turn an empty string into "1". The registered
			// default "" stays empty and is read as having no upper limit.
			set => SetValue(MaxNummericValueProperty, value != "" ? value : "1");
		}

		public string MinNummericValue
		{
			get => (string)GetValue(MinNummericValueProperty);
			// Likewise, only this wrapper turns an empty string into "0"; the empty default means
			// no lower limit.
			set => SetValue(MinNummericValueProperty, value != "" ? value : "0");
		}

		public string NumericHeader
		{
			get => (string)GetValue(NumericHeaderProperty);
			set => SetValue(NumericHeaderProperty, value);
		}

		public UpdateSourceTrigger NummericValidation
		{
			get => (UpdateSourceTrigger)GetValue(NummericValidationProperty);
			set => SetValue(NummericValidationProperty, value);
		}

		public string NummericValue
		{
			get => (string)GetValue(NummericValueProperty);
			set => SetValue(NummericValueProperty, value);
		}

		public double? StepSize
		{
			get => (double?)GetValue(StepSizeProperty);
			set => SetValue(StepSizeProperty, value);
		}

		public string TemporaryValue
		{
			get => (string)GetValue(TemporaryValueProperty);
			set => SetValue(TemporaryValueProperty, value);
		}

		public double TextboxWidth
		{
			get => (double)GetValue(TextboxWidthProperty);
			set => SetValue(TextboxWidthProperty, value);
		}

		/// <summary>
		/// Plain field rather than a dependency property. It is filled in the Loaded handler with
		/// the "Min: … Max: …" text.
		/// </summary>
		public string NoErrorToolTip
		{
			get => _noErrorToolTip;
			set => _noErrorToolTip = value;
		}

		public ICommand EnterCommand
		{
			get => (ICommand)GetValue(EnterCommandProperty);
			set => SetValue(EnterCommandProperty, value);
		}

		#endregion // Public Properties

		#region Constructors

		public NumericUpDownControl()
		{
			InitializeComponent();
			// Used to watch NummericValue for changes made from outside the control. It is
			// subscribed in the Loaded handler and released in the Unloaded handler.
			_descriptor = DependencyPropertyDescriptor.FromProperty(NummericValueProperty, typeof(NumericUpDownControl));
		}

		#endregion // Constructors

		#region Private Methods

		/// <summary>
		/// Counts the characters after the first separator and compares that count with
		/// DecimalPlaces. Null, empty, or separator-free text always passes. A point is looked for
		/// before a comma. For example, "12.345" with DecimalPlaces 2 gives IndexOf 2, plus 1 is 3,
		/// and 6 - 3 = 3 &gt; 2, so it returns false.
		/// </summary>
		private bool CheckNumberDecimalPlaces(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return true;
			}
			else if (value.Contains(NumberDecimalSeparatorPoint))
			{
				var tmpSeperatorPosition =
					value.IndexOf(NumberDecimalSeparatorPoint, StringComparison.Ordinal) +
					1;

				return value.Length - tmpSeperatorPosition <= DecimalPlaces;
			}
			else if (value.Contains(NumberDecimalSeparatorComma))
			{
				var tmpSeperatorPosition =
					value.IndexOf(NumberDecimalSeparatorComma, StringComparison.Ordinal) +
					1;

				return value.Length - tmpSeperatorPosition <= DecimalPlaces;
			}
			else
			{
				return true;
			}
		}

		private static string ConvertNummericValueByCulturInfo(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return "";
			}

			return Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Steps down from _currentValue, the last parsed text, rather than from the committed
		/// value, then clamps the result to the Min/Max range. For example, with min 0, text "0.5"
		/// and step 1, the result -0.5 is clamped to 0.
		/// </summary>
		private void DecreaseNummericButtonClick(object sender, RoutedEventArgs e)
		{
			var maxValue = string.IsNullOrEmpty(MaxNummericValue) ? double.MaxValue : Convert.ToDouble(MaxNummericValue, CultureInfo.InvariantCulture);
			var minValue = string.IsNullOrEmpty(MinNummericValue) ? double.MinValue : Convert.ToDouble(MinNummericValue, CultureInfo.InvariantCulture);

			// An empty committed value counts as 0. Once the committed value has reached the
			// minimum, the click does nothing.
			if (Convert.ToDouble(string.IsNullOrEmpty(NummericValue) ? "0" : NummericValue, CultureInfo.InvariantCulture) > minValue)
			{
				if (StepSize == null)
				{
					StepSize = 1;
				}

				// An empty _currentValue, from an empty text box, starts the step from 0.
				var tempValue = Convert.ToDouble(string.IsNullOrEmpty(_currentValue) ? "0" : _currentValue, CultureInfo.InvariantCulture);
				tempValue -= StepSize.Value;

				if (tempValue > maxValue)
				{
					tempValue = maxValue;
				}

				if (tempValue < minValue)
				{
					tempValue = minValue;
				}

				UpdateNummericValue(tempValue, NummericTextBox);
				OnNummericValueChanged();
			}
		}

		/// <summary>
		/// Mirror of the decrease handler: it steps up from _currentValue, clamps to the range, and
		/// does nothing once the committed value has reached the maximum.
		/// </summary>
		private void IncreaseNummericButtonClick(object sender, RoutedEventArgs e)
		{
			var maxValue = string.IsNullOrEmpty(MaxNummericValue) ? double.MaxValue : Convert.ToDouble(MaxNummericValue, CultureInfo.InvariantCulture);
			var minValue = string.IsNullOrEmpty(MinNummericValue) ? double.MinValue : Convert.ToDouble(MinNummericValue, CultureInfo.InvariantCulture);

			if (Convert.ToDouble(string.IsNullOrEmpty(NummericValue) ? "0" : NummericValue, CultureInfo.InvariantCulture) < maxValue)
			{
				if (StepSize == null)
				{
					StepSize = 1;
				}

				var tempValue = Convert.ToDouble(string.IsNullOrEmpty(_currentValue) ? "0" : _currentValue, CultureInfo.InvariantCulture);
				tempValue += StepSize.Value;

				if (tempValue > maxValue)
				{
					tempValue = maxValue;
				}

				if (tempValue < minValue)
				{
					tempValue = minValue;
				}

				UpdateNummericValue(tempValue, NummericTextBox);
				OnNummericValueChanged();
			}
		}

		/// <summary>
		/// The first Text assignment runs OnNummericTextBoxTextChanged, which refreshes
		/// _currentValue. Setting NummericValue then fires the descriptor callback, when
		/// subscribed, which rewrites the text with that handler detached. The last line reformats
		/// the text from the stored invariant string.
		/// </summary>
		private void UpdateNummericValue(double tempValue, TextBox nummericTextBox)
		{
			nummericTextBox.Text = tempValue.ToString(CultureInfo.CurrentCulture);
			NummericValue = tempValue.ToString(CultureInfo.InvariantCulture);
			nummericTextBox.Text = Convert.ToDouble(NummericValue, CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Works as a whitelist. Keys not listed below are marked handled, and the listed keys pass
		/// unmarked only under the conditions shown.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			var numberDecimalSeperator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

			switch (e.Key)
			{
				case Key.Decimal:
				case Key.OemComma:

					// The numpad decimal key and the comma key pass only when the current culture
					// uses a comma and decimals are allowed.
					if (numberDecimalSeperator != NumberDecimalSeparatorComma || DecimalPlaces == 0)
					{
						e.Handled = true;
					}

					break;

				case Key.OemPeriod:

					// The period key passes only when the current culture uses a point and
					// decimals are allowed.
					if (numberDecimalSeperator != NumberDecimalSeparatorPoint || DecimalPlaces == 0)
					{
						e.Handled = true;
					}

					break;

				case Key.Return:

					e.Handled = true;
					// Moves focus to the element after NumericHeaderTextbox before the command
					// runs.
					NumericHeaderTextbox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
					EnterCommand?.Execute(null);
					break;

				case Key.Tab:

					e.Handled = true;
					NumericHeaderTextbox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
					break;

				case Key.Subtract:
				case Key.OemMinus:

					// A minus sign passes only when the whole text is selected or the caret sits
					// at position 0.
					if (NummericTextBox.SelectedText.Length != NummericTextBox.Text.Length && NummericTextBox.SelectionStart != 0)
					{
						e.Handled = true;
					}

					break;

				case Key.Back:
				case Key.Left:
				case Key.Right:
				case Key.Delete:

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
					break;

				default:
					e.Handled = true;
					break;
			}
		}

		private void OnNumericUpDownControlLoaded(object sender, RoutedEventArgs e)
		{
			if (DecimalPlaces < 0)
			{
				// Checked on each load, so a negative DecimalPlaces set in markup fails here.
				throw new OutOfRangeException("decimal places are smaller than 0.");
			}

			// The handler is detached so that writing the initial text skips validation and
			// clamping. _currentValue is seeded with the committed value while it is off.
			NummericTextBox.TextChanged -= OnNummericTextBoxTextChanged;
			NummericTextBox.Text = ConvertNummericValueByCulturInfo(NummericValue);
			_currentValue = NummericValue;
			NummericTextBox.TextChanged += OnNummericTextBoxTextChanged;

			// Uses the raw Min and Max strings, so an empty bound shows as an empty gap.
			NoErrorToolTip = "Min: " + MinNummericValue + " Max: " + MaxNummericValue;

			// Paired with the removal in Unloaded. Because it is added on each load, a reload does
			// not stack handlers as long as each load was matched by an unload.
			_descriptor.AddValueChanged(this, OnNummericValueChangedFromOutside);
		}

		private void OnNumericUpDownControlUnloaded(object sender, RoutedEventArgs e)
		{
			_descriptor.RemoveValueChanged(this, OnNummericValueChangedFromOutside);
		}

		private void OnNummericTextBoxGotFocus(object sender, RoutedEventArgs e)
		{
			if (sender is TextBox numericTextBox)
			{
				numericTextBox.SelectAll();
			}
		}

		private void OnNummericTextBoxLostFocus(object sender, RoutedEventArgs e)
		{
			// Both null means nothing was typed and nothing was committed.
			if (NummericValue == null && _currentValue == null)
			{
				return;
			}

			// A null NummericValue with text present counts as a change. Otherwise the committed
			// and pending strings are compared as strings.
			if (NummericValue == null && _currentValue != null || !NummericValue.Equals(_currentValue))
			{
				if (NummericValidation == UpdateSourceTrigger.LostFocus)
				{
					// A null _currentValue, from empty text, converts to 0 here. With a positive
					// minimum, that 0 becomes MinNummericValue.
					var currentValue = Convert.ToDouble(_currentValue, CultureInfo.InvariantCulture);
					var minValue = string.IsNullOrEmpty(MinNummericValue) ? double.MinValue : Convert.ToDouble(MinNummericValue, CultureInfo.InvariantCulture);

					// Clamps to the unrounded Min/Max strings, unlike the rounding done in the
					// text-change handler.
					if (currentValue < minValue)
					{
						_currentValue = MinNummericValue;
					}
					else if (!string.IsNullOrEmpty(MaxNummericValue) && currentValue > Convert.ToDouble(MaxNummericValue, CultureInfo.InvariantCulture))
					{
						_currentValue = MaxNummericValue;
					}
				}

				// Committing fires the outside-change callback, which refreshes the text. The
				// event is raised after that.
				NummericValue = _currentValue;
				OnNummericValueChanged();
			}

			if (sender is TextBox numericTextBox)
			{
				// Reformats the text in the current culture even when nothing changed, so partial
				// input such as "1." is redrawn.
				numericTextBox.Text = ConvertNummericValueByCulturInfo(_currentValue);
			}
		}

		private void OnNummericTextBoxMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (sender is TextBox numericTextBox)
			{
				numericTextBox.SelectAll();
			}
		}

		/// <summary>
		/// Runs on every edit. Each early return keeps _currentValue at its last accepted value,
		/// except for empty text, which clears it.
		/// </summary>
		private void OnNummericTextBoxTextChanged(object sender, TextChangedEventArgs e)
		{
			IsError = false;

			if (!(sender is TextBox numericTextBox) || string.IsNullOrEmpty(numericTextBox.Text))
			{
				// Empty text leaves NummericValue untouched until focus leaves.
				_currentValue = null;
				return;
			}

			// A lone minus sign is accepted as an intermediate state without parsing.
			if (numericTextBox.Text.Length == 1 && numericTextBox.Text == "-")
			{
				e.Handled = true;
				return;
			}

			if (!CheckNumberDecimalPlaces(numericTextBox.Text))
			{
				e.Handled = true;
				// Restores the previous value. This assignment runs this handler again with that
				// old text. The caret is then put at the end.
				numericTextBox.Text = ConvertNummericValueByCulturInfo(_currentValue);
				numericTextBox.SelectionStart = numericTextBox.Text.Length;
				return;
			}

			if (numericTextBox.Text.Length == 1)
			{
				if (numericTextBox.Text == "." || numericTextBox.Text == ",")
				{
					e.Handled = true;
					// A lone separator becomes "0." or "0,", and this runs the handler again with
					// parsable text.
					numericTextBox.Text = "0" + numericTextBox.Text;
					numericTextBox.SelectionStart = numericTextBox.Text.Length;
					return;
				}
			}

			// Parses with the current culture, while _currentValue and the bounds use the
			// invariant culture.
			if (!double.TryParse(numericTextBox.Text, out double tempValue))
			{
				e.Handled = true;
				numericTextBox.SelectAll();
				IsError = true;
				return;
			}

			// In LostFocus mode the value is kept as typed, out of range or not, until
			// OnNummericTextBoxLostFocus clamps it.
			if (NummericValidation == UpdateSourceTrigger.LostFocus)
			{
				_currentValue = tempValue.ToString(CultureInfo.InvariantCulture);
				TemporaryValue = _currentValue;
			}
			else
			{
				if (!string.IsNullOrEmpty(MinNummericValue) &&
					tempValue < Convert.ToDouble(MinNummericValue, CultureInfo.InvariantCulture))
				{
					var tempMinNumericValue = MaxNummericValue;

					if (DecimalPlaces >= 0)
					{
						// Rounds the minimum up to DecimalPlaces so the shown value stays within
						// the allowed digits and the range. For example, min "0.125" with 2 places
						// gives ceil(12.5) = 13, and 13 / 100 = 0.13.
						var decimalScale = Math.Pow(10, DecimalPlaces);
						var roundedValue =
							Math.Ceiling(Convert.ToDouble(MinNummericValue, CultureInfo.InvariantCulture) *
										 decimalScale) /
							decimalScale;
						tempMinNumericValue = roundedValue.ToString(CultureInfo.InvariantCulture);
					}

					// Setting the text runs this handler again. The rounded minimum is not below
					// the minimum, so that pass stores it in _currentValue.
					numericTextBox.Text = ConvertNummericValueByCulturInfo(tempMinNumericValue);
					NummericValue = tempMinNumericValue;
					OnNummericValueChanged();
					numericTextBox.SelectAll();
					e.Handled = true;
				}
				else if (!string.IsNullOrEmpty(MaxNummericValue) &&
						 tempValue > Convert.ToDouble(MaxNummericValue, CultureInfo.InvariantCulture))
				{
					var tempMaxNumericValue = MaxNummericValue;

					if (DecimalPlaces >= 0)
					{
						// Rounds the maximum down instead. For example, max "9.999" with 2 places
						// gives floor(999.9) = 999, so 9.99.
						var decimalScale = Math.Pow(10, DecimalPlaces);
						var roundedValue = Math.Floor(
												Convert.ToDouble(
													MaxNummericValue,
													CultureInfo.InvariantCulture) *
												decimalScale) /
										decimalScale;
						tempMaxNumericValue =
							roundedValue.ToString(CultureInfo.InvariantCulture);
					}

					e.Handled = true;
					numericTextBox.Text = ConvertNummericValueByCulturInfo(tempMaxNumericValue);
					NummericValue = tempMaxNumericValue;
					OnNummericValueChanged();
					numericTextBox.SelectAll();
				}
				else
				{
					// An in-range value is only held as pending here. NummericValue changes later,
					// on lost focus or a button click.
					_currentValue = tempValue.ToString(CultureInfo.InvariantCulture);
					TemporaryValue = _currentValue;
				}
			}
		}

		private void OnNummericValueChanged()
		{
			NummericValueChanged?.Invoke(this, NummericValue);
		}

		private void OnNummericValueChangedFromOutside(object sender, EventArgs e)
		{
			// Detaching the text handler keeps an outside change from being clamped or echoed
			// back. The text and _currentValue simply follow the new value.
			NummericTextBox.TextChanged -= OnNummericTextBoxTextChanged;
			NummericTextBox.Text = ConvertNummericValueByCulturInfo(NummericValue);
			_currentValue = NummericValue;
			NummericTextBox.TextChanged += OnNummericTextBoxTextChanged;
			_currentValue = NummericValue;
		}

		#endregion // Private Methods

		#region Private Constants

		/// <summary>
		/// Matched against the culture's separator in OnKeyDown and searched for in the text by
		/// CheckNumberDecimalPlaces.
		/// </summary>
		private const string NumberDecimalSeparatorComma = ",";
		private const string NumberDecimalSeparatorPoint = ".";

		#endregion // Private Constants

		private string _noErrorToolTip;
		/// <summary>
		/// Invariant-culture string of the last accepted input, or null for empty text. It can
		/// differ from NummericValue until it is committed.
		/// </summary>
		private string _currentValue;
		private readonly DependencyPropertyDescriptor _descriptor;
	}
}

#pragma warning restore 1591
