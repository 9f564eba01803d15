/*
 * Identifies one localized text by text id, language and text type, with value equality so it can
 * key dictionaries and sets.
 */
using System.Diagnostics;

namespace Cyravex.Base.Text
{
    [DebuggerDisplay("Language={Language}, TextId={TextId}, TextType={TextType}")]
    public class TextKey
    {
        public TextKey(string textId, string language, string textType)
        {
            TextId = textId;
            Language = language;
            TextType = textType;
        }

        public string Language { get; private set; }
        public string TextId { get; private set; }
        public string TextType { get; private set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            // Null and objects of other types return false before the typed comparison runs.
            return obj is TextKey && Equals((TextKey)obj);
        }

        public bool Equals(TextKey other)
        {
            // All three parts compare ordinally and case-sensitively, and two null parts count as
            // equal.
            return string.Equals(TextId, other.TextId) && string.Equals(Language, other.Language) &&
                   TextType == other.TextType;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Null parts hash as 0. Multiplying by the prime 397 inside unchecked lets
                // overflow wrap, and equal keys always produce equal hashes.
                var hashCode = TextId != null ? TextId.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (Language != null ? Language.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (TextType != null ? TextType.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
