/*
 * A localized text entry with a text id, a language and its value. Equality and hashing use all
 * three properties, so two entries differing only in value are distinct.
 */
namespace Cyravex.Business.SelectionTool.Services.Editions
{
	public class Translation
	{
		public Translation(string textId, string language, string textValue)
		{
			TextId = textId;
			Language = language;
			TextValue = textValue;
		}

		public string Language { get; set; }

		public string TextId { get; set; }

		public string TextValue { get; set; }

		protected bool Equals(Translation other)
		{
			return string.Equals(TextId, other.TextId) && string.Equals(Language, other.Language) && string.Equals(TextValue, other.TextValue);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((Translation)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Each step multiplies the running hash by 397 and XORs in the next field, null
				// counting as 0. For example, all three null gives 0, and unchecked lets overflow
				// wrap.
				var hashCode = (TextId != null ? TextId.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (Language != null ? Language.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (TextValue != null ? TextValue.GetHashCode() : 0);
				return hashCode;
			}
		}
	}
}
