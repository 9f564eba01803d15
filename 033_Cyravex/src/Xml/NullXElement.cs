/*
 * An XElement named NullXElement whose hidden members return no children, an empty Value and
 * another NullXElement for any Element lookup. Because these members are hidden with new, they
 * apply only through a reference typed as NullXElement.
 */
namespace Cyravex.Xml
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    public class NullXElement : XElement
    {
        public NullXElement()
            : base(typeof(NullXElement).Name)
        {
        }

        public new IEnumerable<XElement> Elements
        {
            get { return Enumerable.Empty<XElement>(); }
        }

        public new XElement Element(XName name)
        {
            return new NullXElement();
        }

        public new string Value
        {
            get { return string.Empty; }
        }
    }
}
