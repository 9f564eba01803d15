using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Cyravex.Windows.Controls.ComboBoxs
{
    /// <summary>
    /// This ComboBox shows a custom headercontent in the combobox droopdown
    /// </summary>
    public class HeaderComboBox : ComboBox
    {

        /// <summary>
        /// This dependency-property indicates if the combobox should automatically open and close as soon as the mouse is as him.
        /// </summary>
        public static readonly DependencyProperty AutoMouseOpenCloseProperty =
            DependencyProperty.Register("AutoMouseOpenClose", typeof(bool), typeof(HeaderComboBox), new PropertyMetadata(false));

        
        /// <summary>
        /// Content of the customized header inside of the droopdown
        /// </summary>
        public static readonly DependencyProperty HeaderContentProperty =
            DependencyProperty.Register("HeaderContent", typeof(object), typeof(HeaderComboBox), new PropertyMetadata(null));

      
        
        /// <summary>
        /// Indicates if the toggle-button is visible for openning the droopdown
        /// </summary>
        public static readonly DependencyProperty ToggleVisibilityProperty =
            DependencyProperty.Register("ToggleVisibility", typeof(Visibility), typeof(HeaderComboBox), new FrameworkPropertyMetadata(Visibility.Visible,
                                                                                                                                          FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender), null);

        

        /// <summary>
        /// Specifies whether the droopdown should open to bottom or top dependig on the visible size.
        /// </summary>
        public static readonly DependencyProperty OpenDirectionProperty =
            DependencyProperty.Register("OpenDirection", typeof(PlacementMode), typeof(HeaderComboBox), new FrameworkPropertyMetadata(PlacementMode.Bottom,
                                                                                                                                      FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender), null);

        

        /// <summary>
        /// DataTemplate of the Customized header inside the droopdown
        /// </summary>
        public static readonly DependencyProperty HeaderTemplateProperty =
            DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(HeaderComboBox), new FrameworkPropertyMetadata(null));

      
        /// <summary>
        /// Points the default style lookup at this type so the theme template with PART_Popup is
        /// applied instead of the plain ComboBox one.
        /// </summary>
        static HeaderComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HeaderComboBox),
                                                     new FrameworkPropertyMetadata(typeof(HeaderComboBox)));
        }

    
        /// <summary>
        /// Indicates if the combobox droopdown should automatically open and close as soon as the mouse is as him.
        /// </summary>
        public bool AutoMouseOpenClose
        {
            get { return (bool)GetValue(AutoMouseOpenCloseProperty); }
            set { SetValue(AutoMouseOpenCloseProperty, value); }
        }

        
        /// <summary>
        /// Customized header inside the comboboxdroopdown
        /// </summary>
        [Bindable(true)]
        public object HeaderContent
        {
            get { return GetValue(HeaderContentProperty); }
            set { SetValue(HeaderContentProperty, value); }
        }

     
        /// <summary>
        /// DataTemplate od the customized header
        /// </summary>
        public DataTemplate HeaderTemplate
        {
            get { return (DataTemplate)GetValue(HeaderTemplateProperty); }
            set { SetValue(HeaderTemplateProperty, value); }
        }

     
        /// <summary>
        /// Indicates whether the droopdown should open to bottom or top dependig on the visible size.
        /// </summary>
        public PlacementMode OpenDirection
        {
            get { return (PlacementMode)GetValue(OpenDirectionProperty); }
            set { SetValue(OpenDirectionProperty, value); }
        }

     
        /// <summary>
        /// Indicates if the toggle-button is visible for openning the droopdown
        /// </summary>
        public Visibility ToggleVisibility
        {
            get { return (Visibility)GetValue(ToggleVisibilityProperty); }
            set { SetValue(ToggleVisibilityProperty, value); }
        }


        /// <summary>
        /// This method opens the comboboxdroopdown when the mouse enters the combobox depending on the AutoMouseOpenClose-Peroperty
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseEnter( MouseEventArgs e )
        {
            base.OnMouseEnter( e );
            if( !AutoMouseOpenClose )
            {
                return;
            }
            IsDropDownOpen = true;
        }


        /// <summary>
        /// This method closes the comboboxdroopdown when the mouse is directly over the combobox and not over the droopdown, depending on the AutoMouseOpenClose-Peroperty
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove( MouseEventArgs e )
        {
            base.OnMouseMove( e );
            if( !AutoMouseOpenClose )
            {
                return;
            }
            // Needs a template with a Popup named PART_Popup; a custom template without it makes
            // every mouse move throw while auto open is on.
            var popup = (System.Windows.Controls.Primitives.Popup)Template.FindName( "PART_Popup", this );
            if( popup == null )
            {
                throw new Exception( "no items presenter with name 'PART_Popup'" );
            }
            if( IsDropDownOpen && !popup.IsMouseOver
                && IsMouseDirectlyOver )
            {
                IsDropDownOpen = false;
            }
        }
    }
}
