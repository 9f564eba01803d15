  namespace Cyravex.Business.ProductDefinition.Model.Structure {

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    using Cyravex.Business.ProductDefinition.Attributes;
    using Cyravex.Business.ProductDefinition.Model.Associations;
    using Cyravex.Graph;

    /// <summary>
    /// Repräsentiert eine Option vom Typ Artikel.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplayAttribute("ArticleOption, Name={Name}, Text={Text}, Count={Count}, Value={Value}")]
    public class ArticleOption : ListOptionBase {
        private bool _showTechnicalCompare;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArticleOption"/> class.
        /// </summary>
        /// <param name="name">Der Name der Option.</param>
        public ArticleOption(string name)
            : base(name) {
            // Every constructor, including the serialization one, calls Init, so DefaultCount and
            // OptionType are set again after deserialization.
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArticleOption"/> class.
        /// </summary>
        /// <param name="name">Der Name der Option.</param>
        /// <param name="typeName">Der Typ der Option.</param>
        /// <param name="initializeId">Gibt an, ob eine ID erzeugt werden soll.</param>
        public ArticleOption(string name, string typeName, bool initializeId)
            : base(name, typeName, initializeId) {
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArticleOption"/> class.
        /// </summary>
        /// <param name="name">Der Name der Option.</param>
        /// <param name="active">Gibt an, ob die Option aktiv ist.</param>
        /// <param name="visible">Gibt an, ob die Option sichtbar ist.</param>
        public ArticleOption(string name, bool active, bool visible)
            : base(name, active, visible) {
            Init();
        }

        /// <summary>
        /// "Konstruktor für Serializing.
        /// </summary>
        /// <param name="info">Die Informationen über das Serializing.</param>
        /// <param name="context">Der Kontext für das Serialisieren.</param>
        protected ArticleOption(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            Init();
        }

        /// <summary>
        /// Gibt an, ob im Compare technische Eigenschaften angezeigt werden sollen.
        /// </summary>
        [PersistentAttribute]
        public bool ShowTechnicalCompare {
            get {
                return this._showTechnicalCompare;
            }
            set {
                this.SetPropertyValue(() => this.ShowTechnicalCompare, value, ref this._showTechnicalCompare);
            }
        }

        /// <summary>
        /// Initialisiert die Properties der Klasse.
        /// </summary>
        private void Init() {
            // An article defaults to a count of one.
            this.DefaultCount = 1;
            this.OptionType = OptionTypes.Article;
        }

        /// <summary>
        /// After the base reset, selected values that the user did not choose themselves get the
        /// Count of their dynamic count edges set back to 1, so counts from earlier rule-driven
        /// selections do not carry over.
        /// </summary>
        public override void ResetToUserOrDefault() {
            base.ResetToUserOrDefault();
            IEnumerable<OptionValue> selectedOptionValues = this.GetOptionValues().Where(optionValue => optionValue.Selected);
            foreach (OptionValue optionValue in selectedOptionValues) {
                if (!optionValue.UserSelected) {
                    foreach (CountAssociation edge in optionValue.GetOutgoingEdges(AggregationType.Dynamic).OfType<CountAssociation>()) {
                        edge.Count = 1;
                    }
                }
            }
        }
    }
}
