/*
 * Pairs a unit with a minimum and a maximum ValueWithUnit in that unit; the constructor is
 * private, so instances come only from the four factories.
 */
namespace Cyravex.Units
{
    using System;

    internal class NiceUnitData
    {
        private NiceUnitData(Unit unit, ValueWithUnit min, ValueWithUnit max)
        {
            Unit = unit;
            Min = min;
            Max = max;
        }

        public ValueWithUnit Max { get; }

        public ValueWithUnit Min { get; }

        public Unit Unit { get; }

        public static NiceUnitData CreateBottomEnd(Unit unit)
        {
            // The factories give these ranges in the given unit: bottom end 0 to 500, full scale 0
            // to positive infinity, middle segment 0.5 to 500, and top end 0.5 to positive
            // infinity.
            return new NiceUnitData(unit, ValueWithUnit.Create(0, unit), ValueWithUnit.Create(500, unit));
        }

        public static NiceUnitData CreateFullScale(Unit unit)
        {
            return new NiceUnitData(unit, ValueWithUnit.Create(0, unit), ValueWithUnit.Create(Double.PositiveInfinity, unit));
        }

        public static NiceUnitData CreateMiddleSegment(Unit unit)
        {
            return new NiceUnitData(unit, ValueWithUnit.Create(0.5, unit), ValueWithUnit.Create(500, unit));
        }

        public static NiceUnitData CreateTopEnd(Unit unit)
        {
            return new NiceUnitData(unit, ValueWithUnit.Create(0.5, unit), ValueWithUnit.Create(Double.PositiveInfinity, unit));
        }
    }
}
