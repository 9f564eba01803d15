using Cyravex.Messaging;

namespace Cyravex.Base.Prism.SelectionTool.Messages
{
    /// <summary>
    /// Die Message wird geworfen, wenn ein Ergebnis der LinkParameter des ES vorliegt.
    /// </summary>
    public class HwConfigIntegrationEngineeringSystemResultTechMessage : Message
    {
        /// <summary>
        /// Raw result text from the engineering system; the message carries it as received without
        /// parsing.
        /// </summary>
        public string EngineeringSystemResult { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="HwConfigIntegrationEngineeringSystemResultTechMessage"/> class.
        /// </summary>
        public HwConfigIntegrationEngineeringSystemResultTechMessage(object sender, string engineeringSystemResult)
            : base(sender)
        {
            EngineeringSystemResult = engineeringSystemResult;
        }
    }
}
