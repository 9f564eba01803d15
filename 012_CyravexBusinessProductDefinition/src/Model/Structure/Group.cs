  namespace Cyravex.Business.ProductDefinition.Model.Structure {

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    using Cyravex.Business.ProductDefinition.Attributes;
    using Cyravex.Business.ProductDefinition.Model.BaseObjects;

    /// <summary>
    /// Represents a group of options.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplayAttribute("Name={Name}")]
    public class Group : ProductDefinitionElement, ISorting {
        /// <summary>
        /// Field backing ClearSubItemsOnChange; the property name differs in spelling, so rename
        /// both together.
        /// </summary>
        private bool _clearSubItemsOnChanage;
        private int _count;
        private bool _isAssistentType;
        private bool _isMapping;
        private bool _isSubFamily;
        private bool _isSubGroup;
        private bool _productType;
        private List<ProductTypeInformation> _productTypeInformations;

        private int _sorting;

        private CompletionState _status = CompletionState.complete;

        private bool _template;

        private string _text;

        /// <summary>
        /// Initializes a new instance of the <see cref="Group" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public Group(string name)
            : base(name) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Group"/> class.
        /// </summary>
        /// <param name="name">Der Name.</param>
        /// <param name="typeName">Der Typ.</param>
        /// <param name="initializeId">Gibt an, ob eine ID erzeugt werden soll.</param>
        public Group(string name, string typeName, bool initializeId)
            : base(name, typeName, initializeId) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Group"/> class.
        /// </summary>
        /// <param name="name">Der Name.</param>
        /// <param name="active">Gibt an, ob die Gruppen aktiv ist.</param>
        /// <param name="visible">Gibt an, ob die Gruppe sichtbar ist.</param>
        public Group(string name, bool active, bool visible)
            : base(name, active, visible) { }

        /// <summary>
        /// "Konstruktor für Serializing.
        /// </summary>
        /// <param name="info">Die Informationen über das Serializing.</param>
        /// <param name="context">Der Kontext für das Serialisieren.</param>
        protected Group(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        /// <summary>
        /// Gruppe Label - Wird in Layout und DL benötigt
        /// </summary>
        [Variable(ProductLevels.Mapping, OperandRegions.ProductType)]
        public string AdditionalType {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the sub items are cleared on change.
        /// </summary>
        /// <value>
        /// The clear sub items on change value.
        /// </value>
        [PersistentAttribute]
        public bool ClearSubItemsOnChange {
            get {
                return this._clearSubItemsOnChanage;
            }
            set {
                this.SetPropertyValue(() => this.ClearSubItemsOnChange, value, ref this._clearSubItemsOnChanage);
            }
        }

        /// <summary>
        /// Gets or sets the value of the group for Multi-Item-Conditiones.
        /// </summary>
        [PersistentAttribute(false)]
        [Variable]
        public int Count {
            get {
                return this._count;
            }
            set {
                this.SetPropertyValue(() => this.Count, value, ref this._count);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this Options/SubGroups can create an IAT. (Is in the Mapping a Multiplport)
        /// </summary>
        [PersistentAttribute]
        public bool IsAssistentType {
            get {
                return this._isAssistentType;
            }
            set {
                this.SetPropertyValue(() => this.IsAssistentType, value, ref this._isAssistentType);
            }
        }

        /// <summary>
        /// Gets or sets the is mapping value.
        /// </summary>
        [PersistentAttribute]
        public bool IsMapping {
            get {
                return this._isMapping;
            }
            set {
                this.SetPropertyValue(() => this.IsMapping, value, ref this._isMapping);
            }
        }

        /// <summary>
        /// Gets or sets the 'isSubFamily' property.
        /// </summary>
        /// <value>
        /// The is sub family value.
        /// </value>
        [PersistentAttribute]
        public bool IsSubFamily {
            // IsSubFamily, IsSubGroup, ProductType and Template exclude each other: setting one
            // true clears the others through their setters. Setting false clears nothing.
            get {
                return this._isSubFamily;
            }
            set {
                this.SetPropertyValue(() => this.IsSubFamily, value, ref this._isSubFamily);

                // Each setter returns early on false, which keeps the chain of setters from
                // recursing: the others are only ever set to false.
                if (!value) {
                    return;
                }

                this.ProductType = false;
                this.IsSubGroup = false;
                this.Template = false;
            }
        }

        /// <summary>
        /// Gets or sets the is sub group.
        /// </summary>
        /// <value>
        /// The is sub group.
        /// </value>
        [PersistentAttribute]
        public bool IsSubGroup {
            get {
                return this._isSubGroup;
            }
            set {
                this.SetPropertyValue(() => this.IsSubGroup, value, ref this._isSubGroup);

                if (!value) {
                    return;
                }

                this.ProductType = false;
                this.Template = false;
                this.IsSubFamily = false;
            }
        }

        /// <summary>
        /// Gets or sets the is product type.
        /// </summary>
        /// <value>
        /// The is product type.
        /// </value>
        [PersistentAttribute]
        public bool ProductType {
            get {
                return this._productType;
            }
            set {
                // Setting ProductType false also clears IsMapping, so IsMapping is only kept while
                // the group is a product type.
                this.SetPropertyValue(() => this.ProductType, value, ref this._productType);
                if (value) {
                    this.IsSubFamily = false;
                    this.IsSubGroup = false;
                    this.Template = false;
                } else {
                    this.IsMapping = false;
                }
            }
        }


        [Attributes.Variable(ProductLevels.ProductType, OperandRegions.ProductType)]
        public List<ProductTypeInformation> ProductTypeInformations {
            // The list is created on first read, so callers never see null.
            get {
                if (this._productTypeInformations == null) {
                    this._productTypeInformations = new List<ProductTypeInformation>();
                }
                return this._productTypeInformations;
            }
        }


        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        [PersistentAttribute(false)]
        public CompletionState Status {
            // Status starts as complete and is not persisted.
            get {
                return this._status;
            }
            set {
                this.SetPropertyValue(() => this.Status, value, ref this._status);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Group"/> is template.
        /// </summary>
        /// <value>
        ///   <c>true</c> if template; otherwise, <c>false</c>.
        /// </value>
        [PersistentAttribute]
        public bool Template {
            get {
                return this._template;
            }
            set {
                this.SetPropertyValue(() => this.Template, value, ref this._template);

                if (!value) {
                    return;
                }

                // A Template must be always visible and activ!
                this.Active = true;
                this.Visible = true;

                //Because, this is no TypGroup!
                this.ProductType = false;
                this.IsSubGroup = false;
                this.IsSubFamily = false;
            }
        }

        /// <summary>
        /// Gets or sets the 'text' property.
        /// </summary>
        /// <value>
        /// The text value.
        /// </value>
        [PersistentAttribute]
        public string Text {
            get {
                return this._text;
            }
            set {
                this.SetPropertyValue(() => this.Text, value, ref this._text);
            }
        }

        /// <summary>
        /// Gibt die Sortierung der Gruppe an.
        /// </summary>
        [PersistentAttribute]
        public int Sorting {
            get { return _sorting; }
            set {

                this.SetPropertyValue(() => this.Sorting, value, ref _sorting);
            }
        }

    }
}
