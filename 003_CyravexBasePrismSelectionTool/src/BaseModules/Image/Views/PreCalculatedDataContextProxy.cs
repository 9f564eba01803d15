/*
 * Freezable that holds a PreCalculatedGraphicViewModel in its Data dependency property. Because it
 * derives from Freezable, an instance declared as a resource can take part in bindings, and other
 * elements can then reach the view model through Data.
 */
#region Imports


using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas;

using System.Windows;



#endregion

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Views
{
    internal class PreCalculatedDataContextProxy : Freezable
    {
        #region DependencyProperties

        #region Data DependencyProperty

        public PreCalculatedGraphicViewModel Data
        {
            get
            {
                return (PreCalculatedGraphicViewModel)GetValue( DataProperty );
            }
            set
            {
                SetValue( DataProperty, value );
            }
        }



        /// <summary>
        /// The property is registered with a null default, so Data stays null until a binding or
        /// setter supplies a value.
        /// </summary>
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register( "Data",
                                                                                              typeof(PreCalculatedGraphicViewModel),
                                                                                              typeof(PreCalculatedDataContextProxy),
                                                                                              new UIPropertyMetadata( null ) );

        #endregion

        #endregion

        /// <summary>
        /// Freezable requires this override so WPF can create copies of the proxy. It returns a
        /// new, empty instance.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new PreCalculatedDataContextProxy();
        }
    }
}
