/*
 * Holds an ordered list of words and renders them as one space-separated line. Subclasses use
 * Increment to move a word forward a given number of steps before adding it to Words.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Cyravex.Text
{
    [DebuggerDisplay("{ToString()]")]
    public class Line
    {
        private IList<IWord> _words;

        /// <summary>
        /// Calls word.Inc once per step, so an increment of 3 advances the word three times. Zero
        /// or a negative count leaves the word as it is.
        /// </summary>
        protected void Increment(Word word, int increment)
        {
            for (var i = 0; i < increment; i++)
            {
                word.Inc();
            }
        }

        /// <summary>
        /// Gets the list of concrete words
        /// </summary>
        public IList<IWord> Words => _words ?? (_words = new List<IWord>());

        /// <summary>
        /// Creates a string representation of this line
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var word in Words)
            {
                // Checks the text built so far rather than the word index, so an empty first word
                // adds no leading space.
                if (0 < sb.Length)
                {
                    sb.Append(" ");
                }
                sb.Append(word.ToString());
            }
            // Each line ends with a newline, so appending several lines, as TextGenerator does,
            // gives one word row per text line.
            sb.AppendLine();

            return sb.ToString();

        }
    }
}
