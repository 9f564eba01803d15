/*
 * Constants that repeat option names from RfidStructureNames and CommonStructureNames, so that the
 * RFID actions can compare the name of a changed option against a single set of values.
 */
using Cyravex.Talnedor.Product.IdentConfigurator.Common;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator
{
    /// <summary>
    /// Names of the options whose change makes the RFID actions fill the accessories, cables and
    /// read distances anew.
    /// </summary>
    internal struct AccessoryInitialization
    {
        public const string AntennaMlfbIdentifier = RfidStructureNames.TransponderAndReaderPage.AntennaMlfb;
        /// <summary>
        /// The only name that comes from the common communication page rather than from an RFID
        /// page.
        /// </summary>
        public const string IdentCommunicationDeviceIdentifier = CommonStructureNames.CommunicationPage.IdentCommunicationDevice;
        public const string IdentTransponderDeviceIdentifier = RfidStructureNames.TransponderAndReaderPage.IdentTransponderDevice;
        public const string OptionalAntennaMlfbIdentifier = RfidStructureNames.TransponderAndReaderPage.OptionalAntennaMlfb;
        /// <summary>
        /// This name comes from the properties page; the others come from the transponder and
        /// reader page.
        /// </summary>
        public const string ReadDistanceIdentifier = RfidStructureNames.PropertiesPage.ReadDistance;
        public const string ReaderMlfbIdentifier = RfidStructureNames.TransponderAndReaderPage.ReaderMlfb;
        public const string TransponderMlfbIdentifier = RfidStructureNames.TransponderAndReaderPage.TransponderMlfb;
    }
}
