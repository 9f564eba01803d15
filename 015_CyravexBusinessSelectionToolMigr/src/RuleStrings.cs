namespace Cyravex.Business.SelectionTool.Migration
{
    /// <summary>
    /// Keys of the article properties that hold the signal counts of a module.
    /// </summary>
    public static class RuleStrings
    {
        public const string AnalogInputCount = "AnalogInputCount";
        public const string AnalogOutputCount = "AnalogOutputCount";
        public const string DigitalInputCount = "DigitalInputCount";
        public const string DigitalOutputCount = "DigitalOutputCount";
    }
}
