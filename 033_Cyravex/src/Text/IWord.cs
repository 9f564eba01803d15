using Cyravex.Collections.Generic;
using System.Collections.Generic;

namespace Cyravex.Text
{
    /// <summary>
    /// A word as a list of character counters. Sequence yields the current character of each.
    /// </summary>
    public interface IWord
    {
        IList<ICounter<char>> Letters { get; }

        void Inc();

        IEnumerable<char> Sequence { get; }

    }
}
