/*
 * Carries the settings of a close request: whether to start anew and which extra start arguments
 * to use. The termination service stores this before it raises CloseRequested.
 */
using System.Collections.Generic;

namespace Cyravex.Windows.ApplicationTermination
{
    public class CloseParameters
    {

        public CloseParameters(bool newStart, IEnumerable<string> additionalStartParameters)
        {
            NewStart = newStart;
            AdditionalStartParameters = additionalStartParameters;
        }

        public IEnumerable<string> AdditionalStartParameters { get; private set; }

        public bool NewStart { get; set; }
    }
}
