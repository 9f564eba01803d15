namespace Cyravex.Business.ProductDefinition.Model.Structure {
    using System;
    using System.Runtime.Serialization;

    using Cyravex.Business.ProductDefinition.Model.Associations;

    /// <summary>
    /// Repräsentiert eine Info-Option.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplayAttribute("OptionType={OptionType}, Name={Name}, Text={Text}")]
    public class InformationOption : Option {
        private IconTypes _iconType;

        /// <summary>
        /// Initializes a new instance of the <see cref="InformationOption"/> class.
        /// </summary>
        /// <param name="name">Der Name der Option.</param>
        public InformationOption(string name)
            : base(name) {
            // Every constructor calls Init so OptionType is always Information, including after
            // deserialization.
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InformationOption"/> class.
        /// </summary>
        /// <param name="name">Der Name der Option.</param>
        /// <param name="typeName">Der Typ der Option.</param>
        /// <param name="initializeId">Gibt an, ob eine ID erzeugt werden soll.</param>
        public InformationOption(string name, string typeName, bool initializeId)
            : base(name, typeName, initializeId) {
            Init();
        }

        /// <summary>
        /// "Konstruktor für Serializing.
        /// </summary>
        /// <param name="info">Die Informationen über das Serializing.</param>
        /// <param name="context">Der Kontext für das Serialisieren.</param>
        protected InformationOption(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            Init();
        }

        /// <summary>
        /// Gibt den Typ des anzuzeigenden Icons an.
        /// </summary>
        [PersistentAttribute]
        public IconTypes IconType {
            get {
                return this._iconType;
            }
            set {
                this.SetPropertyValue(() => this.IconType, value, ref this._iconType);
            }
        }

        /// <summary>
        /// Initialisiert die Properties der Klasse.
        /// </summary>
        private void Init() {
            // OptionType is fixed by the class and set on each construction.
            this.OptionType = OptionTypes.Information;
        }
    }
}
