/*
 * Pairs an object string with an optional hidden flag and compares instances by value, so equal
 * pairs collapse in hashed collections.
 */
namespace Cyravex.Business.SelectionTool.Services.Editions
{
	public class HideableBusinessObject
	{
		public readonly bool? IsHidden;
		public readonly string Object;

		public HideableBusinessObject(string obj, bool? isHidden)
		{
			Object = obj;
			IsHidden = isHidden;
		}

		protected bool Equals(HideableBusinessObject other)
		{
			// Nullable equality makes null match only null, so (x, null) differs from (x, false).
			return IsHidden.Equals(other.IsHidden) && string.Equals(Object, other.Object);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((HideableBusinessObject)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return (IsHidden.GetHashCode() * 397) ^ (Object != null ? Object.GetHashCode() : 0);
			}
		}
	}
}
