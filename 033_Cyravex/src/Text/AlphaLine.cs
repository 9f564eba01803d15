namespace Cyravex.Text
{
    /// <summary>
    /// Simple line representation that is composed of a number of words and a specific 
    /// number of chars per word.
    /// </summary>
    public class AlphaLine : Line
    {
        /// <summary>
        /// Word k of the line is advanced offset + k times, so each line starts one step further
        /// than the previous one.
        /// </summary>
        public AlphaLine(int numberOfWords, int numberOfCharsOfEachWord, int offset = 0)
            : base()
        {
            var offset_inc = offset;
            for (var k = offset; k < (numberOfWords + offset); k++)
            {
                var word = new AlphaWord(numberOfCharsOfEachWord);
                Increment(word, offset_inc);
                Words.Add(word);
                offset_inc++;
            }
        }
    }
}
