/*
 * Defines a fixed catalogue of measurement units as public static Unit fields and builds lookup
 * tables for them once, by reflection, when the class is first used. Base units come from
 * BaseNumberUnits, and derived ones are NumberUnit instances tied to a base unit with a factor.
 * Text, bool and dummy units are plain Unit objects. The static constructor walks the public
 * static fields of type Unit and fills three dictionaries: symbol or synonym to unit, field name
 * to unit, and unit to field name. ParseSymbol, ParseName, GetSymbol, Name and GetAllUnits read
 * those tables, so a unit is only findable once it is declared as such a field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Cyravex.Units
{
	/// <summary>
	/// The debugger view uses only Symbol, which every instance has. ToString also needs Name, so
	/// it depends on the unit having been registered.
	/// </summary>
	[DebuggerDisplay("Unit: {Symbol}")]
	public class Unit
	{
		/// <summary>
		/// A plain Unit with no base unit, so IsNumberUnit is false and GetBaseUnit throws for it.
		/// It is still registered by name and symbol like the other fields.
		/// </summary>
		public static readonly Unit Dummy = new Unit("dummy");
		#region BaseAndDerived

		public static readonly Unit Meter = BaseNumberUnits.Meter;
		/// <summary>
		/// Derived units pass a symbol, their base unit and the number of base units in one of
		/// them: 1 mm = 0.001 m, 1 km = 1000 m.
		/// </summary>
		public static readonly Unit MilliMeter = new NumberUnit("mm", BaseNumberUnits.Meter, 0.001);
		public static readonly Unit CentiMeter = new NumberUnit("cm", BaseNumberUnits.Meter, 0.01);
		public static readonly Unit NanoMeter = new NumberUnit("nm", BaseNumberUnits.Meter, 0.000000001);
		public static readonly Unit KiloMeter = new NumberUnit("km", BaseNumberUnits.Meter, 1000);
		public static readonly Unit Inch = new NumberUnit("in", BaseNumberUnits.Meter, 0.0254);
		public static readonly Unit MicroMeter = new NumberUnit("µm", BaseNumberUnits.Meter, 0.000001);
		/// <summary>
		/// Synonym attributes add extra keys to the symbol table only, so ParseSymbol("m2") finds
		/// this unit but ParseName("m2") does not.
		/// </summary>
		[Synonym("m2")]
		public static readonly Unit SquareMeter = BaseNumberUnits.SquareMeter;
		public static readonly Unit SquareCentiMeter = new NumberUnit("cm²", BaseNumberUnits.SquareMeter, 0.0001);
		[Synonym("mm2")]
		public static readonly Unit SquareMilliMeter = new NumberUnit("mm²", BaseNumberUnits.SquareMeter, 0.000001);

		public static readonly Unit Second = BaseNumberUnits.Second;
		public static readonly Unit Minute = new NumberUnit("min", BaseNumberUnits.Second, 60);
		public static readonly Unit Hour = new NumberUnit("h", BaseNumberUnits.Second, 3600);
		public static readonly Unit Day = new NumberUnit("d", BaseNumberUnits.Second, 86400);
		/// <summary>
		/// A year is fixed at 365 days: 365 × 86400 = 31536000 s.
		/// </summary>
		[Synonym("a")]
		public static readonly Unit Year = new NumberUnit("y", BaseNumberUnits.Second, 31536000);
		public static readonly Unit MilliSecond = new NumberUnit("ms", BaseNumberUnits.Second, 0.001);
		public static readonly Unit MicroSecond = new NumberUnit("µs", BaseNumberUnits.Second, 0.000001);
		public static readonly Unit NanoSecond = new NumberUnit("ns", BaseNumberUnits.Second, 0.000000001);
		/// <summary>
		/// 30 × 24 × 60 × 60 = 2592000 s, a 30-day month.
		/// </summary>
		public static readonly Unit WarrantyPeriod = new NumberUnit("mon", BaseNumberUnits.Second, 30*24*60*60);


		public static readonly Unit Number = BaseNumberUnits.Number;
		public static readonly Unit Percent = new NumberUnit("%", BaseNumberUnits.Number, 0.01);
		public static readonly Unit KelvinPerKelvin = new NumberUnit("K/K", BaseNumberUnits.Number, 1);

		[Synonym("")]
		[Synonym("string")]
		[Synonym("String")]
		public static readonly Unit String = new Unit("text");
		
		[Synonym("Bool")]
		public static readonly Unit Bool = new Unit("bool");

		public static readonly Unit Degree = BaseNumberUnits.Degree;

		public static readonly Unit Bit = BaseNumberUnits.Bit;
		public static readonly Unit Byte = new NumberUnit("byte", BaseNumberUnits.Bit, 8);
		/// <summary>
		/// Byte multiples are binary and counted in bits: 1 kbyte = 1024 × 8 = 8192 bit, 1 Mbyte =
		/// 1024² × 8 = 8388608 bit, up to 1024⁴ × 8 = 8796093022208 bit for Tbyte.
		/// </summary>
		[Synonym("Kibyte")]
		public static readonly Unit KiloByte = new NumberUnit("kbyte", BaseNumberUnits.Bit, 8192);
		[Synonym("Mibyte")]
		public static readonly Unit MegaByte = new NumberUnit("Mbyte", BaseNumberUnits.Bit, 8388608);
		[Synonym("Gibyte")]
		public static readonly Unit GigaByte = new NumberUnit("Gbyte", BaseNumberUnits.Bit, 8589934592);
		public static readonly Unit TeraByte = new NumberUnit("Tbyte", BaseNumberUnits.Bit, 8796093022208);

		public static readonly Unit BitPerSecond = BaseNumberUnits.BitPerSecond;
		/// <summary>
		/// These rates are binary too: 1 kbit/s = 1024 bit/s, and 1 MB/s = 1024² × 8 = 8388608
		/// bit/s.
		/// </summary>
		public static readonly Unit KiloBitPerSecond = new NumberUnit("kbit/s", BaseNumberUnits.BitPerSecond, 1024);
		public static readonly Unit MegaBitPerSecond = new NumberUnit("Mbit/s", BaseNumberUnits.BitPerSecond, 1048576);
		public static readonly Unit MegaBytePerSecond = new NumberUnit("MB/s", BaseNumberUnits.BitPerSecond, 8388608);
		public static readonly Unit GigaBitPerSecond = new NumberUnit("Gbit/s", BaseNumberUnits.BitPerSecond, 1073741824);
		
		public static readonly Unit Watt = BaseNumberUnits.Watt;
		[Synonym("V·A")]
		public static readonly Unit VoltAmpere = new NumberUnit("VA", BaseNumberUnits.Watt, 1);
		[Synonym("mV·A")]
		public static readonly Unit MilliVoltAmpere = new NumberUnit("mVA", BaseNumberUnits.Watt, 0.001);
		public static readonly Unit KiloWatt = new NumberUnit("kW", BaseNumberUnits.Watt, 1000);
		public static readonly Unit MilliWatt = new NumberUnit("mW", BaseNumberUnits.Watt, 0.001);
		public static readonly Unit HorsePower = BaseNumberUnits.HorsePower;
		public static readonly Unit Gram = BaseNumberUnits.Gram;
		public static readonly Unit KiloGram = new NumberUnit("kg", BaseNumberUnits.Gram, 1000);
		public static readonly Unit DegreeCentiGrade = BaseNumberUnits.DegreeCentiGrade;
		/// <summary>
		/// Kelvin is the only unit given a fourth argument, an offset of -273 against degrees
		/// Celsius, with factor 1.
		/// </summary>
		public static readonly Unit Kelvin = new NumberUnit("K", BaseNumberUnits.DegreeCentiGrade, 1, -273);

		public static readonly Unit MeterPerSecond = BaseNumberUnits.MeterPerSecond;
		public static readonly Unit MeterPerMinute = new NumberUnit("m/min", BaseNumberUnits.MeterPerSecond, 0.016666666666666666);
		public static readonly Unit MilliMeterPerSecond = new NumberUnit("mm/s", BaseNumberUnits.MeterPerSecond, 0.001);

		public static readonly Unit Volt = BaseNumberUnits.Volt;
		public static readonly Unit MilliVolt = new NumberUnit("mV", BaseNumberUnits.Volt, 0.001);
		public static readonly Unit KiloVolt = new NumberUnit("kV", BaseNumberUnits.Volt, 1000);

		public static readonly Unit Hertz = BaseNumberUnits.Hertz;
		public static readonly Unit KiloHertz = new NumberUnit("kHz", BaseNumberUnits.Hertz, 1000);
		public static readonly Unit MegaHertz = new NumberUnit("MHz", BaseNumberUnits.Hertz, 1000000);
		public static readonly Unit GigaHertz = new NumberUnit("GHz", BaseNumberUnits.Hertz, 1000000000);
		/// <summary>
		/// These two rest on CyclesPerHour, not on Hertz: 1/s counts as 3600 per hour and 1/min as
		/// 60 per hour.
		/// </summary>
		public static readonly Unit CyclesPerSecond = new NumberUnit("1/s", BaseNumberUnits.CyclesPerHour, 3600);
		public static readonly Unit CyclesPerMinute = new NumberUnit("1/min", BaseNumberUnits.CyclesPerHour, 60);
		public static readonly Unit CyclesPerHour = BaseNumberUnits.CyclesPerHour;
		public static readonly Unit Bar = BaseNumberUnits.Bar;
		/// <summary>
		/// 1 hPa = 100 Pa = 0.001 bar. Pascal further down is a separate base unit.
		/// </summary>
		public static readonly Unit HectoPascal = new NumberUnit("hPa", BaseNumberUnits.Bar, 0.001);

		public static readonly Unit Farad = BaseNumberUnits.Farad;
		public static readonly Unit MicroFarad = new NumberUnit("µF", BaseNumberUnits.Farad, 1E-06);
		public static readonly Unit NanoFarad = new NumberUnit("nF", BaseNumberUnits.Farad, 1E-09);

		[Synonym("Ω")]
		public static readonly Unit Ohm = BaseNumberUnits.Ohm;
		[Synonym("kΩ")]
		[Synonym("k.Ω")]
		[Synonym("k·Ω")]
		public static readonly Unit KiloOhm = new NumberUnit("kOhm", BaseNumberUnits.Ohm, 1000);
		[Synonym("MΩ")]
		[Synonym("M.Ω")]
		[Synonym("M·Ω")]
		public static readonly Unit MegaOhm = new NumberUnit("MOhm", BaseNumberUnits.Ohm, 1000000);
		public static readonly Unit MilliOhm = new NumberUnit("mΩ", BaseNumberUnits.Ohm, 0.001);
		[Synonym("Ohm/m")]
		public static readonly Unit OhmPerMeter = new NumberUnit("Ω/m", BaseNumberUnits.MilliOhmPerMeter, 1000);
		public static readonly Unit AmperePerMeter = BaseNumberUnits.AmperePerMeter;

		public static readonly Unit Coloumb = BaseNumberUnits.Coloumb;
		[Synonym("mA·h")]
		public static readonly Unit MilliAmpereHour = new NumberUnit("mAh", BaseNumberUnits.Coloumb, 3.600);
		[Synonym("A·h")]
		public static readonly Unit AmpereHour = new NumberUnit("Ah", BaseNumberUnits.Coloumb, 3600);
		
		public static readonly Unit Luminance = BaseNumberUnits.Luminance;
		public static readonly Unit Decibel = BaseNumberUnits.Decibel;

		public static readonly Unit DotsperInch = BaseNumberUnits.DotsPerInch;
		public static readonly Unit PixelsPerInch = new NumberUnit("ppi", BaseNumberUnits.DotsPerInch, 1);

		public static readonly Unit KelvinPerSecond = BaseNumberUnits.KelvinPerSecond;
		/// <summary>
		/// Temperature rates share one base: a step of 1 °C equals 1 K, so °C/s has factor 1, and
		/// the per-minute and per-hour forms divide by 60 and 3600.
		/// </summary>
		public static readonly Unit CelciusPerSecond = new NumberUnit("°C/s", BaseNumberUnits.KelvinPerSecond, 1);
		public static readonly Unit KelvinPerMinute = new NumberUnit("K/min", BaseNumberUnits.KelvinPerSecond, 0.016666666666666666);
		public static readonly Unit CelsiusPerMinute = new NumberUnit("°C/min", BaseNumberUnits.KelvinPerSecond, 0.016666666666666666);
		public static readonly Unit KelvinPerHour = new NumberUnit("K/h", BaseNumberUnits.KelvinPerSecond, 0.0002777777777777778);
		public static readonly Unit CelsiusPerHour = new NumberUnit("°C/h", BaseNumberUnits.KelvinPerSecond, 0.0002777777777777778);

		[Synonym("A²·s")]
		public static readonly Unit SquareAmpereSecond = BaseNumberUnits.SquareAmpereSecond;

		public static readonly Unit CopperIndex = BaseNumberUnits.CopperIndex;
		public static readonly Unit VolumeFlow = BaseNumberUnits.VolumeFlow;

		public static readonly Unit MilliHenry = BaseNumberUnits.MilliHenry;
		public static readonly Unit Newton = BaseNumberUnits.Newton;
		[Synonym("N·m")]
		[Synonym("Nm")]
		public static readonly Unit NewtonMeter = BaseNumberUnits.NewtonMeter;
        public static readonly Unit Pixel = BaseNumberUnits.Pixel;
		public static readonly Unit WattHourPerKiloGram = BaseNumberUnits.WattHourPerKiloGram;
		public static readonly Unit BackupTime = BaseNumberUnits.BackupTime;
		public static readonly Unit VibrationLoad = BaseNumberUnits.VibrationLoad;
		public static readonly Unit Ampere = BaseNumberUnits.Ampere;
		public static readonly Unit KiloAmpere = new NumberUnit("kA", BaseNumberUnits.Ampere, 1000);
		public static readonly Unit MilliAmpere = new NumberUnit("mA", BaseNumberUnits.Ampere, 0.001);
		public static readonly Unit MicroAmpere = new NumberUnit("µA", BaseNumberUnits.Ampere, 0.000001);

		public static readonly Unit FailureInTime = BaseNumberUnits.FailureInTime;
		[Synonym("Ω·m")]
		[Synonym("Ωm")]
		[Synonym("Ω.m")]
		public static readonly Unit OhmMeter = BaseNumberUnits.OhmMeter;
		public static readonly Unit DecibelPerMeter = BaseNumberUnits.DecibelPerMeter;
		public static readonly Unit DecibelPerKiloMeter = new NumberUnit("dB/km", BaseNumberUnits.DecibelPerMeter, 0.001);
		public static readonly Unit DecibelMilliWatt = BaseNumberUnits.DecibelMilliwatt;
		public static readonly Unit DecibelIsotropic = BaseNumberUnits.DecibelIsotropic;
		public static readonly Unit TemperatureDriftPercent = BaseNumberUnits.TemperatureDriftPercent;
		public static readonly Unit VoltAmpereReactive = BaseNumberUnits.VoltAmpereReactive;
		public static readonly Unit KiloVoltAmpereReactive = new NumberUnit("kvar", BaseNumberUnits.VoltAmpereReactive, 1000);
		public static readonly Unit PercentPerKelvin = BaseNumberUnits.PercentPerKelvin;
		public static readonly Unit PerYear = BaseNumberUnits.PerYear;
		public static readonly Unit GigaHerzMeter = BaseNumberUnits.GigaHerzMeter;
		[Synonym("GOhm.m")]
		public static readonly Unit GigaOhmMeter = BaseNumberUnits.GigaOhmMeter;
		public static readonly Unit KilogramPerMeter = BaseNumberUnits.KilogramPerMeter;
        public static readonly Unit Pascal = BaseNumberUnits.Pascal;
		public static readonly Unit KiloPascal = new NumberUnit("kPa", BaseNumberUnits.Pascal, 1000);
		public static readonly Unit KiloWattSecond = BaseNumberUnits.KiloWattSecond;
		public static readonly Unit PountForceInch = BaseNumberUnits.PountForceInch;
		[Synonym("m/s2")]
		public static readonly Unit MeterPerSquareSecond = BaseNumberUnits.MeterPerSquareSecond;
		[Synonym("mOhm/m")]
        public static readonly Unit MilliOhmPerMeter = BaseNumberUnits.MilliOhmPerMeter;
		[Synonym("Ohm / km")]
		[Synonym("Ohm/km")]
		public static readonly Unit OhmPerKiloMeter = new NumberUnit("Ω/km", BaseNumberUnits.MilliOhmPerMeter, 1);
		public static readonly Unit MilliVoltPerGn = BaseNumberUnits.MilliVoltPerGn;
		public static readonly Unit NewtonPerCentiMeter = BaseNumberUnits.NewtonPerCentiMeter;
		public static readonly Unit PikoFaradperMeter = BaseNumberUnits.PikoFaradperMeter;
		public static readonly Unit MicroHenryPerMeter = BaseNumberUnits.MicroHenryPerMeter;
		public static readonly Unit Candela = BaseNumberUnits.Candela;
        public static readonly Unit MilliCandela = new NumberUnit("mcd", BaseNumberUnits.Candela, 0.001);


		
		
		#endregion
		/// <summary>
		/// Keys are base units and values are units of the same family to show instead, such as
		/// grams shown as kilograms. Static initializers run in textual order, so this must stay
		/// below the fields it references, or its keys would still be null.
		/// </summary>
		public static readonly Dictionary<Unit, Unit> DefaultDisplayUnit = new Dictionary<Unit, Unit>
		{
			{Meter, MilliMeter}, 
			{ Bit, Byte}, 
			{ Gram, KiloGram},
			{ Ampere, MilliAmpere} 
		};
		
		/// <summary>
		/// Keys are each Symbol plus every Synonym value, compared with the default case-sensitive
		/// string comparer. Only the static constructor fills it.
		/// </summary>
		private static readonly Dictionary<string, Unit> ParseSymbolDictionary = new Dictionary<string, Unit>();
		/// <summary>
		/// Keys are field names such as "KiloMeter". Synonyms are never added here.
		/// </summary>
		private static readonly Dictionary<string, Unit> ParseNameDictionary = new Dictionary<string, Unit>();
		/// <summary>
		/// The reverse of ParseNameDictionary, keyed by instance. It feeds Name and GetAllUnits.
		/// </summary>
		private static readonly Dictionary<Unit , string> NameDictionary = new Dictionary<Unit, string>();

		/// <summary>
		/// All static field initializers, including the three dictionaries, run before this body,
		/// so every unit and every table already exists when the loop starts.
		/// </summary>
		static Unit()
		{
			var type = typeof(Unit);
			
			var symbolProperty = type.GetProperty("Symbol");
			// Filters on the declared type Unit, so NumberUnit values declared as Unit are
			// included, while DefaultDisplayUnit and the dictionaries are skipped.
			var fields = type.GetFields(System.Reflection.BindingFlags.Static| System.Reflection.BindingFlags.Public)
				.Where(f => f.FieldType == type);
			foreach (var fieldInfo in fields)
			{
				// Each field has its own try. If Add finds a key already present, it throws, the
				// message is written to the console and that field's remaining steps are skipped.
				// So the same instance in two fields, or two units sharing a symbol or synonym,
				// leave later entries out.
				try
				{
					var unit = fieldInfo.GetValue(null);
					var symbol = (string) symbolProperty.GetValue(unit);
					var realUnit = (Unit) unit;
					var name = fieldInfo.Name;

					// The symbol is added first. If it collides, the name is never recorded, and
					// Name and ToString throw for that unit.
					ParseSymbolDictionary.Add(symbol, realUnit);
					var synonyms = fieldInfo.GetCustomAttributes<SynonymAttribute>();
					ParseNameDictionary.Add(name, realUnit);
					NameDictionary.Add(realUnit, name);

					foreach (var attribut in synonyms)
					{
						ParseSymbolDictionary.Add(attribut.Value, realUnit);
					}

				}
				catch (Exception e)
				{
					Console.WriteLine(e.Message);
				}
			}
		}

		protected Unit(string symbol)
		{
			Symbol = symbol;
		}

		/// <summary>
		/// Throws KeyNotFoundException for any instance not stored in one of the public static
		/// fields, such as a NumberUnit built elsewhere.
		/// </summary>
		public string Name
		{
			get
			{
				return NameDictionary[this];
			}
		}

		public string Symbol { get; }

		/// <summary>
		/// Returns the dictionary's live key collection, one entry per field whose name was
		/// recorded.
		/// </summary>
		public static IEnumerable<Unit> GetAllUnits()
		{
			return NameDictionary.Keys;
		}

		/// <summary>
		/// Non-number units, and null, throw a UnitException. For number units the base is read
		/// from NumberUnit.DefaultUnit.
		/// </summary>
		public static Unit GetBaseUnit(Unit unit)
		{
			var numberUnit = unit as NumberUnit;
			if(numberUnit == null)
				throw new UnitException("");
			return numberUnit.DefaultUnit;
		}

		/// <summary>
		/// Maps a field name to its symbol: "KiloMeter" gives "km", and "Bool" gives an empty
		/// string because it is not a number unit. An unknown name such as "foo" comes back
		/// unchanged.
		/// </summary>
		public static string GetSymbol(string unitName)
		{
			if(!ParseNameDictionary.ContainsKey(unitName))
			{
				return unitName;
			}
			var unit = ParseNameDictionary[unitName];
			if(!unit.IsNumberUnit())
			{
				return string.Empty;
			}
			return unit.Symbol;
		}

		public bool IsNumberUnit()
		{
			return this is NumberUnit;
		}
		
		/// <summary>
		/// Looks up the exact field name. A missing key, or null, is rethrown as UnitException with
		/// the original exception as inner exception.
		/// </summary>
		public static Unit ParseName(string name)
		{
			try
			{
				return ParseNameDictionary[name];
			}
			catch (Exception e)
			{
				
				throw new UnitException($"'{name}' is not a valid unit", e);
			}
		}

		/// <summary>
		/// Accepts symbols and synonyms alike, so "mm2" and "mm²" both return SquareMilliMeter.
		/// Failures are wrapped the same way as in ParseName.
		/// </summary>
		public static Unit ParseSymbol(string symbol)
		{
			try
			{
				return ParseSymbolDictionary[symbol];
			}
			catch (Exception e)
			{
				throw new UnitException($"'{symbol}' is not a valid unit", e);
			}
		}
		
		/// <summary>
		/// Joins name and symbol, for example "KiloMeter|km". Like Name, it throws for unregistered
		/// units.
		/// </summary>
		public override string ToString()
		{
			return $"{Name}|{Symbol}";
		}
		
		
	}
} 
