/*
 * Sizes a RichTextBox from the text held in its Tag. Attaching the property subscribes to
 * TextChanged, and each text change measures the Tag text in the box's font and sets the box's
 * width from that measurement.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.Windows.Behaviors {
    // TextBlockの幅によって、隣り合うTextBlockの表示が行われないのを防ぐ。
    public class RichTextBoxWidthBehavior {

        public static readonly DependencyProperty RichTextBoxProperty =
            DependencyProperty.RegisterAttached("RichTextBox", typeof(RichTextBox), typeof(RichTextBoxWidthBehavior), new PropertyMetadata(OnRichTextBoxSet));

        public static ScrollViewer GetRichTextBox(DependencyObject obj) {
            return (ScrollViewer)obj.GetValue(RichTextBoxProperty);
        }

        public static void SetRichTextBox(DependencyObject obj, RichTextBox value) {
            obj.SetValue(RichTextBoxProperty, value);
        }
        private static void OnRichTextBoxSet(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs) {
            // The field receives the element the property is attached to, not the property's
            // value.
            _richTextBox = dependencyObject as RichTextBox;

            if (_richTextBox == null) {
                return;
            }

            _richTextBox.TextChanged += OnTextChanged;
        }
        static RichTextBox _richTextBox;

        private static void OnTextChanged(object sender, TextChangedEventArgs e) {
            var richTextBox = sender as RichTextBox;
            // Returns without resizing when Tag is null, so the width follows the Tag text and not
            // the typed content.
            if (richTextBox == null || richTextBox.Tag == null) {
                return;
            }
            var textSample = new TextBlock {
                FontSize = richTextBox.FontSize,
                FontFamily = richTextBox.FontFamily,
                FontStyle = richTextBox.FontStyle,
                Text = richTextBox.Tag.ToString()
            };
            // Measuring against an unbounded size gives the width the text needs without wrapping.
            // For example, a measured width of 80 becomes a box width of 100 after the 20 added
            // below.
            textSample.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            var size = textSample.DesiredSize;
            richTextBox.Width = size.Width + 20;
        }
    }
}
