/*
 * Holds one shared NumberUnit instance per base quantity, each built from nothing but its symbol.
 * The static fields are initialised once, in the order they are declared, when the class is first
 * used. Callers refer to these instances directly, so a new base unit needs its own field and a
 * symbol not yet used in this list.
 */
namespace Cyravex.Units
{
    /// <summary>
    /// The default units of the number units: every other <see cref="NumberUnit"/> is defined by a
    /// factor (and offset) against one of these. Symbols are unique, as Unit registers them for
    /// parsing.
    /// </summary>
    internal static class BaseNumberUnits
    {
        internal static readonly NumberUnit Ampere = new NumberUnit("A");
        internal static readonly NumberUnit AmperePerMeter = new NumberUnit("A/m");
        internal static readonly NumberUnit BackupTime = new NumberUnit("bt");
        internal static readonly NumberUnit Bar = new NumberUnit("bar");
        internal static readonly NumberUnit Bit = new NumberUnit("bit");
        internal static readonly NumberUnit BitPerSecond = new NumberUnit("bit/s");
        internal static readonly NumberUnit Candela = new NumberUnit("cd");
        /// <summary>
        /// The field name stands as written; its symbol is "C".
        /// </summary>
        internal static readonly NumberUnit Coloumb = new NumberUnit("C");
        /// <summary>
        /// Carries the symbol "kg/km", which is kept apart from the "kg/m" of KilogramPerMeter
        /// below.
        /// </summary>
        internal static readonly NumberUnit CopperIndex = new NumberUnit("kg/km");
        /// <summary>
        /// "1/h" is a rate per hour, just as "1/a" below is a rate per year.
        /// </summary>
        internal static readonly NumberUnit CyclesPerHour = new NumberUnit("1/h");
        internal static readonly NumberUnit Decibel = new NumberUnit("dB");
        internal static readonly NumberUnit DecibelIsotropic = new NumberUnit("dBi");
        internal static readonly NumberUnit DecibelMilliwatt = new NumberUnit("dBm");
        internal static readonly NumberUnit DecibelPerMeter = new NumberUnit("dB/m");
        internal static readonly NumberUnit Degree = new NumberUnit("°");
        /// <summary>
        /// "°C" and the plain "°" above are separate symbols and separate units.
        /// </summary>
        internal static readonly NumberUnit DegreeCentiGrade = new NumberUnit("°C");
        internal static readonly NumberUnit DotsPerInch = new NumberUnit("dpi");
        internal static readonly NumberUnit FailureInTime = new NumberUnit("FIT");
        internal static readonly NumberUnit Farad = new NumberUnit("F");
        internal static readonly NumberUnit GigaHerzMeter = new NumberUnit("GHz·m");
        internal static readonly NumberUnit GigaOhmMeter = new NumberUnit("GΩ·m");
        internal static readonly NumberUnit Gram = new NumberUnit("g");
        internal static readonly NumberUnit Hertz = new NumberUnit("Hz");
        internal static readonly NumberUnit HorsePower = new NumberUnit("hp");
        internal static readonly NumberUnit KelvinPerSecond = new NumberUnit("K/s");
        /// <summary>
        /// Kilowatt-second is a base unit of its own here and is not derived from Watt.
        /// </summary>
        internal static readonly NumberUnit KiloWattSecond = new NumberUnit("kWs");
        internal static readonly NumberUnit KilogramPerMeter = new NumberUnit("kg/m");
        internal static readonly NumberUnit Luminance = new NumberUnit("cd/m²");
        internal static readonly NumberUnit Meter = new NumberUnit("m");
        internal static readonly NumberUnit MeterPerSecond = new NumberUnit("m/s");
        internal static readonly NumberUnit MeterPerSquareSecond = new NumberUnit("m/s²");
        internal static readonly NumberUnit MicroHenryPerMeter = new NumberUnit("µH/m");
        internal static readonly NumberUnit MilliHenry = new NumberUnit("mH");
        internal static readonly NumberUnit MilliOhmPerMeter = new NumberUnit("mΩ/m");
        internal static readonly NumberUnit MilliVoltPerGn = new NumberUnit("mV/gn");
        internal static readonly NumberUnit Newton = new NumberUnit("N");
        /// <summary>
        /// The symbol is written with a period, while the other product symbols such as "GHz·m" use
        /// a middle dot. Symbols must be matched character for character.
        /// </summary>
        internal static readonly NumberUnit NewtonMeter = new NumberUnit("N.m");
        internal static readonly NumberUnit NewtonPerCentiMeter = new NumberUnit("N/cm");
        /// <summary>
        /// Dimensionless; "1" is the SI symbol of a plain number.
        /// </summary>
        internal static readonly NumberUnit Number = new NumberUnit("1");
        /// <summary>
        /// Written as the letters "Ohm", while "GΩ·m" and "mΩ/m" use the Greek letter.
        /// </summary>
        internal static readonly NumberUnit Ohm = new NumberUnit("Ohm");
        internal static readonly NumberUnit OhmMeter = new NumberUnit("Ohm·m");
        internal static readonly NumberUnit Pascal = new NumberUnit("Pa");
        internal static readonly NumberUnit PerYear = new NumberUnit("1/a");
        internal static readonly NumberUnit PercentPerKelvin = new NumberUnit("%/K");
        internal static readonly NumberUnit PikoFaradperMeter = new NumberUnit("pF/m");
        internal static readonly NumberUnit Pixel = new NumberUnit("px");
        internal static readonly NumberUnit PountForceInch = new NumberUnit("lbf·in");
        internal static readonly NumberUnit Second = new NumberUnit("s");
        internal static readonly NumberUnit SquareAmpereSecond = new NumberUnit("A²s");
        internal static readonly NumberUnit SquareMeter = new NumberUnit("m²");
        internal static readonly NumberUnit TemperatureDriftPercent = new NumberUnit("%/°C");
        /// <summary>
        /// "gn" is also the divisor in the symbol of MilliVoltPerGn above.
        /// </summary>
        internal static readonly NumberUnit VibrationLoad = new NumberUnit("gn");
        internal static readonly NumberUnit Volt = new NumberUnit("V");
        internal static readonly NumberUnit VoltAmpereReactive = new NumberUnit("var");
        internal static readonly NumberUnit VolumeFlow = new NumberUnit("l/min");
        internal static readonly NumberUnit Watt = new NumberUnit("W");
        internal static readonly NumberUnit WattHourPerKiloGram = new NumberUnit("Wh/kg");
    }
}
