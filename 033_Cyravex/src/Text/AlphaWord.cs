/*
 * Builds a word of numberOfChars counters that each cycle from 'A' to 'Z'. Each counter's OverFlow
 * event is wired to the next counter's Inc, so when that event is raised the increment carries
 * from the first letter to the second, and so on. A count of zero gives an empty word.
 */
using Cyravex.Collections.Generic;

namespace Cyravex.Text
{
    /// <summary>
    /// A simple word representation.
    /// Supports a fixed number of alpha-chars.
    /// </summary>
    public class AlphaWord : Word
    {
        public AlphaWord(int numberOfChars) : base()
        {
            CharCounter previous = null;
            for (var i = 0; i < numberOfChars; i++)
            {
                var charCounter = new CharCounter('A', 'Z', Counter.Modes.Cycle);
                Letters.Add(charCounter);
                if (null != previous)
                {
                    // Links only neighbouring letters, and the last counter has nothing to carry
                    // into.
                    previous.OverFlow += charCounter.Inc;
                }
                previous = charCounter;
            }

        }
    }
}
