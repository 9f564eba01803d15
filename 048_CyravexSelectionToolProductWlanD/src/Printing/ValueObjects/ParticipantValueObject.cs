/*
 * Holds one printable row that pairs a row label with one value for each of two participants.
 */
namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Printing.ValueObjects
{
    public class ParticipantValueObject
    {
        /// <summary>
        /// The first argument is stored in Type, so the label text becomes the row's type and the
        /// two participant values follow it.
        /// </summary>
        public ParticipantValueObject(string text, string participant1, string participant2)
        {
            Type = text;
            Participant1 = participant1;
            Participant2 = participant2;
        }

        public string Participant1 { get; set; }
        public string Participant2 { get; set; }
        public string Type { get; set; }
    }
}
