namespace Cyravex.Business.ProductDefinition.Model.Structure {
    using System;
    using System.Runtime.Serialization;

    using Cyravex.Business.ProductDefinition.Model.Associations;

    /// <summary>
    /// Repräsentiert eine Header-Option.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplayAttribute("OptionType={OptionType}, Name={Name}, Text={Text}")]
    public class HeaderOption : Option {

        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderOption"/> class.
        /// </summary>
        /// <param name="name">Der Name der Option.</param>
        public HeaderOption(string name)
            : base(name) {
            // Every constructor calls Init so OptionType is always Header, even after
            // deserialization.
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderOption"/> class.
        /// </summary>
        /// <param name="name">Der Name der Option.</param>
        /// <param name="typeName">Der Typ der Option.</param>
        /// <param name="initializeId">Gibt an, ob eine ID erzeugt werden soll.</param>
        public HeaderOption(string name, string typeName, bool initializeId)
            : base(name, typeName, initializeId) {
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderOption"/> class.
        /// </summary>
        /// <param name="name">Der Name der Option.</param>
        /// <param name="active">Gibt an, ob die Option aktiv ist.</param>
        /// <param name="visible">Gibt an, ob die Option sichtbar ist.</param>
        public HeaderOption(string name, bool active, bool visible)
            : base(name, active, visible) {
            Init();
        }

        /// <summary>
        /// "Konstruktor für Serializing.
        /// </summary>
        /// <param name="info">Die Informationen über das Serializing.</param>
        /// <param name="context">Der Kontext für das Serialisieren.</param>
        protected HeaderOption(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            Init();
        }

        /// <summary>
        /// Initialisiert die Properties der Klasse.
        /// </summary>
        private void Init() {
            // OptionType is fixed by the class and set on each construction.
            this.OptionType = OptionTypes.Header;
        }

    }
}
