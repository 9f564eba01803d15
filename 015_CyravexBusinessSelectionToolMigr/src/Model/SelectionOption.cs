using Cyravex.Business.SelectionTool.Migration.Annotations;
using Cyravex.ComponentModel;
using System;

namespace Cyravex.Business.SelectionTool.Migration.Model
{
    /// <summary>
    ///  Stellt eine Auswahloption innerhalb eines Auswahlkriteriums dar.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Id={Id}, TextId={TextId}, Value={Value}, IsSelected={IsSelected}")]
    public class SelectionOption : Option, ISelectionOption
    {
        #region F/P
        private bool _isSelected;

        /// <summary>
        ///  Ruft zu einer Auswahloption ab, ob diese einem Artikel zugehörig ist.
        /// </summary>
        public bool IsArticleOption { get; set; }

        /// <summary>
        ///  Ruft ab oder setzt einen Wert, ob diese Option als ausgewählt angezeigt wird.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // The previous value is kept so that it can be handed to NotifyPropertyChanged
                // together with the property.
                bool lastStatus = _isSelected;

                _isSelected = value;
                // Both notices and Selected fire on every set, even when the value does not
                // change.
                this.NotifyPropertyChanged(() => IsSelected, lastStatus);
                OnPropertyChanged(nameof(IsSelected));

                // Selected also fires when the option is deselected, so handlers must read
                // IsSelected to tell the two cases apart.
                Selected?.Invoke(this);
            }
        }
        #endregion F/P

        #region Ctor
        /// <summary>
        ///  Erstellt eine neue Instanz von <see cref="SelectionOption"/> mit der angegebenen Id und dem Text-Schlüssel.
        /// </summary>
        public SelectionOption(Ids id, string textId)
            : base(id, textId)
        {
        }
        #endregion Ctor

        /// <summary>
        /// Event das ausgelöst wird, wenn die Auswahl der Option gesetzt wurde.
        /// </summary>
        public event Action<ISelectable> Selected;

        /// <summary>
        /// Event das ausgelöst wird, wenn eine Eigenschaft gesetzt wurde.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Löst das Event PropertyChanged aus.
        /// </summary>
        /// <param name="propertyName"></param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // With no subscriber this does nothing.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
