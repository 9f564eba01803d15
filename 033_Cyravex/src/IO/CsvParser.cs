/*
 * Splits delimited text into rows of string fields using a small state machine that understands
 * double-quoted fields. Parse reads the input line by line and hands each character to the current
 * ParserState as a separator, a quote or another character, then signals the end of the line. Each
 * handler returns the next state. All states share one ParserContext, which buffers the current
 * field and row and collects finished rows. Quoted fields may span lines, and a doubled quote
 * inside quotes yields one literal quote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Cyravex.IO
{
    public class CsvParser
    {
        /// <summary>
        /// The default separator.
        /// </summary>
        public const char TabCharacter = '\t';
        /// <summary>
        /// The separator may never equal this character; the constructor at the check below
        /// enforces that.
        /// </summary>
        private const char QuoteCharacter = '\"';

        private readonly char _separator;

        public CsvParser()
        {
            _separator = TabCharacter;
        }

        public CsvParser(char separator)
        {
            // Parse tests for the separator before the quote, so with a quote separator no quoted
            // field could ever start.
            if (separator == QuoteCharacter)
            {
                throw new ArgumentException("The separator must not be the quote character.");
            }
            _separator = separator;
        }

        public string[][] Parse(TextReader reader)
        {
            // A fresh context on each call lets one parser instance parse several inputs in turn.
            var context = new ParserContext();
            ParserState state = new LineStartState(_separator);

            string line;
            // ReadLine strips line terminators, so the end of each line is signalled separately.
            // The input's own line-break style is lost.
            while ((line = reader.ReadLine()) != null)
            {
                foreach (char ch in line)
                {
                    if (ch == _separator)
                    {
                        state = state.Separator(context);
                    }
                    else if (ch == QuoteCharacter)
                    {
                        state = state.Quote(context);
                    }
                    else
                    {
                        state = state.AnyChar(ch, context);
                    }
                }
                // Signalled for every line, even an empty one. Trace for "a<tab>b": 'a' takes
                // LineStart to Value, the tab stores "a" and moves to ValueStart, 'b' moves back
                // to Value, and the end of the line stores "b" and the row ["a","b"].
                state = state.EndOfLine(context);
            }

            // Flushes a field or row left open when the input ends inside a quoted field.
            return context.GetAllLines().ToArray();
        }

        /// <summary>
        /// No characters of the current row are seen yet. ValueStartState reuses this class's
        /// handlers except at the end of a line.
        /// </summary>
        private class LineStartState : ParserState
        {
            public LineStartState(char separatorCharacter)
                : base(separatorCharacter)
            {
            }

            public override ParserState AnyChar(char ch, ParserContext context)
            {
                context.AddChar(ch);
                return new ValueState(SeparatorCharacter);
            }

            /// <summary>
            /// A separator at the very start stores an empty first field, so "&lt;tab&gt;x" gives
            /// ["", "x"].
            /// </summary>
            public override ParserState Separator(ParserContext context)
            {
                context.AddValue();
                return new ValueStartState(SeparatorCharacter);
            }

            /// <summary>
            /// An empty input line becomes a row with zero fields, not one empty field.
            /// </summary>
            public override ParserState EndOfLine(ParserContext context)
            {
                context.AddLine();
                return new LineStartState(SeparatorCharacter);
            }

            /// <summary>
            /// The opening quote itself is not stored in the field.
            /// </summary>
            public override ParserState Quote(ParserContext context)
            {
                return new QuotedValueState(SeparatorCharacter);
            }
        }

        /// <summary>
        /// Holds the mutable buffers that every state writes to. AddValue moves the buffered
        /// characters into the row, and AddLine moves the row into the result.
        /// </summary>
        private class ParserContext
        {
            private readonly List<string> _currentLine = new List<string>();
            private readonly StringBuilder _currentValue = new StringBuilder();
            private readonly List<string[]> _lines = new List<string[]>();

            public void AddChar(char ch)
            {
                _currentValue.Append(ch);
            }

            public void AddLine()
            {
                // The row is copied before Clear, so stored rows are unaffected when the list is
                // reused.
                _lines.Add(_currentLine.ToArray());
                _currentLine.Clear();
            }

            public void AddValue()
            {
                _currentLine.Add(_currentValue.ToString());
                _currentValue.Remove(0, _currentValue.Length);
            }

            /// <summary>
            /// Normally both buffers are already empty here. After input that ends inside quotes,
            /// the buffered text, including the "\r\n" added at each line end, becomes the last
            /// field and row.
            /// </summary>
            public List<string[]> GetAllLines()
            {
                if (_currentValue.Length > 0)
                {
                    AddValue();
                }
                if (_currentLine.Count > 0)
                {
                    AddLine();
                }
                return _lines;
            }
        }

        /// <summary>
        /// States carry only the separator, which QuotedValueState needs to store a separator as
        /// literal text. Each handler changes the context and returns the state for the next
        /// character.
        /// </summary>
        private abstract class ParserState
        {
            private readonly char _separatorCharacter;

            protected ParserState(char separatorCharacter)
            {
                _separatorCharacter = separatorCharacter;
            }

            protected char SeparatorCharacter
            {
                get { return _separatorCharacter; }
            }

            public abstract ParserState AnyChar(char ch, ParserContext context);

            public abstract ParserState Separator(ParserContext context);

            public abstract ParserState EndOfLine(ParserContext context);

            public abstract ParserState Quote(ParserContext context);
        }

        /// <summary>
        /// Entered on a quote inside a quoted field. The next character decides whether that quote
        /// closed the field or was the first of a doubled pair.
        /// </summary>
        private class QuoteState : ParserState
        {
            public QuoteState(char separatorCharacter)
                : base(separatorCharacter)
            {
            }

            /// <summary>
            /// Text after a closing quote reopens quoted mode. In "ab"c&lt;tab&gt;x the 'c', the
            /// tab and the 'x' all land in the same field.
            /// </summary>
            public override ParserState AnyChar(char ch, ParserContext context)
            {
                context.AddChar(ch);
                return new QuotedValueState(SeparatorCharacter);
            }

            public override ParserState Separator(ParserContext context)
            {
                context.AddValue();
                return new ValueStartState(SeparatorCharacter);
            }

            public override ParserState EndOfLine(ParserContext context)
            {
                context.AddValue();
                context.AddLine();
                return new LineStartState(SeparatorCharacter);
            }

            /// <summary>
            /// A doubled quote stores one quote, so "a""b" parses to a"b.
            /// </summary>
            public override ParserState Quote(ParserContext context)
            {
                context.AddChar(QuoteCharacter);
                return new QuotedValueState(SeparatorCharacter);
            }
        }

        /// <summary>
        /// Inside quotes, separators and line ends are field content.
        /// </summary>
        private class QuotedValueState : ParserState
        {
            public QuotedValueState(char separatorCharacter)
                : base(separatorCharacter)
            {
            }

            public override ParserState AnyChar(char ch, ParserContext context)
            {
                context.AddChar(ch);
                return new QuotedValueState(SeparatorCharacter);
            }

            public override ParserState Separator(ParserContext context)
            {
                context.AddChar(SeparatorCharacter);
                return new QuotedValueState(SeparatorCharacter);
            }

            /// <summary>
            /// Line breaks inside quotes are always stored as "\r\n", whatever the input used.
            /// </summary>
            public override ParserState EndOfLine(ParserContext context)
            {
                context.AddChar('\r');
                context.AddChar('\n');
                return new QuotedValueState(SeparatorCharacter);
            }

            public override ParserState Quote(ParserContext context)
            {
                return new QuoteState(SeparatorCharacter);
            }
        }

        /// <summary>
        /// Reached right after a separator.
        /// </summary>
        private class ValueStartState : LineStartState
        {
            public ValueStartState(char separatorCharacter)
                : base(separatorCharacter)
            {
            }

            /// <summary>
            /// Unlike at line start, a line that ends here stores an empty trailing field, so
            /// "a&lt;tab&gt;" gives ["a", ""].
            /// </summary>
            public override ParserState EndOfLine(ParserContext context)
            {
                context.AddValue();
                context.AddLine();
                return new LineStartState(SeparatorCharacter);
            }
        }

        /// <summary>
        /// An unquoted field in progress.
        /// </summary>
        private class ValueState : ParserState
        {
            public ValueState(char separatorCharacter)
                : base(separatorCharacter)
            {
            }

            public override ParserState AnyChar(char ch, ParserContext context)
            {
                context.AddChar(ch);
                return new ValueState(SeparatorCharacter);
            }

            public override ParserState Separator(ParserContext context)
            {
                context.AddValue();
                return new ValueStartState(SeparatorCharacter);
            }

            public override ParserState EndOfLine(ParserContext context)
            {
                context.AddValue();
                context.AddLine();
                return new LineStartState(SeparatorCharacter);
            }

            /// <summary>
            /// A quote in the middle of an unquoted field is kept as a literal character, so a"b
            /// stays a"b.
            /// </summary>
            public override ParserState Quote(ParserContext context)
            {
                context.AddChar(QuoteCharacter);
                return new ValueState(SeparatorCharacter);
            }
        }
    }
}
