/*
 * A serializable ChangeSetRoot holding two persisted string properties, Note and
 * ResponsibleAssemblyCenter, each written through SetPropertyValue.
 */
namespace Business.ProductDefinition.Extension.Structure
{
    using System.Diagnostics;
    using System.Runtime.Serialization;

    using Cyravex;
    using Cyravex.Business.ProductDefinition.Model.BaseObjects;

    [System.Serializable]
    [DebuggerDisplay("Type={Type}")]
    public class AssemblyCenter : ChangeSetRoot
    {
        /// <summary>
        /// Public constants of the form AssemblyCenter.&lt;name&gt;; nothing in this class reads
        /// them.
        /// </summary>
        public const string Germany = "AssemblyCenter.Germany";

        public const string Usa = "AssemblyCenter.Usa";

        public const string China = "AssemblyCenter.China";

        private string _note;

        private string _responsibleAssemblyCenter;

        public AssemblyCenter()
        {
        }

        /// <summary>
        /// Deserialization constructor used by the runtime's serialization; it adds no work of its
        /// own beyond the base.
        /// </summary>
        protected AssemblyCenter(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        [Persistent]
        public string Note
        {
            get
            {
                return this._note;
            }
            set
            {
                // SetPropertyValue receives the property as an expression and the backing field by
                // ref, so the store happens inside that call rather than here.
                this.SetPropertyValue(() => this.Note, value, ref this._note);
            }
        }

        [Persistent]
        public string ResponsibleAssemblyCenter
        {
            get
            {
                return this._responsibleAssemblyCenter;
            }
            set
            {
                this.SetPropertyValue(() => this.ResponsibleAssemblyCenter, value, ref this._responsibleAssemblyCenter);
            }
        }
    }
}
