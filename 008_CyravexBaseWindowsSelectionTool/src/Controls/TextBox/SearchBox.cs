/*
 * A TextBox that delays pushing its Text binding to the source and adds clear and search-glass
 * template parts. Each text change restarts a one-shot timer of DelayTime milliseconds (default
 * 667), so only the last change in a burst updates the source. Pressing Enter while AcceptsReturn
 * is false, or clicking the glass, updates the source at once. All of this applies only when
 * TriggerTimeDelay accepts the Text binding, so a binding that already updates on PropertyChanged
 * is left alone.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Cyravex.Windows;
using Cyravex.Windows.Controls.Button;
using Cyravex.Windows.Controls.Icons;

namespace Cyravex.Base.Windows.SelectionTool.Controls.TextBox
{
    public class SearchBox : System.Windows.Controls.TextBox
    {
        #region Constants

        private const string ClearButton = "SearchBox_Clear";
        private const string SearchBoxText = "SearchBox_Text";
        private const string SearchBoxGlass = "SearchBox_Glass";
        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty DelayTimeProperty = DependencyProperty.Register("DelayTime",
            typeof (int), typeof (SearchBox), new UIPropertyMetadata(667));

        public static readonly DependencyProperty ShowClearProperty = DependencyProperty.RegisterAttached("ShowClear",
            typeof (bool), typeof (SearchBox), new PropertyMetadata(true));

        #endregion

        #region Properties

        public int DelayTime
        {
            get { return (int) GetValue(DelayTimeProperty); }
            set { SetValue(DelayTimeProperty, value); }
        }

        public bool ShowClear
        {
            get { return (bool) GetValue(ShowClearProperty); }
            set { SetValue(ShowClearProperty, value); }
        }

        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.RegisterAttached("Watermark",
            typeof (string), typeof (SearchBox), new PropertyMetadata(string.Empty));

        public string Watermark
        {
            get { return (string) GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        #endregion

        #region Constructors

        static SearchBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (SearchBox),
                new FrameworkPropertyMetadata(typeof (SearchBox)));

        }

        #endregion

        #region Methods

        /// <summary>
        /// Unlike the base GetTemplateChild, this throws when the named part is missing or has
        /// another type, so a broken template fails where the part is needed.
        /// </summary>
        private T GetTemplateChild<T>(string childName) where T : FrameworkElement
        {
            var child = GetTemplateChild(childName) as T;
            if (child == null)
            {
                throw new Exception($"The template of {nameof(SearchBox)} need a {typeof (T)} with name '{childName}'.");
            }

            return child;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Both parts are looked up strictly here, so the template must contain SearchBox_Clear
            // and SearchBox_Glass even when ShowClear is false.
            GetTemplateChild<Cyravex.Windows.Controls.Button.IconButton>(ClearButton).RegistControlEvent(ButtonBase.ClickEvent,
                OnClearButtonClick, true);
            GetTemplateChild<SvgIcon>(SearchBoxGlass).RegistControlEvent(UIElement.MouseLeftButtonUpEvent,
                OnSearchBoxGlassClick, true);
            // Text set before the template was applied had no clear button to update.
            UpdateClearButtonVisibility();
        }

        /// <summary>
        /// A DelayTime of int.MaxValue makes the timer wait about 24.8 days, so only then does
        /// clearing push the binding right away. For any other DelayTime the method stops after
        /// clearing the SearchBox_Text part.
        /// </summary>
        void OnClearButtonClick()
        {
            GetTemplateChild<System.Windows.Controls.TextBox>(SearchBoxText).Clear();
            if (DelayTime != int.MaxValue)
            {
                return;
            }
            UpdateTextBinding();
        }

        /// <summary>
        /// Enter is ignored when AcceptsReturn is true, because Enter then inserts a line break.
        /// Base handling runs afterwards in both cases.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!AcceptsReturn)
            {
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    UpdateTextBinding();
                }
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// The glass does not trigger a source update while the SearchBox_Text part is empty.
        /// </summary>
        void OnSearchBoxGlassClick()
        {
            if (string.IsNullOrEmpty(GetTemplateChild<System.Windows.Controls.TextBox>(SearchBoxText).Text))
            {
                return;
            }
            UpdateTextBinding();
        }

        /// <summary>
        /// Holds only the most recent pending timer; earlier timers are disposed when the text
        /// changes again.
        /// </summary>
        private Timer _delayTimer;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            var bindingExpression = GetBindingExpression(TextProperty);
            if (TriggerTimeDelay(bindingExpression))
            {
                _delayTimer?.Dispose();
                Timer timer = null;
                // The callback runs on a thread-pool thread, so the source update goes to the UI
                // thread through Dispatcher.Invoke. A period of -1 makes the timer fire once. The
                // binding is checked again because it may have become inactive during the delay.
                timer = _delayTimer = new Timer(delayTimer =>
                {
                    if (TriggerTimeDelay(bindingExpression))
                    {
                        Dispatcher.Invoke(new Method(() =>
                        {
                            bindingExpression?.UpdateSource();
                        }));
                    }
                    // The captured local can still be null if the callback runs before the
                    // assignment finishes, for example with a DelayTime of 0.
                    timer?.Dispose();
                }, null, DelayTime, -1);
            }
            base.OnTextChanged(e);
            UpdateClearButtonVisibility();
        }

        /// <summary>
        /// The clear button is collapsed while the text is empty. Before the template is applied
        /// there is no button yet; OnApplyTemplate updates it then.
        /// </summary>
        void UpdateClearButtonVisibility()
        {
            if (!ShowClear)
            {
                return;
            }
            var clearButton = GetTemplateChild(ClearButton) as Cyravex.Windows.Controls.Button.IconButton;
            if (clearButton == null)
            {
                return;
            }
            clearButton.Visibility = string.IsNullOrEmpty(Text)
                ? Visibility.Collapsed
                : Visibility.Visible;
        }

        /// <summary>
        /// Returns true only for an active binding that has a data item and a parent binding whose
        /// UpdateSourceTrigger is not PropertyChanged. Default counts as delayed, and for
        /// TextBox.Text Default means LostFocus. A PropertyChanged binding already updates the
        /// source on every keystroke.
        /// </summary>
        bool TriggerTimeDelay(BindingExpression binding)
        {
            if (binding?.DataItem == null)
            {
                return false;
            }
            if (binding.Status != BindingStatus.Active)
            {
                return false;
            }
            if (binding.ParentBinding == null)
            {
                return false;
            }
            if (binding.ParentBinding.UpdateSourceTrigger == UpdateSourceTrigger.PropertyChanged)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Pushes the current Text to the source immediately, under the same conditions as the
        /// delayed path.
        /// </summary>
        void UpdateTextBinding()
        {
            var bindingExpression = GetBindingExpression(TextProperty);
            if (TriggerTimeDelay(bindingExpression))
            {
                bindingExpression?.UpdateSource();
            }
        }

        #endregion
        #region Delegates

        /// <summary>
        /// Gives the lambda a concrete delegate type so it can be passed to Dispatcher.Invoke.
        /// </summary>
        private delegate void Method();

        #endregion
    }
}
