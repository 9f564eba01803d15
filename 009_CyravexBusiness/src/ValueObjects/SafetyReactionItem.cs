using System.Diagnostics;
using Cyravex.Units;

namespace Cyravex.Business.ValueObjects
{
    /// <summary>
    /// Represents an item in a safety reaction with specific reaction times or runtimes as inputs and outputs.
    /// </summary>
    ///<remarks> Empty values are represented as * symbol in the CSV, these values get converted to <see cref="ValueWithUnit.CreateNull(Unit)"/></remarks>
    [DebuggerDisplay("Mlfb={" + nameof(Mlfb) + "}, IsCentral={" + nameof(IsCentral) + "}")]
    public class SafetyReactionItem
    {
        /// <summary>
        /// A module that is part of the safety reaction.
        /// </summary>
        public SafetyReactionItem(string mlfb, ValueWithUnit reactionTimeInput, ValueWithUnit reactionTimeOutput, ValueWithUnit runtimeInput, ValueWithUnit runtimeOutput)
        {
            // The constructor does not set IsCentral, so a new item counts as non-central and its
            // actual times include BusTime until the flag is set.
            Mlfb = mlfb;
            ReactionTimeInput = reactionTimeInput;
            ReactionTimeOutput = reactionTimeOutput;
            RuntimeInput = runtimeInput;
            RuntimeOutput = runtimeOutput;
        }
        /// <summary>
        /// The mlfb of the safety module on the added device
        /// </summary>
        public string Mlfb { get; set; }
        /// <summary>
        /// The time it takes to read the input signal from the I/O module 
        /// or the input of a safety signal. 
        /// Can be overwritten within arrangement.
        /// </summary>
        public ValueWithUnit ReactionTimeInput { get; set; }
        /// <summary>
        /// The time it takes to set the output signal or safety signal.
        /// Can be overwritten within arrangement or hardware configuration.
        /// </summary>
        public ValueWithUnit ReactionTimeOutput { get; set; }
        /// <summary>
        /// The time the module runs.
        /// </summary>
        public ValueWithUnit RuntimeInput { get; set; }
        /// <summary>
        /// The time the module runs.
        /// </summary>
        public ValueWithUnit RuntimeOutput { get; set; }
        /// <summary>
        /// Whether the safety module is a central module.
        /// </summary>
        public bool IsCentral { get; set; }
        /// <summary>
        /// Represents the delay by the input readings over the interbus.
        /// This differs from the default setting, therefore it may be manually overwritten.
        /// </summary>
        public ValueWithUnit BusTime { get; set; } = ValueWithUnit.CreateNull(Unit.Second);

        /// <summary>
        /// Computes the actual input reaction time from the overwritten reaction time and the corresponding bus time.
        /// In case the module is a central module, the input reaction time is computed as-is.
        /// </summary>
        ValueWithUnit GetActualInputReactionTime()
        {
            // A central module reports its stored input reaction time without any bus delay.
            if (IsCentral)
                return ReactionTimeInput;
            else
                return BusTime.AsUnit(ReactionTimeInput.Unit) + ReactionTimeInput;
        }

        /// <summary>
        /// Computes the actual output reaction time from the overwritten reaction time and the corresponding bus time.
        /// In case the module is a central module, the output reaction time is computed as-is.
        /// </summary>
        ValueWithUnit GetActualOutputReactionTime()
        {
            // The output side follows the same rule as the input side and uses the same BusTime.
            if (IsCentral)
                return ReactionTimeOutput;
            else
                return BusTime.AsUnit(ReactionTimeOutput.Unit) + ReactionTimeOutput;
        }

        /// <summary>
        /// Actual input reaction time
        /// </summary>
        public ValueWithUnit ActualInputReactionTime => GetActualInputReactionTime();
        /// <summary>
        /// Actual output reaction time
        /// </summary>
        public ValueWithUnit ActualOutputReactionTime => GetActualOutputReactionTime();
    }
}
