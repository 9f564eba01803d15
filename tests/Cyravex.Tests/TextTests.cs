/*
 * Tests for text helpers: generated lines of counted words, letter counters that carry like
 * digits, joining and splitting multi-value strings, natural ordering, numbering of copy names and
 * counting of substrings.
 */
using System;
using Cyravex.Collections.Generic;
using Cyravex.Text;
using Xunit;

namespace Cyravex.Tests
{
    public class TextTests
    {
        [Fact]
        public void TextGenerator_WritesLinesOfCountedWords()
        {
            var nl = Environment.NewLine;
            // The expected text shows the first letter changing fastest, and each line starting
            // with the last word of the line before.
            Assert.Equal("AA BA" + nl + "BA CA" + nl, TextGenerator.CreateText(2, 2, 2));
        }

        [Fact]
        public void AlphaWord_CarriesIntoTheNextLetterAfterZ()
        {
            var word = new AlphaWord(2);
            for (var i = 0; i < 26; i++)
            {
                word.Inc();
            }
            // After 26 increments the first letter has wrapped past Z to A and carried one into
            // the second letter.
            Assert.Equal("AB", word.ToString());

            var counter = new CharCounter('x', 'z', Counter.Modes.Cycle);
            Assert.Equal("xyz", string.Concat(counter.Sequence));
            // A counter whose start comes after its end is rejected.
            Assert.Throws<ArgumentException>(() => new CharCounter('z', 'a', Counter.Modes.Cycle));
        }

        [Fact]
        public void MultiValueStrings_MergeAndSplitOnTheSeparator()
        {
            var merged = MultiValueStringHelper.Merge(new[] { "a", "b" });
            Assert.Equal(new[] { "a", "b" }, merged.MultiValueStringToList());
            Assert.Equal(new[] { "a", "b" }, merged.SplitOnSeperator());
            // A string with no separator in it is rejected rather than split into one item.
            Assert.Throws<ArgumentException>(() => "ab".SplitOnSeperator());
            // Natural ordering compares the digits as numbers, so 2 comes before 10.
            Assert.True(new NaturalStringComparer().Compare("a2", "a10") < 0);
        }

        [Fact]
        public void CreateName_CountsOnlyCopiesOfTheSameName()
        {
            var existing = new[] { "A", "A - Copy", "B A - Copy (2)" };

            // "B A - Copy (2)" is a copy of another name and is not counted, so the next copy of
            // "A" is numbered 2.
            Assert.Equal("A - Copy (2)", NameHelper.CreateName("A", "Copy", existing));
        }

        [Fact]
        public void Count_OfAnEmptyPattern_IsZero()
        {
            Assert.Equal(0, "abc".Count(string.Empty));
            // Matches do not overlap: "aa" is found twice in "aaaa".
            Assert.Equal(2, "aaaa".Count("aa"));
        }
    }
}
