using System.Collections.Generic;
using Cyravex.Collections.Generic;

namespace Cyravex.Text
{
    public interface IWord
    {
        #region Fields.Properties

        /// <summary>
        /// Each letter is held as a counter over char.
        /// </summary>
        IList<ICounter<char>> Letters { get; }

        IEnumerable<char> Sequence { get; }

        #endregion

        #region Methods

        void Inc();

        #endregion
    }
}
