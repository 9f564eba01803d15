using System.Text;

namespace Cyravex.Text
{
    /// <summary>
    /// A generator for predictable texts.
    /// The text is composed of a specific quantity of lines.
    /// Each line is composed of a specific quantity of words.
    /// Certain words has a specific number of chars.
    /// </summary>
    public class TextGenerator
    {
        /// <summary>
        /// Creates a text composed of given lines.
        /// </summary>
        /// <param name="numberOfLines">The number of lines.</param>
        /// <param name="numberOfWordsOfEachLine">The number of words of each line.</param>
        /// <param name="numberOfCharOfEachWord">The size of each word.</param>
        /// <returns>The composed text.</returns>
        public static string CreateText(int numberOfLines, int numberOfWordsOfEachLine, int numberOfCharOfEachWord)
        {
            // Capacity counts letters only; spaces and newlines make the builder grow beyond it.
            var size = numberOfLines * numberOfWordsOfEachLine * numberOfCharOfEachWord;
            var text = new StringBuilder(size);
            for (var i = 0; i < numberOfLines; i++)
            {
                // The line index is the offset, so each line differs from the one before.
                var line = new AlphaLine(numberOfWordsOfEachLine, numberOfCharOfEachWord, i);
                text.Append(line.ToString());
            }
            return text.ToString();
        }
    }
}
