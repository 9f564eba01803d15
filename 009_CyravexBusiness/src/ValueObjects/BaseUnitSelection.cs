namespace Cyravex.Business.ValueObjects
{
    /// <summary>
    /// The numeric values match the conductor counts, so casting to int gives the number of
    /// conductors.
    /// </summary>
    public enum PlugType
    {
        OneConductor = 1,
        TwoConductors = 2,
        ThreeConductors = 3,
        /// <summary>
        /// Pluggable connection (a base unit with AUX terminals); its value is no conductor count.
        /// </summary>
        Plugable = 4,
    }

    /// <summary>
    /// Holds one plug type per signal kind plus load-group and temperature-compensation settings
    /// for a base unit choice.
    /// </summary>
    public class BaseUnitSelection
    {
        public PlugType AiPlugType { get; set; }
        public PlugType AqPlugType { get; set; }
        public PlugType DiPlugType { get; set; }

        public PlugType DqPlugType { get; set; }

        /// <summary>
        /// No range is enforced here, so zero or negative counts are passed through unchanged.
        /// </summary>
        public int LoadGroupsCount { get; set; }
        public bool TemperatureCompensation { get; set; }
    }
}
