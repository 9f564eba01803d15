#region Imports


using System.Collections.Generic;
using System.Linq;

using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Services;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;

using System;



#endregion

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.ActionFields.Fields
{
    /// <summary>
    /// Stellt ein ViewModel zur Repräsentation eines AktionsFeld des Image-Designers dar.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay( "X={X}, Y={Y}, Height={Height}, Width={Width}, ActionFieldBackground={ActionFieldBackground}" )]
    public abstract class ActionFieldViewModel : ViewModelBase, Cyravex.Windows.DragAndDrop.IDataReceiver, Cyravex.Windows.DragAndDrop.IDataSender, IActionFieldPresenter
    {
        #region Events

        /// <summary>
        /// Tritt auf, wenn sich die relative Position verändert hat.
        /// </summary>
        public event Action<ActionFieldViewModel> RelativePositionChanged;

        /// <summary>
        /// Subscribers receive the argument given to RaiseStartAction unchanged.
        /// </summary>
        public event Action<object> StartAction;

        #endregion
        #region Fields

        /// <summary>
        /// Fully transparent ARGB by default, so the field catches clicks but draws nothing.
        /// </summary>
        private string _actionFieldBackground = "#00000000";
        private double _height;
        private bool _isUserUsable;
        private double _width;
        private double _x;
        private double _xRelative;
        private double _y;
        private double _yRelative;

        #endregion

        /// <summary>
        /// Initialisiert eine neue Instanz.
        /// </summary>
        protected ActionFieldViewModel( ActionFieldMetaInfo metaInfo )
        {
            MetaInfo = metaInfo;
        }



        /// <summary>
        /// Ermittelt die Backplane-BusPorts am Slot des übergebenen MetaInfo
        /// </summary>
        public static IEnumerable<IGraphicPresenterArea> GetBackplaneBusPorts( ActionFieldMetaInfo metaInfo, ActionFieldsTypes fieldType )
        {
            // A slot holding a module uses the module's graphic; an empty slot uses the slot's own
            // graphic.
            var module = metaInfo.SolutionGraph.GetModule( metaInfo.Slot );

            var graphicPresenter = module != null ? GetGraphicPresenter( module, metaInfo ) : GetGraphicPresenter( metaInfo.Slot, metaInfo );
            // A missing slot and module gives an empty list, never null.
            if( graphicPresenter == null )
                return new List<IGraphicPresenterArea>();

            // Only ActionFieldAreaViewModel entries of the requested type are kept; ToList fixes
            // the result at call time.
            return graphicPresenter.ActionFields.OfType<Areas.ActionFieldAreaViewModel>()
                                    .Where( item => item.ActionFieldType == fieldType )
                                    .ToList();
        }



        /// <summary>
        /// Erstellt alle möglichen IGraphicPresenterArea von allen Slots und Modulen eines 
        /// Racks.
        /// </summary>
        private static IGraphicPresenterArea GetGraphicPresenter( Slot slot, ActionFieldMetaInfo metaInfo )
        {
            if( null == slot )
                return null;

            // Always built for PDF images, whatever the caller displays.
            var metaInfos = new GraphicMetaInfos( metaInfo.SolutionGraph,
                                                  metaInfo.ProductService,
                                                  metaInfo.Logger,
                                                  ImageTypes.PDF );
            // Passing null as the third argument builds the presenter standalone.
            return GraphicPresenterFactory.GetGraphicPresenter( slot,
                                                                metaInfos,
                                                                null );
        }



        /// <summary>
        /// Erstellt alle möglichen IGraphicPresenterArea für ein bestimmten Modules.
        /// </summary>
        private static IGraphicPresenterArea GetGraphicPresenter( Article article, ActionFieldMetaInfo metaInfo )
        {
            if( null == article )
                return null;

            var metaInfos = new GraphicMetaInfos( metaInfo.SolutionGraph,
                                                  metaInfo.ProductService,
                                                  metaInfo.Logger,
                                                  ImageTypes.PDF );
            return GraphicPresenterFactory.GetGraphicPresenter( article,
                                                                metaInfos,
                                                                null );
        }



        /// <summary>
        /// Skipped when there are no subscribers; raised on every XRelative or YRelative set, even
        /// if the value is unchanged.
        /// </summary>
        internal void RaiseRelativPositionChanged()
        {
            if( RelativePositionChanged != null )
                RelativePositionChanged( this );
        }



        internal void RaiseStartAction( object obj )
        {
            if( StartAction != null )
            {
                StartAction( obj );
            }
        }



        /// <summary>
        /// Die Befehle müssen hier neu erstellt werden, dh alte werden einfach geworfen, da
        /// ein neuer Selektor auf dem "SelectedObject" der Designer-ViewModels benötigt wird.
        /// Es hätte man durch die CompositeCommands (SelectedObjectCommands) verhindern
        /// können, jedoch ist dieser Weg StaticResource-hafter ...
        /// </summary>
        internal virtual void RefreshCommand()
        {
        }



        /// <summary>
        /// Registriert alle Befehle
        /// </summary>
        internal virtual void RegistCommands()
        {
        }



        /// <summary>
        /// Registriert alle Events
        /// </summary>
        internal virtual void RegistEvents()
        {
        }



        /// <summary>
        /// Deregistriert alle Befehle
        /// </summary>
        internal virtual void UnregistCommands()
        {
        }



        /// <summary>
        /// Deregistriert alle Events
        /// </summary>
        internal virtual void UnregistEvents()
        {
            // Drops all subscribers at once, so overrides should call the base to release
            // handlers.
            StartAction = null;
            RelativePositionChanged = null;
        }



        /// <summary>
        /// Definiert die Eigenschaften der Aktions-Felder
        /// </summary>
        protected abstract void DefineActionFieldProperties();



        /// <summary>
        /// Legt fest, ob die Aktion durch den Benutzer in Benutzung genommen werden kann.
        /// <para>[true = vorhanden & benutzbar]</para>
        /// <para>[false = vorhanden & nicht benutzbar]</para>
        /// </summary>
        public bool IsUserUsable
        {
            get
            {
                return _isUserUsable;
            }
            set
            {
                _isUserUsable = value;
                // Raised on every set, even with an equal value.
                RaisePropertyChanged( () => IsUserUsable );
            }
        }

        /// <summary>
        /// Name des Action-Felds.
        /// </summary>
        public string ActionFieldName { get; set; }

        /// <summary>
        /// Holt oder setzt die Farbe der ActionField-Area als Hexwert.
        /// </summary>
        public string ActionFieldBackground
        {
            get
            {
                return _actionFieldBackground;
            }
            set
            {
                _actionFieldBackground = value;
                RaisePropertyChanged( () => ActionFieldBackground );
            }
        }

        /// <summary>
        /// Höhe des action-Feldes.
        /// </summary>
        public double Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
                RaisePropertyChanged( () => Height );
            }
        }

        /// <summary>
        /// Breite des action-Feldes.
        /// </summary>
        public double Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
                RaisePropertyChanged( () => Width );
            }
        }

        /// <summary>
        /// X-Position des absolute-Elements
        /// </summary>
        public double X
        {
            get
            {
                return _x;
            }
            set
            {
                _x = value;
                RaisePropertyChanged( () => X );
            }
        }

        /// <summary>
        /// X-Position des relative-Feldes
        /// </summary>
        public double XRelative
        {
            get
            {
                return _xRelative;
            }
            set
            {
                _xRelative = value;
                RaisePropertyChanged( () => XRelative );
                // Property notification goes first, so listeners of RelativePositionChanged
                // already see the new value bound.
                RaiseRelativPositionChanged();
            }
        }

        /// <summary>
        /// Y-Position des absolute-Elements
        /// </summary>
        public double Y
        {
            get
            {
                return _y;
            }
            set
            {
                _y = value;
                RaisePropertyChanged( () => Y );
            }
        }

        /// <summary>
        /// Y-Position des relative-Elements
        /// </summary>
        public double YRelative
        {
            get
            {
                return _yRelative;
            }
            set
            {
                _yRelative = value;
                RaisePropertyChanged( () => YRelative );
                // Setting X and Y relative in turn raises the event twice, the first time with
                // only one coordinate updated.
                RaiseRelativPositionChanged();
            }
        }

        /// <summary>
        /// Holt die Metadaten zu der Aktionsfeld.
        /// </summary>
        public ActionFieldMetaInfo MetaInfo { get; private set; }


        /// <summary>
        /// Events are dropped after base disposal; nothing may be raised afterwards because
        /// MetaInfo is null.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            UnregistEvents();
            UnregistCommands();
            MetaInfo = null;
            StartAction = null;
            _actionFieldBackground = null;
        }

        /// <summary>
        /// By default every action field refuses dropped data; derived fields opt in by overriding.
        /// </summary>
        public virtual bool CanReceiveData(object data)
        {
            return false;
        }

        public virtual void ReceiveData(object data)
        {
        }

        /// <summary>
        /// With a private setter these stay false and null unless a derived class overrides them.
        /// </summary>
        public virtual bool HasData { get; private set; }
        public virtual object Data { get; private set; }
    }
}
