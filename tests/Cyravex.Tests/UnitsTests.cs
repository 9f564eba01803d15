/*
 * Tests for values with units: arithmetic across related units, conversion by factor or offset,
 * equality and hashing in the base unit, symbol parsing with synonyms, and errors for unrelated or
 * non-numeric units.
 */
using System.Linq;
using System.Reflection;
using Cyravex.Units;
using Xunit;

namespace Cyravex.Tests
{
    public class UnitsTests
    {
        [Fact]
        public void MixedUnits_AreAddedInTheirBaseUnit_AndConverted()
        {
            var sum = ValueWithUnit.Create(1, Unit.KiloMeter) + ValueWithUnit.Create(500, Unit.Meter);

            // The sum is kept in the base unit: 1 km is 1000 m, plus 500 m gives 1500 m.
            Assert.Same(Unit.Meter, sum.Unit);
            Assert.Equal(1500, sum.AsDouble());
            Assert.Equal(1.5, sum.AsUnit(Unit.KiloMeter).AsDouble(), 10);
            // The expected value is exactly 0, so 273 K converts to 0 °C.
            Assert.Equal(0, ValueWithUnit.Create(273, Unit.Kelvin).AsUnit(Unit.DegreeCentiGrade).AsDouble());
            // Dividing two lengths gives a plain ratio: 1000 m / 500 m = 2.
            Assert.Equal(2, (ValueWithUnit.Create(1, Unit.KiloMeter) / ValueWithUnit.Create(500, Unit.Meter)).AsDouble());
        }

        [Fact]
        public void ScaledUnits_ConvertWithTheirFactorToTheBaseUnit()
        {
            // 1000 hPa is 100000 Pa, which is 1 bar.
            Assert.Equal(1, ValueWithUnit.Create(1000, Unit.HectoPascal).AsUnit(Unit.Bar).AsDouble(), 10);
            Assert.Equal(1, ValueWithUnit.Create(60, Unit.KelvinPerMinute).AsUnit(Unit.KelvinPerSecond).AsDouble(), 10);
            // 3600 °C per hour is 1 K per second: a rate in Celsius converts by factor only, like
            // Kelvin.
            Assert.Equal(1, ValueWithUnit.Create(3600, Unit.CelsiusPerHour).AsUnit(Unit.KelvinPerSecond).AsDouble(), 10);
        }

        [Fact]
        public void VoltTimesAmpere_GivesWatt()
        {
            var power = ValueWithUnit.Create(24, Unit.Volt) * ValueWithUnit.Create(2, Unit.Ampere);

            Assert.Equal(48, power.AsUnit(Unit.Watt).AsDouble(), 10);
        }

        [Fact]
        public void EqualValuesInOtherUnits_ShareAHashCode()
        {
            var set = new System.Collections.Generic.HashSet<ValueWithUnit> { ValueWithUnit.Create(1, Unit.KiloMeter) };

            Assert.Equal(ValueWithUnit.Create(1, Unit.KiloMeter), ValueWithUnit.Create(1000, Unit.Meter));
            // Equality and hash code both use the base-unit value, so 1000 m is found in a set
            // holding 1 km.
            Assert.Contains(ValueWithUnit.Create(1000, Unit.Meter), set);
        }

        [Fact]
        public void Symbols_ParseToTheirUnit_IncludingSynonyms()
        {
            Assert.Same(Unit.SquareMeter, Unit.ParseSymbol("m2"));
            Assert.Same(Unit.Ohm, Unit.ParseSymbol("Ω"));
            Assert.Equal("KiloGram", Unit.ParseSymbol("kg").Name);
            // "12kg" parses as 12 kg, which is 12000 g.
            Assert.Equal(12000, "12kg".As().AsUnit(Unit.Gram).AsDouble());
            Assert.Throws<UnitException>(() => Unit.ParseSymbol("parsec"));
            // A repeated symbol would leave its unit unregistered.
            var fields = typeof(Unit).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(Unit));
            // Every public static Unit field is counted against the registered units.
            Assert.Equal(fields.Count(), Unit.GetAllUnits().Count());
        }

        [Fact]
        public void UnrelatedUnits_CannotBeAddedOrCompared()
        {
            var meter = ValueWithUnit.Create(1, Unit.Meter);
            var second = ValueWithUnit.Create(1, Unit.Second);

            Assert.Throws<UnitException>(() => meter + second);
            Assert.Throws<UnitException>(() => meter > second);
            // The String unit cannot carry a numeric value.
            Assert.Throws<UnitException>(() => ValueWithUnit.Create(1, Unit.String));
        }
    }
}
