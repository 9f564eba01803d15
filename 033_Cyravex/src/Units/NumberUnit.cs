/*
 * Describes a unit by its symbol, the default unit of its kind, and the Factor and Offset that
 * NumberValueWithUnit uses to convert to and from that default.
 */
namespace Cyravex.Units
{
    internal class NumberUnit : Unit
    {
        /// <summary>
        /// A base unit is its own default, with Factor 1 and Offset 0.
        /// </summary>
        internal NumberUnit(string symbol)
            : base(symbol)
        {
            DefaultUnit = this;
            Factor = 1;
            Offset = 0;
        }

        internal NumberUnit(string symbol, NumberUnit defaultUnit, double factor)
            : this(symbol, defaultUnit, factor, 0)
        {
        }

        internal NumberUnit(string symbol, NumberUnit defaultUnit, double factor, double offset)
            : base(symbol)
        {
            DefaultUnit = defaultUnit;
            Factor = factor;
            Offset = offset;
        }

        public NumberUnit DefaultUnit { get; }
        public double Factor { get; }
        public double Offset { get; }
    }
}
