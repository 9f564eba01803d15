using System.Xml.Linq;

namespace Cyravex.SelectionTool.Platform.Siemens.IndustryConfiguration
{
    /// <summary>
    /// Walks an exchange file: the business element of the root, its private and public parts, the
    /// component groups of the public part and their components. Derived classes decide what each
    /// element means.
    /// </summary>
    public abstract class IndustryConfigurationVisitor
    {
        /// <summary>
        /// The root may be the business element itself or contain it; only local names are
        /// compared, so any namespace is accepted.
        /// </summary>
        public void Visit(XElement rootElement)
        {
            if (BusinessElement.Xml.Elements.Business == rootElement.Name.LocalName)
            {
                VisitBusiness(rootElement);
                return;
            }

            foreach (XElement childElement in rootElement.Elements())
            {
                if (BusinessElement.Xml.Elements.Business == childElement.Name.LocalName)
                {
                    VisitBusiness(childElement);
                }
            }
        }

        protected abstract void VisitBusiness(XElement element);

        protected abstract void VisitComponent(XElement element);

        protected abstract void VisitComponentGroup(XElement element);

        /// <summary>
        /// The private part holds the saved data, which is read on its own, so nothing is visited
        /// here.
        /// </summary>
        protected virtual void VisitPrivate(XElement element)
        {
        }

        /// <summary>
        /// Visits every component group of the public part, in file order.
        /// </summary>
        protected virtual void VisitPublic(XElement element)
        {
            foreach (XElement childElement in element.Elements())
            {
                if (ComponentGroupElement.Xml.Elements.ComponentGroup == childElement.Name.LocalName)
                {
                    VisitComponentGroup(childElement);
                }
            }
        }
    }
}
