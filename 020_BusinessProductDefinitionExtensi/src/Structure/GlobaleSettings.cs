/*
 * A ChangeSetRoot with no state of its own, plus a nested Keys struct of string constants.
 */
namespace Business.ProductDefinition.Extension.Structure
{
    using System.Diagnostics;
    using System.Runtime.Serialization;

    [System.Serializable]
    [DebuggerDisplay("Type={Type}")]
    public class GlobaleSettings : ChangeSetRoot
    {
        public GlobaleSettings()
        {
        }

        protected GlobaleSettings(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Keys holds only constants, and Currency, ResponsibleAssemblyCenter and
        /// AssemblyCenterNote each equal their own name.
        /// </summary>
        public struct Keys
        {
            public const string Currency = "Currency";
            public const string ResponsibleAssemblyCenter = "ResponsibleAssemblyCenter";
            public const string AssemblyCenterNote = "AssemblyCenterNote";
        }
    }
}
