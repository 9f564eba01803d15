/*
 * A word built from an ordered list of char counters. Its text is the current char of each
 * counter. Inc advances only the first counter, so any carry into later letters depends on how
 * those counters were wired together. Random replaces the whole list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Cyravex.Collections.Generic;

namespace Cyravex.Text
{
    [DebuggerDisplay("{ToString()]")]
    public class Word : IWord
    {
        private IList<ICounter<char>> _letters;

        public IList<ICounter<char>> Letters
        {
            // Creates the list on first read, so a new Word has an empty list instead of null.
            get { return _letters ?? (_letters = new List<ICounter<char>>()); }
            protected set { _letters = value; }
        }

        public void Inc()
        {
            // A word with no letters ignores Inc.
            var letter = Letters.FirstOrDefault();
            if (letter == null) return;
            letter.Inc();
        }

        /// <summary>
        /// Fills the word with random characters
        /// </summary>
        public void Random()
        {
            // Each new letter starts at a random char within the From and To bounds of the letter
            // it replaces, and cycles within the same bounds. The rebuilt list goes into Letters
            // through the protected setter.
            var rnd = new Random();
            var myList = new List<ICounter<char>>();
            foreach (var c in Letters)
            {
                var nextChar = rnd.Next(c.From, c.To);
                var charCounter = new CharCounter(c.From, c.To, (char)nextChar, Counter.Modes.Cycle);
                myList.Add(charCounter);
            }

            Letters = myList;
        }

        /// <summary>
        /// Evaluated lazily on each enumeration, so it always reflects the counters' current
        /// values.
        /// </summary>
        public IEnumerable<char> Sequence => Letters.Select((c) => c.Current);

        public override string ToString()
        {
            var sb = new StringBuilder();

            foreach (var ch in Sequence)
            {
                sb.Append(ch);
            }

            return sb.ToString();


        }
    }
}
