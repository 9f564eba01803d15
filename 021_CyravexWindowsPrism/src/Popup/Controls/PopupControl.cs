using System.Windows;
using System.Windows.Controls;

namespace Cyravex.Windows.Prism.Popup.Controls
{
    /// <summary> Klasse um ein popup zu anzeigen. </summary>
    public class PopupControl : HeaderedContentControl
    {
        #region Fields
        /// <summary> 
        /// Internal const value of <see cref="ThemeStyleKey"/>,
        /// witch using when search after an <see cref="Style"/> 
        /// in <see cref="Application"/>. 
        /// </summary>
        private const string ThemeStyleKey = "PopupControl_Default";

        /// <summary> Stellt das DependencyProperty zur Beschreibung der Buttonsorte dar. </summary>
        public static readonly DependencyProperty FooterButtonProperty;

        /// <summary> Stellt das DependencyProperty zur Angabe der Position dar. </summary>
        public static readonly DependencyProperty PositionProperty;

        /// <summary> Stellt das DependencyProperty zur Angabe der FooterContentTemplate dar. </summary>
        public static readonly DependencyProperty FooterContentTemplateProperty;

        /// <summary> Stellt das DependencyProperty zur Angabe der FooterTemplate dar. </summary>
        public static readonly DependencyProperty FooterTemplateProperty;

        #endregion

        #region Constructor
        /// <summary> Statischer Konstruktor. </summary>
        static PopupControl()
        {
            // Defaults to None, so a popup shows no footer buttons unless the caller picks a set.
            FooterButtonProperty = DependencyProperty.Register("FooterButton", typeof(PopupButtons), typeof(PopupControl),
                new FrameworkPropertyMetadata(PopupButtons.None));

            // AffectsMeasure makes a change of position re-run layout, so switching between Full
            // and Center takes effect at once.
            PositionProperty = DependencyProperty.Register("Position", typeof(PopupPositions), typeof(PopupControl),
                new FrameworkPropertyMetadata(PopupPositions.Center, FrameworkPropertyMetadataOptions.AffectsMeasure));

            // Null by default; only when set is extra content shown ahead of the standard footer.
            FooterContentTemplateProperty = DependencyProperty.Register("FooterContentTemplate", typeof(DataTemplate), typeof(PopupControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));

            // Null by default, which keeps the standard footer; a value replaces the footer as a
            // whole.
            FooterTemplateProperty = DependencyProperty.Register("FooterTemplate", typeof(ControlTemplate), typeof(PopupControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));

            // Points the default style lookup at PopupControl, so a theme style keyed by this type
            // is used before any style from the application.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupControl), new FrameworkPropertyMetadata(typeof(PopupControl)));
        }
        #endregion

        #region Properties
        /// <summary> How much and wich Button the footer should provide. </summary>
        public PopupButtons FooterButton
        {
            get { return (PopupButtons)GetValue(FooterButtonProperty); }
            set { SetValue(FooterButtonProperty, value); }
        }

        /// <summary> 
        /// Optionales Template welches vor dem Standartfußbereich angezeigt wird. 
        /// </summary>
        public DataTemplate FooterContentTemplate
        {
            get { return (DataTemplate)GetValue(FooterContentTemplateProperty); }
            set { SetValue(FooterContentTemplateProperty, value); }
        }

        /// <summary> 
        /// Optionales Template welches den Standartfußbereich ersetzt. 
        /// </summary>
        public ControlTemplate FooterTemplate
        {
            get { return (ControlTemplate)GetValue(FooterTemplateProperty); }
            set { SetValue(FooterTemplateProperty, value); }
        }

        /// <summary> Determines the position of this popup. </summary>
        public PopupPositions Position
        {
            get { return (PopupPositions)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }
        #endregion

        #region Methods
        /// <summary> Setzt das Standard-Style aus der Anwendung, falls kein Style gesetzt ist. </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // An explicitly set Style always wins; the application-level fallback applies only
            // when none is set.
            if (Style != null)
                return;

            // TryFindResource returns null instead of throwing when the key is missing, so an
            // application without "PopupControl_Default" keeps the default style.
            var style = System.Windows.Application.Current.TryFindResource(ThemeStyleKey) as Style;

            if (style == null)
                return;

            Style = style;
        }
        #endregion
    }
}
