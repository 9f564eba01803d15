/*
 * Checks the calculation helpers against fixed inputs and worked expected values. These cover
 * sum-current limits by mounting position and temperature, and 24 V supply sizing with reserve and
 * concurrency factors. They also cover persisted supply settings, selectivity and HCS capacities,
 * SIMOCODE derating read from CSV files, and WLAN connector pairing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.Dc24Volt;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Sp;
using Cyravex.Business.SelectionTool.Specific.SimocodeDerating;
using Cyravex.Business.SelectionTool.Specific.SumCurrent;
using Cyravex.Business.SelectionTool.Specific.WlanDistanceConfigurator;
using Cyravex.Units;
using Xunit;
using Hcs = Cyravex.Business.SelectionTool.Specific.IoSystems.Siplus_Hcs.Helper;
using PowerSupplyHelper = Cyravex.Business.SelectionTool.Specific.PowerSupplies.Helper;

namespace Cyravex.Business.SelectionTool.Specific.Tests
{
    public class CalculationTests
    {
        [Fact]
        public void SumCurrentFollowsTheTemperatureRangesOfTheMountingPosition()
        {
            // The definition is looked up from the order number; a number without data gives an
            // invalid definition, as checked below.
            var definition = SumCurrentDefinition.ForMlfb("6ES7136-6DC00-0CA0");

            Assert.True(definition.IsValid);
            // Horizontal at 45 °C allows 2.5 A and vertical at 50 °C allows 2 A, while 61 °C or an
            // unknown position such as "upside down" gives 0 A.
            Assert.Equal(2.5.As(Unit.Ampere), definition.GetMaxSumCurrent("horizontal", 45.As(Unit.DegreeCentiGrade)));
            Assert.Equal(2.As(Unit.Ampere), definition.GetMaxSumCurrent("vertical", 50.As(Unit.DegreeCentiGrade)));
            Assert.Equal(0.As(Unit.Ampere), definition.GetMaxSumCurrent("horizontal", 61.As(Unit.DegreeCentiGrade)));
            Assert.Equal(0.As(Unit.Ampere), definition.GetMaxSumCurrent("upside down", 20.As(Unit.DegreeCentiGrade)));
            Assert.False(SumCurrentDefinition.ForMlfb("6ES7131-6BF00-0BA0").IsValid);
            // Unparsable data yields an invalid definition rather than an exception.
            Assert.False(SumCurrentDefinition.Parse(ValueWithUnit.Create("no json", Unit.String)).IsValid);
            // For a 5 A input the expected default sum current is 2.5 A.
            Assert.Equal(2.5.As(Unit.Ampere), Et200SpHelper.CalculateDefaultSumCurrent(5.As(Unit.Ampere)));
        }

        [Fact]
        public void Dc24VoltConsumptionAddsTheReserveThenTheConcurrencyFactor()
        {
            // Worked numbers: 10 A plus 20 % reserve is 12 A, and 80 % concurrency turns that into
            // 9.6 A, leaving a difference of 0.4 (10 − 9.6). The 12 A entry gives 12 × 1.2 × 0.8 =
            // 11.52 A.
            var datas = Dc24VoltUpdatePsPropertiesHelper.CalculateConsumptionDatas(80, new CurrentConsumptionInfo(10, true, 12, false), 20, 10);

            Assert.Equal(9.6, datas[0].TargetConsumption, 6);
            Assert.Equal(0.4, datas[0].Difference, 6);
            Assert.Equal(11.52, datas[1].TargetConsumption, 6);
            Assert.False(datas[1].CanCalculateLoadCurrent);
        }

        [Fact]
        public void Dc24VoltOffersTheLargestSuppliesWhenNoneSuffices()
        {
            var small = new PowerSupplyData { Mlfb = "A", OutputCurrent = 5, HasOnePhaseAc = true };
            var large = new PowerSupplyData { Mlfb = "B", OutputCurrent = 20, HasThreePhaseAc = true };
            var all = new List<PowerSupplyData> { small, large };

            // At 4 A both supplies suffice and come back in input order; at 50 A none does, so
            // only the largest (20 A) is offered.
            Assert.Equal(new[] { small, large }, Dc24VoltUpdatePsPropertiesHelper.GetSufficientPowerSupplies(all, 4));
            Assert.Equal(new[] { large }, Dc24VoltUpdatePsPropertiesHelper.GetSufficientPowerSupplies(all, 50));
            // The only one-phase supply is 5 A, yet the result is empty, so the largest-supply
            // fallback does not apply once the input voltage filter is used.
            Assert.Empty(Dc24VoltUpdatePsPropertiesHelper.GetSufficientPowerSuppliesWithInputVoltageType(all, 50, Dc24VoltUpdatePsPropertiesHelper.OnePhaseAc));
            Assert.Equal(new[] { small }, Dc24VoltUpdatePsPropertiesHelper.GetPowerSuppliesForInputVoltageType(all, Dc24VoltUpdatePsPropertiesHelper.OnePhaseAc));
            // A null supply is never sufficient, even for 0 A.
            Assert.False(Dc24VoltUpdatePsPropertiesHelper.IsPowerSupplySufficient(null, 0));
        }

        [Fact]
        public void Dc24VoltSettingsConvertBothWaysAndRejectOthers()
        {
            var factors = Dc24VoltUpdatePsPropertiesHelper.GetAllConcurrencyFactors(true);
            // Every listed factor must survive a string-to-int-to-string round trip unchanged.
            Assert.Equal(factors, factors.Select(Dc24VoltUpdatePsPropertiesHelper.ConcurrencyStringToInt).Select(Dc24VoltUpdatePsPropertiesHelper.ConcurrencyIntToString));
            Assert.Equal("ConcurrencyFactor.10", Dc24VoltUpdatePsPropertiesHelper.GetAllConcurrencyFactors(false).First());
            // 15 is not one of the listed factors, so converting it must throw.
            Assert.Throws<ArgumentException>(() => Dc24VoltUpdatePsPropertiesHelper.ConcurrencyIntToString(15));
            Assert.Equal("SitopPsu8600", Dc24VoltUpdatePsPropertiesHelper.ConvertFromTextIdToDeviceType(Dc24VoltUpdatePsPropertiesHelper.ConvertFromDeviceTypeToTextId("SitopPsu8600")));

            var powerSupply = SolutionFactory.CreateDevice("PS", "SitopModular");
            // Persisted settings are stored as strings in the device's property bag and parsed on
            // read.
            powerSupply.Properties.Add("Dc24VoltConcurrencyFactor", "80");
            Assert.Equal(80, Dc24VoltUpdatePsPropertiesHelper.GetPersistentConcurrencyFactor(powerSupply));
            // A missing reserve property throws; any exception type is accepted.
            Assert.ThrowsAny<Exception>(() => Dc24VoltUpdatePsPropertiesHelper.GetPersistentLoadCurrentReserve(powerSupply));
            powerSupply.Properties.Add("LoadCurrentReserve", "20.5");
            Assert.Equal(20.5, Dc24VoltUpdatePsPropertiesHelper.GetPersistentLoadCurrentReserve(powerSupply));
        }

        [Fact]
        public void PowerSupplyCapacitiesFollowDistributionsAndTemperature()
        {
            // Expected counts: 9 gives 3 modules, 8 gives 2, and the parameterless overload gives
            // 25.
            Assert.Equal(new[] { 3, 2, 25 }, new[] { PowerSupplyHelper.CalculateRequiredSelectivityModuleCount(9), PowerSupplyHelper.CalculateRequiredSelectivityModuleCount(8), PowerSupplyHelper.CalculateRequiredSelectivityModuleCount() });

            var hcs = SolutionFactory.CreateDevice("HCS", "Hcs4300");
            // With no properties set the HCS midrange capacity is 27.7; adding 50 °C maximum
            // temperature and Ac230 supply voltage lowers it to 18.5.
            Assert.Equal(27.7, Hcs.GetMaxPowerCapacityMidrange(hcs), 6);
            hcs.Properties.Add("TemperatureMax", 50);
            hcs.Properties.Add("SupplyVoltage230V277Vac", "Ac230");
            Assert.Equal(18.5, Hcs.GetMaxPowerCapacityMidrange(hcs), 6);
            Assert.Equal(7, Hcs.CalculateFanPowerCapacity(40, true), 6);
        }

        [Fact]
        public void SimocodeDeratingReadsOneConfigurationPerNotSupportedEntry()
        {
            // The CSV fixtures are written into the data folder under the base directory, where
            // the helper looks for them.
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory + ConfigurationHelper.DataFolderPath, "IndustrialControls");
            Directory.CreateDirectory(folder);
            // Row two has an empty NotSup cell and yields nothing, "OP OPD" splits into two
            // entries sharing Im "x", and the second file has no NotSup column.
            File.WriteAllText(Path.Combine(folder, "3UF70001AB.csv"), "IM;DM;NotSup\r\nx;-;OP OPD\r\n-;x;\r\nx(1);x;EM\r\n");
            File.WriteAllText(Path.Combine(folder, "3UF70002AB.csv"), "IM;XX\r\nx;-\r\n");

            // The module name "3UF7 000-1AB" is matched to the file 3UF70001AB.csv, with spaces
            // and hyphen dropped.
            var configurations = SimocodeDeratingHelper.GetNotSupportedDeratingConfigurations(SolutionFactory.CreateModule("3UF7 000-1AB")).ToList();

            Assert.Equal(new[] { "OP", "OPD", "EM" }, configurations.Select(c => c.NotSupported));
            Assert.Equal(new[] { "x", "x", "x(1)" }, configurations.Select(c => c.Im));
            // No file exists for this module, so the result is empty.
            Assert.Empty(SimocodeDeratingHelper.GetNotSupportedDeratingConfigurations(SolutionFactory.CreateModule("3UF7 000-9ZZ")));
            // This module maps to the file without a NotSup column, which is expected to throw
            // NotImplementedException.
            Assert.Throws<NotImplementedException>(() => SimocodeDeratingHelper.GetNotSupportedDeratingConfigurations(SolutionFactory.CreateModule("3UF7000-2AB")));
        }

        [Fact]
        public void WlanConnectionPointsPairMaleWithFemale()
        {
            // The counterpart keeps the connector family and swaps Male and Female in both
            // directions.
            Assert.Equal("N-Connect Female", WlanDistanceCalculatorHelper.GetConnectionCounterPart(ValueWithUnit.Create("N-Connect Male", Unit.String)));
            Assert.Equal("R-SMA Male", WlanDistanceCalculatorHelper.GetConnectionCounterPart(ValueWithUnit.Create("R-SMA Female", Unit.String)));
        }
    }
}
