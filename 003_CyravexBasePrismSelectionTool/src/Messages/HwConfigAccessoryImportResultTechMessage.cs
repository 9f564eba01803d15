using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Messaging;

namespace Cyravex.Base.Prism.SelectionTool.Messages
{
    /// <summary>
    /// Message zum Senden des Ergebnisses einer HwConfig TimeStamp und LinkParameter.
    /// </summary>
    public class HwConfigAccessoryImportResultTechMessage : Message
    {
        /// <summary>
        /// Die Liste darf, bis auf die Assertions, nicht verändert werden.
        /// </summary>
        public IEnumerable<HwConfigImportDevice> HwConfigImportDevices { get; set; }

        /// <summary>
        /// Die Liste darf, bis auf die Assertions, nicht verändert werden.
        /// Hier stehen z.B. Zeitstempel und Nutzer drin
        /// </summary>
        public KeyValueContainer<string, IKeyValueContainer<string, object>> ImportPropertyDataList { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="HwConfigAccessoryImportResultTechMessage"/> class.
        /// </summary>
        public HwConfigAccessoryImportResultTechMessage(object sender, IEnumerable<HwConfigImportDevice> hwConfigImportDevices, KeyValueContainer<string, IKeyValueContainer<string, object>> importPropertyDataList)
            : base(sender)
        {
            // Receivers share these references with the sender, so the lists must not be changed
            // apart from the assertions, as stated on the properties.
            HwConfigImportDevices = hwConfigImportDevices;
            ImportPropertyDataList = importPropertyDataList;
        }
    }
}
