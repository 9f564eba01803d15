namespace Cyravex.Business.ProductDefinition.Model.Structure {
    using System;
    using System.Runtime.Serialization;

    using Cyravex.Business.ProductDefinition.Model.Associations;

    /// <summary>
    /// Repräsentiert eine Option vom Typ Grafik.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplayAttribute("OptionType={OptionType}, Name={Name}")]
    public class GraphicOption : ListOptionBase {

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicOption"/> class.
        /// </summary>
        /// <param name="name">Der Name der Option.</param>
        public GraphicOption(string name)
            : base(name) {
            // Every constructor calls Init so OptionType is always Graphic, even after
            // deserialization.
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicOption"/> class.
        /// </summary>
        /// <param name="name">Der Name der Option.</param>
        /// <param name="typeName">Der Typ der Option.</param>
        /// <param name="initializeId">Gibt an, ob eine ID erzeugt werden soll.</param>
        public GraphicOption(string name, string typeName, bool initializeId)
            : base(name, typeName, initializeId) {
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicOption"/> class.
        /// </summary>
        /// <param name="name">Der Name der Option.</param>
        /// <param name="active">Gibt an, ob die Option aktiv ist.</param>
        /// <param name="visible">Gibt an, ob die Option sichtbar ist.</param>
        public GraphicOption(string name, bool active, bool visible)
            : base(name, active, visible) {
            Init();
        }

        /// <summary>
        /// "Konstruktor für Serializing.
        /// </summary>
        /// <param name="info">Die Informationen über das Serializing.</param>
        /// <param name="context">Der Kontext für das Serialisieren.</param>
        protected GraphicOption(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            Init();
        }

        /// <summary>
        /// Initialisiert die Properties der Klasse.
        /// </summary>
        private void Init() {
            // OptionType is fixed by the class and set on each construction.
            this.OptionType = OptionTypes.Graphic;
        }

    }
}
