/*
 * Converts an object to an XElement, optionally including a namespace attribute, off by default.
 */
using System.Xml.Linq;

namespace Cyravex.Xml
{
	public interface IConvertibleToXElement
	{
		XElement ToXElement(bool includeNamespaceAttribute = false);
	}
}
