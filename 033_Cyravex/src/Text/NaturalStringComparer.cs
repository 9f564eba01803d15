/*
 * Sorts strings the way people read them. Compare splits both strings into number and text tokens
 * and walks the two sequences in step. Two number tokens are compared by decimal value. Any other
 * pair is compared as text, ignoring case and using the invariant culture. The first pair that
 * differs decides the order. Token parses number text once, when it is built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Cyravex.Text
{
    /// <summary>
    /// A IComparer for sorting strings with numbers in a human friendly way (intuitive) e.g. IEnumerable&lt;string&gt; .OrderBy(s => s, new NaturalStringComparer())
    /// </summary>
    public class NaturalStringComparer : IComparer<string>
    {
        /// <summary>
        /// Compares the two strings in a human friendly way where numbers are compared appropriately (intuitive)
        /// </summary>
        /// <param name="lhs">The left argument</param>
        /// <param name="rhs">The right argument</param>
        /// <returns>1 : If left is greater than right; 0 : If left equals right; -1 : If left is smaller than right</returns>
        public int Compare(string lhs, string rhs)
        {
            // Tokenize is a lazy iterator, so a null argument throws only when the first MoveNext
            // below runs.
            var lhsEnumerator = Tokenize(lhs).GetEnumerator();
            var rhsEnumerator = Tokenize(rhs).GetEnumerator();

            while (true)
            {
                bool lhsEmpty = !lhsEnumerator.MoveNext();
                bool rhsEmpty = !rhsEnumerator.MoveNext();

                // When one sequence runs out first, the shorter one sorts first, so "file" comes
                // before "file2". Two sequences that run out together are equal.
                if (lhsEmpty)
                    return rhsEmpty ? 0 : -1;
                if (rhsEmpty)
                    return 1;

                var lhsToken = lhsEnumerator.Current;
                var rhsToken = rhsEnumerator.Current;

                if (lhsToken.TokenType == TokenTypes.Number && rhsToken.TokenType == TokenTypes.Number)
                {
                    // Compares by value, so for "file9" and "file10" the tokens are 9 and 10 and
                    // the result is -1.
                    var result = decimal.Compare(lhsToken.Number, rhsToken.Number);

                    if (result != 0) return result;

                    // When the values are equal, the longer text sorts first, so "007" comes
                    // before "7". Equal lengths fall through to the next pair of tokens.
                    if (lhsToken.Text.Length > rhsToken.Text.Length)
                        return -1;
                    if (rhsToken.Text.Length > lhsToken.Text.Length)
                        return 1;

                    continue;
                }

                // This also handles a number paired with text. The result is whatever
                // string.Compare returns, not only -1, 0 or 1.
                var res = string.Compare(lhsToken.Text, rhsToken.Text, StringComparison.InvariantCultureIgnoreCase);

                if (res != 0) return res;
            }
        }

        private static IEnumerable<Token> Tokenize(string value)
        {
            var buffer = new StringBuilder();
            // A null value means no token is open, either at the start or right after whitespace.
            // Whitespace only ends the open token and never becomes part of a token.
            TokenTypes? tokenType = null;

            for (var i = 0; i < value.Length; ++i)
            {
                var c = value[i];

                if (char.IsWhiteSpace(c))
                {
                    // chars werden ignoriert

                    if (buffer.Length > 0 && tokenType != null)
                    {
                        yield return new Token(tokenType.Value, buffer.ToString());
                        buffer.Clear();
                        tokenType = null;
                    }

                    continue;
                }
                // zahlen erkennen, bspw. 200, 3,14, 1.000,0
                if (char.IsDigit(c))
                {
                    // The check also holds while tokenType is null. A pending text run is emitted
                    // before a number starts, so "file10" yields "file" and then "10".
                    if (tokenType != TokenTypes.Number)
                    {
                        if (buffer.Length > 0 && tokenType != null)
                        {
                            yield return new Token(tokenType.Value, buffer.ToString());
                            buffer.Clear();
                        }

                        tokenType = TokenTypes.Number;
                    }

                    buffer.Append(c);

                    continue;
                }

                if ((c == '.' || c == ',') && tokenType == TokenTypes.Number)
                {
                    // A separator stays in the number only when a digit follows it. In "10.txt"
                    // the dot starts the text token ".txt", and "3,14" stays one number token.
                    if ((value.Length > (i + 1)) && char.IsDigit(value[i + 1])) //nachfolgendes Zeichen muss eine nummer sein
                    {
                        buffer.Append(c);

                        continue;
                    }
                }

                if (tokenType != TokenTypes.String)
                {
                    if (buffer.Length > 0 && tokenType != null)
                    {
                        yield return new Token(tokenType.Value, buffer.ToString());
                        buffer.Clear();
                    }

                    tokenType = TokenTypes.String;
                }

                buffer.Append(c);
            }

            // Emits the last open token, because the loop emits a token only when a different kind
            // of character follows it.
            if (buffer.Length > 0 && tokenType != null)
                yield return new Token(tokenType.Value, buffer.ToString());
        }
    }

    internal class Token
    {
        private readonly decimal _number;

        public Token(TokenTypes tokenType, string value)
        {
            TokenType = tokenType;
            if (tokenType == TokenTypes.Number)
            {
                try
                {
                    // Commas become dots before parsing, so "3,14" is read as 3.14. If parsing
                    // throws, Number stays 0 and Text keeps the raw digits.
                    _number = Convert.ToDecimal(value.Replace(',', '.'), CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    _number = default(decimal);
                }
            }

            Text = value;
        }

        public decimal Number => _number;
        public string Text { get; }
        public TokenTypes TokenType { get; }
    }
}
