/*
 * Names the RFID configurator's selection-model root and the elements of its properties page and
 * its transponder and reader page, as string constants.
 */
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator
{
    public struct RfidStructureNames
    {
        // ReSharper disable InconsistentNaming

        public const string RootName = "RfidConfigurator";
        
        public struct PropertiesPage
        {
            public const string Name = "PropertiesPage";
            public const string ReadDistance = "ReadDistance";
            public const string TransponderMemory = "TransponderMemory";
            public const string TransponderSize = "TransponderSize";
            public const string TransponderTemperature = "TransponderTemperature";
            public const string MultitagMode = "MultitagMode";
            public const string ExplosionZone = "ExplosionZone";
            /// <summary>
            /// In expressions inside PropertiesPage, a bare System binds to this field, so reaching
            /// the System namespace there takes global::System.
            /// </summary>
            public const string System = "System";

            /// <summary>
            /// Yields the seven property names in declaration order, without Name.
            /// </summary>
            public static IEnumerable<string> All
            {
                get
                {
                    yield return ReadDistance;
                    yield return TransponderMemory;
                    yield return TransponderSize;
                    yield return TransponderTemperature;
                    yield return MultitagMode;
                    yield return ExplosionZone;
                    // The qualified form names the const field explicitly; a bare System would
                    // bind to the same field here.
                    yield return PropertiesPage.System;
                }
            }
        }

        /// <summary>
        /// Declares no All property, so unlike the properties page, this page's names cannot be
        /// enumerated through this struct.
        /// </summary>
        public struct TransponderAndReaderPage
        {
            public const string Name = "TransponderAndReaderPage";
            public const string TransponderMlfb = "TransponderMlfb";
            public const string TransponderCount = "TransponderCount";
            public const string TransponderAccessoryRows = "TransponderAccessoryRows";
            public const string ReaderMlfb = "ReaderMlfb";
            public const string ReaderCount = "ReaderCount";
            public const string ReaderAccessoryRows = "ReaderAccessoryRows";
            public const string AntennaMlfb = "AntennaMlfb";
            public const string AntennaCount = "AntennaCount";
            public const string OptionalAntennaMlfb = "OptionalAntennaMlfb";
            public const string AntennaAccessoryRows = "AntennaAccessoryRows";
            public const string AntennaCable = "AntennaCable";
            /// <summary>
            /// Read distance appears as three separate element names: a minimum and a maximum in
            /// millimeters and a maximum in meters.
            /// </summary>
            public const string MinReadDistanceMillimeter = "MinReadDistanceMillimeter";
            public const string MaxReadDistanceMillimeter = "MaxReadDistanceMillimeter";
            public const string MaxReadDistanceMeter = "MaxReadDistanceMeter";
            public const string MinReadDistanceConflict = "MinReadDistanceConflict";
            /// <summary>
            /// The handheld entries form their own set of reader, antenna, cable, accessory and
            /// spare parts names beside the reader and antenna names above.
            /// </summary>
            public const string HandheldReaderMlfb = "HandheldReaderMlfb";
            public const string HandheldReaderCount = "HandheldReaderCount";
            public const string HandheldAntennaMlfb = "HandheldAntennaMlfb";
            public const string HandheldAntennaCableRows = "HandheldAntennaCableRows";
            public const string HandheldReaderAccessoryRows = "HandheldReaderAccessoryRows";
            public const string HandheldReaderSparePartsRows = "HandheldReaderSparePartsRows";
            public const string HandheldReaderTransponderConflict = "HandheldReaderTransponderConflict";
            public const string IdentTransponderDevice = "IdentTransponderDevice";
        }
    }
}
