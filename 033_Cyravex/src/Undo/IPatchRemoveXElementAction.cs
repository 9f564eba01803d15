using System.Collections.Generic;

namespace Cyravex.Undo
{
	/// <summary>
	/// This interface provides removes an xm element of an xml structure.
	/// </summary>
	/// <typeparam name="TLocation">The type of the location.</typeparam>
	public interface IPatchRemoveXElementAction<in TLocation>
	{
		/// <summary>
		/// Takes string key and value pairs instead of a generic action value.
		/// </summary>
		System.Xml.Linq.XElement Execute(
			AbstractPatch<System.Xml.Linq.XElement> patch,
			TLocation location,
			IEnumerable<KeyValuePair<string, string>> pairs);
	}
}
