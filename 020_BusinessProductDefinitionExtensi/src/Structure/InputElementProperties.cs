/*
 * An InputElement holding one persisted string, TargetBusinessObjectName. It is the item type that
 * InputElementsHelper attaches to and collects from InputElements nodes.
 */
namespace Business.ProductDefinition.Extension.Structure
{
    using System.Diagnostics;
    using System.Runtime.Serialization;

    using Cyravex;
    using Cyravex.Business.ProductDefinition.Model.BaseObjects;

    [System.Serializable]
    [DebuggerDisplay("Type={Type}, TargetBusinessObjectId={TargetBusinessObjectId}")]
    public class InputElementProperties : InputElement
    {
        private string _targetBusinessObjectName;

        public InputElementProperties()
        {
        }

        /// <summary>
        /// Internal constructor that sets the name through the property, so the value also goes
        /// through SetPropertyValue.
        /// </summary>
        internal InputElementProperties(string businessObjectName)
        {
            this.TargetBusinessObjectName = businessObjectName;
        }

        protected InputElementProperties(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        [Persistent]
        public string TargetBusinessObjectName
        {
            get
            {
                return this._targetBusinessObjectName;
            }
            set
            {
                // The field is written inside SetPropertyValue, which receives it by ref along
                // with the property expression.
                this.SetPropertyValue(
                    () => this.TargetBusinessObjectName, 
                    value, 
                    ref this._targetBusinessObjectName);
            }
        }
    }
}
