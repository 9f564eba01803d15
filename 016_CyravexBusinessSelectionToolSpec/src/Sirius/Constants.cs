/*
 * Holds the PMD keys for contactor closers and openers, and the pole limit for contactor
 * accessories.
 */
namespace Cyravex.Business.SelectionTool.Specific.Sirius
{
    public struct Constants
    {
        public const string ContactorClosersPmdKey = "PMD_ABP095_001_000";
        public const string ContactorOpenersPmdKey = "PMD_ABP094_001_000";
        public const int ContactorMaxAccessoryPoles = 4;
    }
}
