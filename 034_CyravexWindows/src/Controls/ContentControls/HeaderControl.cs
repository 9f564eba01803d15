using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.Windows.Controls.ContentControls
{
    /// <summary>
    /// Represents a header with Content and Description properties.
    /// </summary>
    [Localizability(LocalizationCategory.Text)]
    public class HeaderControl : HeaderedContentControl
    {

        /// <summary>
        /// The header is not focusable and not a tab stop, so keyboard focus passes on to the
        /// content; the default style is looked up under this type's key.
        /// </summary>
        static HeaderControl()
        {
            FocusableProperty.OverrideMetadata(typeof(HeaderControl), new FrameworkPropertyMetadata(false));
            IsTabStopProperty.OverrideMetadata(typeof(HeaderControl), new FrameworkPropertyMetadata(false));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HeaderControl),
                                                     new FrameworkPropertyMetadata(typeof(HeaderControl)));
        }

        /// <summary>
        /// Gets or sets an object that holds the descriptive info for the related control.
        /// </summary>
        /// <value>
        /// The description of the control.
        /// </value>
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public object Description
        {
            get { return GetValue( DescriptionProperty ); }
            set { SetValue( DescriptionProperty, value ); }
        }
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description",
                                        typeof(object),
                                        typeof(HeaderControl),
                                        new FrameworkPropertyMetadata(null, OnDescriptionChanged));

        /// <summary>
        /// Gets or sets the visibility of the description as part of the header.
        /// </summary>
        /// <value>
        /// The Description visibility.
        /// </value>
        public Visibility DescriptionVisibility
        {
            get { return (Visibility)GetValue(DescriptionVisibilityProperty); }
            set { SetValue(DescriptionVisibilityProperty, value); }
        }
        public static readonly DependencyProperty DescriptionVisibilityProperty =
            DependencyProperty.Register("DescriptionVisibility",
                                        typeof(Visibility),
                                        typeof(HeaderControl),
                                        new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Gets or sets the data template of the descriptive info.
        /// </summary>
        /// <value>
        /// The content template of the description.
        /// </value>
        public DataTemplate DescriptionTemplate
        {
            get { return (DataTemplate)GetValue(DescriptionTemplateProperty); }
            set { SetValue(DescriptionTemplateProperty, value); }
        }
        public static readonly DependencyProperty DescriptionTemplateProperty =
            DependencyProperty.Register("DescriptionTemplate",
                                        typeof(DataTemplate),
                                        typeof(HeaderControl));


        /// <summary>
        /// This method is invoked when the Description property changes.       
        /// </summary>
        /// <param name="depObject">The object this method is implemented in (must be HeaderControl).</param>
        /// <param name="args">Contains the old and new values.</param>
        private static void OnDescriptionChanged( DependencyObject depObject, DependencyPropertyChangedEventArgs args )
        {
            var control = depObject as HeaderControl;
            if( control == null )
            {
                throw new Exception( string.Format( "Dependency object is not of type '{0}'", "HeaderControl" ) );
            }
            control.OnDescriptionChanged( args.OldValue, args.NewValue );
        }


        /// <summary>
        /// This method is invoked when the Description property changes.
        /// </summary>
        /// <param name="oldDescription">The old description object.</param>
        /// <param name="newDescription">The new description object.</param>
        protected virtual void OnDescriptionChanged( object oldDescription, object newDescription )
        {
            RemoveLogicalChild( oldDescription );
            AddLogicalChild( newDescription );
        }
    }
}
