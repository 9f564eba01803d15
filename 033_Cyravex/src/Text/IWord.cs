/*
 * Contract for a word built from char counters: Letters holds them, Sequence reads their current
 * chars and Inc advances the word.
 */
using Cyravex.Collections.Generic;
using System.Collections.Generic;

namespace Cyravex.Text
{
    public interface IWord
    {
        #region Fields.Properties

        IList<ICounter<char>> Letters { get; }

        IEnumerable<char> Sequence { get; }

        #endregion

        #region Methods

        void Inc();

        #endregion
    }
}
