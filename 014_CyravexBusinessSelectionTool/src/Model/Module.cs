namespace Cyravex.Business.SelectionTool.Model
{
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    /// <summary>
    /// A module.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Id={Id}, Name={Name}, Mlfb={Mlfb}, Type={Type}")]
    public class Module : Article
    {
        /// <summary>
        /// The article type of a module, as its <see cref="Article.Type"/> holds it.
        /// </summary>
        public const string WellKnownArticleType = IdentifiableTypes.Module;

        /// <summary>
        /// Initializes a new instance of the <see cref="Module"/> class.
        /// </summary>
        /// <param name="mlfb">The mlfb.</param>
        public Module(string mlfb)
            : base(mlfb)
        {
            // Sets the type discriminator that the serialization constructor never assigns, so a
            // deserialized module keeps whatever the base restored.
            this.Type = "Module";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Module"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected Module(SerializationInfo info,
                         StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Creates a copy of the instance.
        /// </summary>
        /// <returns>
        /// A copy of the instance.
        /// </returns>
        public override object Clone()
        {
            // The copy is built from the Mlfb and then filled by CopyPropertiesTo, so any state
            // not covered by that copy step is lost in the clone.
            var module = new Module(this.Mlfb);
            this.CopyPropertiesTo(module);
            return module;
        }

        /// <summary>
        /// Updates the the module instance with the properties from a duplicate.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public void Update(object obj)
        {
            // Only a Module or a subclass passes this check; any other Article is rejected before
            // the base update runs.
            var item = obj as Module;

            if (null == item)
            {
                throw new ArgumentException("obj is not of type Module");
            }

            base.Update(obj);
        }
    }
}
