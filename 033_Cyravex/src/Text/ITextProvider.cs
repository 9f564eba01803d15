using System;
using System.Globalization;

namespace Cyravex.Text
{
	/// <summary>
	/// Contravariant in T, so a provider for object ids also serves any more specific id type.
	/// </summary>
	public interface ITextProvider<in T> : IDisposable
	{
		#region Fields.Properties

		/// <summary>
		/// Gets the current culture.
		/// </summary>
		CultureInfo CurrentCulture { get; }

		#endregion

		#region Events

		/// <summary>
		/// Occurs if text or culture has been changed.
		/// </summary>
		event Action<CultureInfo> TextChanged;

		#endregion

		#region Methods

		string GetText(T id);

		string GetTextPreview(T id);

		#endregion
	}
}
