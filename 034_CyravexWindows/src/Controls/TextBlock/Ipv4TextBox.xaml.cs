using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cyravex.Windows.Controls.TextBlock
{
    /// <summary>
    /// Interaction logic for Ipv4TextBox.xaml
    /// </summary>
    public partial class Ipv4TextBox : UserControl
    {
        public static readonly IPAddress              DefaultAddress  = IPAddress.Any;
        public static readonly DependencyProperty     AddressProperty = DependencyProperty.Register("Address", typeof(IPAddress), typeof(Ipv4TextBox), new UIPropertyMetadata(AddressPropertyChanged));
        /// <summary>
        /// Last accepted text of the octet being edited, used as the rollback value.
        /// </summary>
        private                                  string   _lastAcceptedText;

        public Ipv4TextBox()
        {
            InitializeComponent();

            _lastAcceptedText = string.Empty;
        }

        [Browsable(false)]
        public IPAddress Address
        {
            get
            {
                return (IPAddress)GetValue(AddressProperty);
            }
            set
            {
                SetValue(AddressProperty, value);
            }
        }

        public event Ipv4AddressChangedEventHandler AddressChanged;

        private static void AddressPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var ipcontrol = target as Ipv4TextBox;
            if (ipcontrol == null)
            {
                return;
            }
            // A null Address is shown as DefaultAddress, IPAddress.Any, so the fields display
            // 0.0.0.0.
            if (e.NewValue != null)
            {
                ipcontrol.SetIPAddress((IPAddress)e.NewValue);
            }
            else
            {
                ipcontrol.SetIPAddress(DefaultAddress);
            }

        }

        private void SetIPAddress(IPAddress value)
        {
            // The text boxes may only be touched on the dispatcher thread, so calls from other
            // threads are marshalled and run synchronously.
            if (Dispatcher.Thread == Thread.CurrentThread)
            {
                // Splitting on '.' assumes dotted IPv4 text; an address whose ToString has no
                // three periods leaves fewer than four parts and the indexing below throws.
                string[] octets = value.ToString().Split(new[] { '.' }, 4);
                tB_Octet0.Text = octets[0];
                tB_Octet1.Text = octets[1];
                tB_Octet2.Text = octets[2];
                tB_Octet3.Text = octets[3];
                UpdateLayout();
            }
            else
            {
                var d = new SetIPAddressDelegate(SetIPAddress);
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, d, value);
            }
        }

        private void TBOctetGotFocus(object sender, RoutedEventArgs e)
        {
            //store value for octet field
            //need this for shortcut keys
            var tb = sender as TextBox;
            if (tb != null)
            {
                // Remember the text on entry so TextChanged can roll back to it when an edit is
                // rejected.
                _lastAcceptedText = tb.Text;
                //select all in octet field
                tb.SelectAll();
            }
        }

        private void TBOctetLostFocus(object sender, RoutedEventArgs e)
        {
            var tb = (TextBox)sender;
            //insert 0 if no value is enetered in octet field
            if (string.IsNullOrEmpty(tb.Text))
            {
                tb.Text = "0";
                tb.Focus();
            }
            //dont update ip-address if focus moves into ip control
            var fe = Keyboard.FocusedElement as FrameworkElement;
            // Committing only when focus has left all octet fields and separators keeps the
            // address from updating on every move inside the control. A null focused element also
            // skips the update.
            if (fe != null && fe.Name != "tB_Octet0" && fe.Name != "tB_Octet1" && fe.Name != "tB_Octet2" && fe.Name != "tB_Octet3" && fe.Name != "lbl_Sep0" && fe.Name != "lbl_Sep1" && fe.Name != "lbl_Sep2")
            {
                UpdateIpV4Address(null);
            }
        }

        private void TBOctetPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var tb = (TextBox)sender;
            //left arrow
            //if caretindex is already 0, move left and select 
            //all text in octet on the left side 
            if (e.Key == Key.Left && tb.CaretIndex == 0 && tb.Name != "tB_Octet0")
            {
                // Focus moves spatially to the next element on the left; separators are not tab
                // stops but may be read-only text boxes, so the following cast checks for a text
                // box before selecting.
                tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Left));
                var focusedTextBox = Keyboard.FocusedElement as TextBox;
                if (focusedTextBox != null)
                {
                    tb = focusedTextBox;
                    tb.CaretIndex = tb.Text.Length;
                    tb.SelectAll();
                }
                //avoid beep sound with invalid key
                e.Handled = true;
            }
            //right arrow
            //if caretindex is already at the end, move right and 
            //select all in octet on the right side
            else if (e.Key == Key.Right && tb.CaretIndex == tb.Text.Length && tb.Name != "tB_Octet3")
            {
                tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));
                var focusedTextBox = Keyboard.FocusedElement as TextBox;
                if (focusedTextBox != null)
                {
                    tb = focusedTextBox;
                    tb.CaretIndex = 0;
                    tb.SelectAll();
                }
                //avoid beep sound with invalid key
                e.Handled = true;
            }
            //move forward out of octet field after '.' is pressed
            else if (e.Key == Key.OemPeriod && tb.CaretIndex == tb.Text.Length && tb.Name != "tB_Octet3")
            {
                tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));
                var focusedTextBox = Keyboard.FocusedElement as TextBox;
                if (focusedTextBox != null)
                {
                    tb = focusedTextBox;
                    tb.CaretIndex = 0;
                    tb.SelectAll();
                }
                //avoid beep sound with invalid key
                e.Handled = true;
            }
            else if (e.Key == Key.Tab && tb.Name == "tB_Octet3")
            {
                //select first field before exiting control
                MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                //update control's ip-address
                UpdateIpV4Address(e);
            }
            else if (e.Key == Key.Return)
            {
                // Return commits from any field and puts focus back on the first field.
                MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                //update control's ip-address
                UpdateIpV4Address(e);
            }
        }

        private void TBOctetPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Every typed character must be a digit; the byte parse below also rejects a single
            // composition worth more than 255.
            bool isNumber = e.Text.Aggregate(true, (current, t) => current & char.IsDigit(t));

            byte result;
            if (!byte.TryParse(e.Text, out result))
            {
                isNumber = false;
            }

            if (!isNumber)
            {
                e.Handled = true;
            }

            base.OnPreviewTextInput(e);
        }

        private void TBOctetTextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = (TextBox)sender;
            // An empty field is allowed while typing and becomes the new fallback; LostFocus later
            // fills it with "0".
            if (string.IsNullOrEmpty(tb.Text))
            {
                _lastAcceptedText = tb.Text;
                return;
            }
            bool isNumber = tb.Text.Aggregate(true, (current, t) => current & char.IsDigit(t));

            byte result;
            // TryParse into a byte bounds each octet to 0..255, so "256" fails even though it is
            // all digits; a rejected edit restores the last accepted text kept in _lastAcceptedText.
            if (!byte.TryParse(tb.Text, out result) || !isNumber)
            {
                tb.Text = _lastAcceptedText;
                tb.CaretIndex = tb.Text.Length;
            }
            else
            {
                _lastAcceptedText = tb.Text;

                // Three digits in the field means the octet is complete, so focus jumps to the
                // next field, or after the last one the address is committed.
                if (tb.CaretIndex == 3 && tb.Name != "tB_Octet3")
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));
                }
                else if (tb.CaretIndex == 3 && tb.Name == "tB_Octet3")
                {
                    MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                    UpdateIpV4Address(e);
                }
            }
        }

        private void UpdateIpV4Address(RoutedEventArgs e)
        {
            IPAddress addr;
            byte o0, o1, o2, o3;
            // The address is set and AddressChanged is raised only when every field parses as a
            // decimal byte, so a partial entry keeps the previous Address.
            if (tB_Octet3 != null && byte.TryParse(tB_Octet0.Text, out o0) && byte.TryParse(tB_Octet1.Text, out o1) && byte.TryParse(tB_Octet2.Text, out o2) && byte.TryParse(tB_Octet3.Text, out o3))
            {
                addr = new IPAddress(new[] { o0, o1, o2, o3 });
                Address = addr;
                if (AddressChanged != null)
                {
                    // The handler always receives null event arguments; subscribers should read
                    // Address instead.
                    AddressChanged(this, null);
                }
            }
            // Marking the key as handled stops Tab or Return from also acting outside the control
            // after the commit.
            if (e != null)
            {
                e.Handled = true;
            }
        }

        private delegate void SetIPAddressDelegate(IPAddress value);
    }
}
