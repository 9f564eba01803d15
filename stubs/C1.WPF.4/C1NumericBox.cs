// Stand-in for ComponentOne's C1NumericBox (not served by any registry): a text box holding a number, shown with
// the .NET number format in Format and the control's Language; typed text is parsed back on Enter or focus loss.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace C1.WPF
{
    public class C1NumericBox : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(C1NumericBox),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnShownValueChanged));

        public static readonly DependencyProperty FormatProperty = DependencyProperty.Register("Format", typeof(string), typeof(C1NumericBox),
            new PropertyMetadata(string.Empty, OnShownValueChanged));

        public C1NumericBox()
        {
            ShowValue();
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public string Format
        {
            get { return (string)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        private CultureInfo Culture => Language.GetSpecificCulture();

        private static void OnShownValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((C1NumericBox)d).ShowValue();

        private void ShowValue() => Text = Value.ToString(Format, Culture);

        private void Commit()
        {
            double value;
            // Typed text is taken without range limits in this stub, while ComponentOne's
            // C1NumericBox keeps Value within its Minimum and Maximum.
            if (double.TryParse(Text, NumberStyles.Any, Culture, out value))
            {
                Value = value;
            }
            ShowValue();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == LanguageProperty)
            {
                ShowValue();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                Commit();
            }
            base.OnKeyDown(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            Commit();
        }
    }
}
