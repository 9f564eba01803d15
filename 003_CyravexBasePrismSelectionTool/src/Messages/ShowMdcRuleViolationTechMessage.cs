using System;
using Cyravex.Messaging;

namespace Cyravex.Base.Prism.SelectionTool.Messages
{
    /// <summary>
    /// Diese Messages zeigt die Verletzten MdcRuleItems an, die vorhanden sind.
    /// </summary>
    public class ShowMdcRuleViolationTechMessage : Message
    {
        /// <summary>
        /// Werte, um die Art der zuzeigenden Verletzungen zu beschreiben.
        /// </summary>
        public enum ViolationTypes
        {
            ///<summary>
            /// Es werden alle MdcRules und Acknowledgement angezeigt.
            ///</summary>
            All,

            /// <summary>
            /// Nur MdcRules werden angezeigt.
            /// </summary>
            OnlyNormalRule,

            /// <summary>
            /// Nur Acknowledgements werden angezeigt.
            /// </summary>
            OnlyAcknowledgement
        }

        /// <summary>
        /// Gets the type of the violation to show.
        /// </summary>
        public ViolationTypes ViolationType { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowMdcRuleViolationTechMessage"/> class.
        /// </summary>
        public ShowMdcRuleViolationTechMessage(Object sender, ViolationTypes violationType)
            : base(sender)
        {
            // The type selects whether rules, acknowledgements or both are shown.
            this.ViolationType = violationType;
        }
    }
}
