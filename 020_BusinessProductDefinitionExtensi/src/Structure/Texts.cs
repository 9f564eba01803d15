/*
 * A ChangeSetRoot for one language: Language is a persisted string, and AllTexts lists the
 * TranslatedTextElement items reached over outgoing aggregation edges.
 */
namespace Business.ProductDefinition.Extension.Structure
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.Serialization;

    using Cyravex.FrameworkExtension.Graph;

    using Cyravex;
    using Cyravex.Business.ProductDefinition.Model.BaseObjects;
    using Cyravex.Graph;

    [System.Serializable]
    [DebuggerDisplay("Type={Type}, Language={Language}")]
    public class Texts : ChangeSetRoot
    {
        private string _language;

        public Texts()
        {
        }

        /// <summary>
        /// Internal constructor that sets Language through its property, so SetPropertyValue
        /// handles the write.
        /// </summary>
        internal Texts(string language)
        {
            this.Language = language;
        }

        protected Texts(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Leaves out edges of other aggregation types and targets that are not
        /// TranslatedTextElement. A Texts node with no such edges yields an empty sequence.
        /// </summary>
        public IEnumerable<TranslatedTextElement> AllTexts
        {
            get
            {
                return
                    this.GetOutgoingEdges(AggregationType.Aggregation)
                        .Where(edge => edge.Target is TranslatedTextElement)
                        .Select(item => item.Target)
                        .OfType<TranslatedTextElement>();
            }
        }

        [Persistent]
        public string Language
        {
            get
            {
                return this._language;
            }
            set
            {
                // The backing field is passed by ref to SetPropertyValue, which does the write.
                this.SetPropertyValue(() => this.Language, value, ref this._language);
            }
        }
    }
}
