/*
 * Holds product-wide settings on the root input element of a product definition, each marked
 * [Persistent]. ClearSubItemsOnChange, ConditionedActionsSorted and ProductFamily write through
 * SetPropertyValue from the InputElement base, with a property expression and a ref to the backing
 * field. Editor, Notes and SelectionType are plain auto-properties and bypass that path.
 * GraphElementFactory builds this class with its type name and false.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Graphics;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.ProductDefinition.Model.Ipc;
using Cyravex.ComponentModel;
using Cyravex.Business.ProductDefinition.Model.AccessoryMatrix;
namespace Cyravex.Business.ProductDefinition.Model
{
    public class ProductDefinition : InputElement
    {
        /// <summary>
        /// Leaves the base-class state to InputElement's parameterless constructor.
        /// </summary>
        public ProductDefinition() { }

        public ProductDefinition(string typeName, bool initializeId)
            : base(typeName, initializeId) { }

        #region Property: ClearSubItemsOnChange

        private bool _clearSubItemsOnChanage;
        [PersistentAttribute]
        public bool ClearSubItemsOnChange
        {
            get
            {
                return _clearSubItemsOnChanage;
            }

            set
            {
                // The lambda names the property for SetPropertyValue; the ref argument lets that
                // method write the backing field.
                SetPropertyValue(() => ClearSubItemsOnChange, value, ref _clearSubItemsOnChanage);
            }
        }

        private bool _conditionedActionsSorted;
        [PersistentAttribute]
        public bool ConditionedActionsSorted
        {
            get
            {
                return _conditionedActionsSorted;
            }

            set
            {
                SetPropertyValue(() => ConditionedActionsSorted, value, ref _conditionedActionsSorted);
            }
        }

        /// <summary>
        /// Editor and Notes are auto-properties, so unlike the setters above, assigning them does
        /// not go through SetPropertyValue.
        /// </summary>
        [PersistentAttribute]
        public string Editor
        {
            get;
            set;
        }

        [PersistentAttribute]
        public string Notes
        {
            get;
            set;
        }
        #endregion

        #region Property: ProductFamily

        private ProductFamilies _productFamily;
        [PersistentAttribute]
        public ProductFamilies ProductFamily
        {
            get
            {
                return _productFamily;
            }
            set
            {
                // Goes through SetPropertyValue like the two flags above, naming ProductFamily by
                // expression and passing its field by ref.
                SetPropertyValue(() => ProductFamily, value, ref _productFamily);
            }
        }
        #endregion

        #region Property: SelectionType
        /// <summary>
        /// Determines, how the customer will select the product. The default is ComplexWizard.
        /// </summary>
        [PersistentAttribute]
        [DefaultValue(SelectionTypes.ComplexWizard)]
        public SelectionTypes SelectionType
        {
            get;
            set;
        }
        #endregion
    }
}
