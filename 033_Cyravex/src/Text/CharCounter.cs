using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Cyravex.Collections.Generic;

namespace Cyravex.Text
{
    /// <summary>
    /// Counts characters from <see cref="From"/> to <see cref="To"/>, e.g. the letters 'A' to 'Z'.
    /// </summary>
    [DebuggerDisplay("Current={Current}, From={From}, To={To}")]
    public class CharCounter : ICounter<char>
    {
        public CharCounter(char from, char to, Counter.Modes mode) : this(from, to, from, mode)
        {
        }

        public CharCounter(char from, char to, char current, Counter.Modes mode)
        {
            if (from > to)
            {
                throw new ArgumentException(string.Format("from '{0}' is greater than to '{1}'", from, to));
            }
            From = from;
            To = to;
            Current = current;
            Mode = mode;
        }

        public event Action OverFlow;

        public char Current { get; private set; }

        public char From { get; private set; }

        public char To { get; private set; }

        public Counter.Modes Mode { get; set; }

        /// <summary>
        /// All characters the counter runs through, From and To included.
        /// </summary>
        public IEnumerable<char> Sequence
        {
            get { return Enumerable.Range(From, To - From + 1).Select(i => (char)i); }
        }

        /// <summary>
        /// Moves to the next character. Past To the counter starts again at From and raises
        /// OverFlow afterwards, so a handler sees the reset value.
        /// </summary>
        public void Inc()
        {
            if (Current < To)
            {
                Current++;
                return;
            }
            Current = From;
            OverFlow?.Invoke();
        }

        public void Reset()
        {
            Current = From;
        }
    }
}
