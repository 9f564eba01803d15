/*
 * An OptionList whose constructors each call Init, so it starts with OptionType PropertyValueList,
 * plus a persistent ArticlePropertyKey string.
 */
using System.Runtime.Serialization;
using Cyravex.Graph;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;

namespace Cyravex.Business.ProductDefinition.Model.Structure {
    public class PropertyValueList : OptionList {
        private string _articlePropertyKey;

        public PropertyValueList(string name)
            : base(name) {
            Init();
        }

        public PropertyValueList(string name, string typeName, bool initializeId)
            : base(name, typeName, initializeId) {
            Init();
        }

        /// <summary>
        /// Init runs after the base has read the serialized data, so OptionType ends up as
        /// PropertyValueList whatever that data held.
        /// </summary>
        protected PropertyValueList(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            Init();
        }

        [PersistentAttribute]
        public string ArticlePropertyKey {
            get {
                return _articlePropertyKey;
            }
            set {
                // Goes through SetPropertyValue like the other persistent properties rather than
                // assigning the field directly.
                this.SetPropertyValue(() => this.ArticlePropertyKey, value, ref this._articlePropertyKey);
            }
        }

        private void Init() {
            this.OptionType = OptionTypes.PropertyValueList;
        }
    }
}
