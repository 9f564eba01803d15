namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator
{
    /// <summary>
    /// The parts of an RFID identification system: the system as a whole and the device with its
    /// reader and antenna modules. The triggered actions name their triggers through these members,
    /// so each member name is the name of its option in the model, or of the catalogue property it
    /// is read from.
    /// </summary>
    public static class RfidStructure
    {
        /// <summary>
        /// What the whole identification system is asked to do.
        /// </summary>
        public static class IdentSystemStructure
        {
            public const string ReadDistance = RfidStructureNames.PropertiesPage.ReadDistance;
            public const string IdentTransponderDevice = RfidStructureNames.TransponderAndReaderPage.IdentTransponderDevice;
        }

        /// <summary>
        /// The transponder and the modules of one identification device.
        /// </summary>
        public static class IdentDeviceStructure
        {
            public const string TransponderMlfb = RfidStructureNames.TransponderAndReaderPage.TransponderMlfb;

            /// <summary>
            /// Catalogue property of a reader: how many external antennas it takes.
            /// </summary>
            public const string ExternalAntennasCount = "ExternalAntennasCount";

            public static class ReaderModuleStructure
            {
                public const string ReaderMlfb = RfidStructureNames.TransponderAndReaderPage.ReaderMlfb;
            }

            public static class AntennaModuleStructure
            {
                public const string AntennaMlfb = RfidStructureNames.TransponderAndReaderPage.AntennaMlfb;
            }

            public static class OptionalAntennaModuleStructure
            {
                public const string OptionalAntennaMlfb = RfidStructureNames.TransponderAndReaderPage.OptionalAntennaMlfb;
            }
        }
    }
}
