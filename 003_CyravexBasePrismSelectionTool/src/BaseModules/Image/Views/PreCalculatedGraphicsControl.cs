#region Imports


using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas;




#endregion

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Views
{
    /// <summary>
    /// Stellt ein UserControl zur Darstellung von vorkalkulierten Grafiken von zu ViewModels dar
    /// </summary>
    public class PreCalculatedGraphicsControl : Control
    {
        #region Fields

        /// <summary>
        /// Must match the x:Name of the panel in the control template; otherwise FindName returns
        /// null and ArrangeOverride throws.
        /// </summary>
        private const string RootContainerName = "rootContainer";

        /// <summary>
        /// Zwischengespeicherter DataContext.
        /// </summary>
        private PreCalculatedGraphicViewModel _currentDataContext;

        #endregion

        /// <summary>
        /// Initialisiert die Klasse.
        /// </summary>
        static PreCalculatedGraphicsControl()
        {
            // Hier wird die Verknüpfung mit dem implicit Style hergestellt (die App.xaml kennt den
            // Typ ja nicht, daher kann die Verknüpfung nicht dort aufgelöst werde).
            DefaultStyleKeyProperty.OverrideMetadata( typeof(PreCalculatedGraphicsControl),
                                                      new FrameworkPropertyMetadata( typeof(PreCalculatedGraphicsControl) ) );
        }



        /// <summary>
        /// Initialisiert eine neue Instanz.
        /// </summary>
        public PreCalculatedGraphicsControl()
        {
            // Handler follows every DataContext change so the size subscription moves to the new
            // view model.
            DataContextChanged += ( s, e ) =>
                                  {
                                      AttachToDataContext( e.NewValue );
                                  };
            // A DataContext already set before construction finishes raises no change event, so it
            // is attached here once.
            AttachToDataContext( DataContext );
        }



        protected override Size ArrangeOverride( Size arrangeBounds )
        {
            var dataContext = DataContext as PreCalculatedGraphicViewModel;

            // NaN sizes fall back to the default layout; only known sizes fix the control to the
            // view model's extent.
            if( (dataContext != null) && !double.IsNaN( dataContext.TotalWidth ) && !double.IsNaN( dataContext.TotalHeight ) )
            {
                var controlSize = new Size( dataContext.TotalWidth, dataContext.TotalHeight );

                var controlRect = new Rect( new Point(), controlSize );

                // The cast throws if the template lacks the element or it is not a Panel.
                var rootContainer = (Panel)Template.FindName( RootContainerName, this );

                // Every child gets the full view-model rectangle, so layers of the graphic overlap
                // at the same origin.
                foreach( var child in rootContainer.Children.OfType<FrameworkElement>() )
                    child.Arrange( controlRect );

                rootContainer.Arrange( controlRect );

                return controlSize;
            }

            return base.ArrangeOverride( arrangeBounds );
        }



        /// <summary>
        /// Exactly one view model is subscribed at a time; the old handler is removed first so a
        /// replaced view model keeps no reference to this control.
        /// </summary>
        private void AttachToDataContext( object dataContext )
        {
            var oldSize = new Size();

            if( _currentDataContext != null ) // Alten DataContext verlassen ...
            {
                _currentDataContext.PropertyChanged -= DataContext_PropertyChanged;
                // Remembered so an unchanged size causes no new layout pass.
                oldSize = new Size( _currentDataContext.TotalWidth, _currentDataContext.TotalHeight );
            }

            _currentDataContext = dataContext as PreCalculatedGraphicViewModel;

            // Lege die Breite und Höhe des Controls ausschließlich auf Basis der Daten aus dem 
            // VM fest, man darf keine "echte" Darstellung verwenden, da diese ja noch nicht vor-
            // handen ist!
            if( _currentDataContext != null ) // ... neuen Datacontext "rein" holen
            {
                _currentDataContext.PropertyChanged += DataContext_PropertyChanged;

                // Er muss die Darstellung neu erzeugen, wenn sich die Größe verändert hat. Leider
                // ist die TotalHeight/TotalWidth in den ViewModels double. Diese Werbte sind NIE bei
                // kontruktur-Aufruf gesetzt (das wird erst nach Aufruf des Konstruktors veranlasst)
                // - daher erei Mal initial ausgeben.
                if( Math.Abs( oldSize.Width - _currentDataContext.TotalWidth ) > 0.1 || Math.Abs( oldSize.Height - _currentDataContext.TotalHeight ) > 0.1 )
                {
                    // Es hat sich die Größe geändert, daher erzwinge das erneute Anordnen an dem Control
                    InvalidateMeasure();
                }
            }
        }



        private void DataContext_PropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
        {
            // Names are compared as literal strings; renaming the properties silently stops
            // re-measuring.
            if( e.PropertyName == "TotalHeight" || e.PropertyName == "TotalWidth" )
            {
                // Er muss die Härben neu holen, da sich die Größe ja jetzt verändert hatte
                InvalidateMeasure();
            }
        }



        protected override Size MeasureOverride( Size constraint )
        {
            var dataContext = DataContext as PreCalculatedGraphicViewModel;
            // Reports the view-model size regardless of the available constraint, so the control
            // can exceed its slot.
            if( dataContext != null && !double.IsNaN( dataContext.TotalWidth ) && !double.IsNaN( dataContext.TotalHeight ) )
                return new Size( dataContext.TotalWidth,
                                 dataContext.TotalHeight );

            return base.MeasureOverride( constraint );
        }
    }
}
