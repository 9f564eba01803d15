/*
 * Tests the text helpers: generated word text, letter counters, multi-value strings, natural
 * sorting, copy naming, substring counting, and the XML writer for expression trees. Each check is
 * a direct call on fresh values; only the last one goes through a stream.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.Xml.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Linq;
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
            // Two lines of two words, each two letters long. Words count up as AA, BA, CA, and
            // each line starts with the last word of the line before.
            Assert.Equal("AA BA" + nl + "BA CA" + nl, TextGenerator.CreateText(2, 2, 2));
        }

        [Fact]
        public void AlphaWord_CarriesIntoTheNextLetterAfterZ()
        {
            // The first letter changes fastest. From AA, 25 increments reach ZA, and the 26th
            // wraps it to A and carries one into the second letter, giving AB.
            var word = new AlphaWord(2);
            for (var i = 0; i < 26; i++)
            {
                word.Inc();
            }
            Assert.Equal("AB", word.ToString());

            // In Cycle mode the sequence lists x through z once; a start above the end is
            // rejected.
            var counter = new CharCounter('x', 'z', Counter.Modes.Cycle);
            Assert.Equal("xyz", string.Concat(counter.Sequence));
            Assert.Throws<ArgumentException>(() => new CharCounter('z', 'a', Counter.Modes.Cycle));
        }

        [Fact]
        public void MultiValueStrings_MergeAndSplitOnTheSeparator()
        {
            var merged = MultiValueStringHelper.Merge(new[] { "a", "b" });
            Assert.Equal(new[] { "a", "b" }, merged.MultiValueStringToList());
            Assert.Equal(new[] { "a", "b" }, merged.SplitOnSeperator());
            // A string without the separator can't be split, and the call throws.
            Assert.Throws<ArgumentException>(() => "ab".SplitOnSeperator());
            // Digit runs are compared as numbers, so a2 sorts before a10.
            Assert.True(new NaturalStringComparer().Compare("a2", "a10") < 0);
        }

        [Fact]
        public void CreateName_CountsOnlyCopiesOfTheSameName()
        {
            // For "A" only "A - Copy" counts. "B A - Copy (2)" belongs to another name, so the
            // next copy of A is numbered (2).
            var existing = new[] { "A", "A - Copy", "B A - Copy (2)" };

            Assert.Equal("A - Copy (2)", NameHelper.CreateName("A", "Copy", existing));
        }

        [Fact]
        public void Count_OfAnEmptyPattern_IsZero()
        {
            Assert.Equal(0, "abc".Count(string.Empty));
            // Matches don't overlap: "aa" fits into "aaaa" twice, not three times. An empty
            // pattern counts zero.
            Assert.Equal(2, "aaaa".Count("aa"));
        }

        [Fact]
        public void ExpressionXmlSerializer_WritesTheVisitedExpression()
        {
            var serializer = new ExpressionXmlSerializer();
            // Visit records the tree first, and Serialize writes what was recorded. The root
            // carries NodeType, and the right operand appears under BinaryExpression/Right.
            serializer.Visit(Expression.Add(Expression.Constant(1), Expression.Constant(2)));
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream);
                stream.Position = 0;
                var root = XDocument.Load(stream).Root;
                Assert.Equal("Add", root.Element("NodeType").Value);
                Assert.Equal("2", root.Element("BinaryExpression").Element("Right").Value);
            }
        }
    }
}
