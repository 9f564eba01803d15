/*
 * Covers two value objects. TechnicalStructureObject maps a source type name to a structure type
 * and parses an indentation string, checking its arguments in a fixed order. SafetyReactionItem
 * adds its bus time to both reaction times only while it is not central.
 */
using System;
using Cyravex.Business.ValueObjects;
using Cyravex.Units;
using Xunit;
using Types = Cyravex.Business.ValueObjects.TechnicalStructureObject.TechnicalStructureTypes;

namespace Cyravex.Business.Tests
{
    public class ValueObjectsTests
    {
        [Theory]
        [InlineData("FeatureNumeric", Types.Num)]
        [InlineData("Block", Types.Header)]
        [InlineData("FeatureBool", Types.Bool)]
        [InlineData("Remark", Types.Remark)]
        [InlineData("heading", Types.Text)]
        public void StructureTypeIsMappedFromItsSourceName(string source, Types expected)
        {
            // The padded indentation string " -1" parses to -1 despite its leading space, and the
            // name heading maps to Text.
            var tak = new TechnicalStructureObject("T1", source, " -1");

            Assert.Equal(expected, tak.StructureType);
            Assert.Equal(-1, tak.StructureIndentation);
        }

        [Fact]
        public void StructureArgumentsAreCheckedKeyFirstThenIndentation()
        {
            // The key is checked before the indentation. An empty indentation counts as missing, a
            // non-numeric one throws InvalidOperationException, and only after that is a null
            // structure type reported.
            Assert.Equal("key", Assert.Throws<ArgumentNullException>(() => new TechnicalStructureObject("", null, null)).ParamName);
            Assert.Equal("indention", Assert.Throws<ArgumentNullException>(() => new TechnicalStructureObject("T1", null, "")).ParamName);
            Assert.Throws<InvalidOperationException>(() => new TechnicalStructureObject("T1", null, "x"));
            Assert.Equal("structureType", Assert.Throws<ArgumentNullException>(() => new TechnicalStructureObject("T1", null, "1")).ParamName);
        }

        [Fact]
        public void ActualReactionTimesAddBusTimeOnlyForDecentralModules()
        {
            var ms = Unit.MilliSecond;
            // The base times are 10 ms for input and 20 ms for output, and the bus time of 0.005 s
            // is 5 ms. A decentral item therefore reports 15 and 25 ms, and setting IsCentral
            // drops the bus time again.
            var item = new SafetyReactionItem("M1", ValueWithUnit.Create(10, ms), ValueWithUnit.Create(20, ms), ValueWithUnit.Create(1, ms), ValueWithUnit.Create(2, ms))
            {
                BusTime = ValueWithUnit.Create(0.005, Unit.Second)
            };

            Assert.Equal(15, item.ActualInputReactionTime.AsUnit(ms).AsDouble(), 6);
            Assert.Equal(25, item.ActualOutputReactionTime.AsUnit(ms).AsDouble(), 6);

            item.IsCentral = true;
            Assert.Equal(10, item.ActualInputReactionTime.AsUnit(ms).AsDouble(), 6);
            Assert.Equal(20, item.ActualOutputReactionTime.AsUnit(ms).AsDouble(), 6);
        }
    }
}
