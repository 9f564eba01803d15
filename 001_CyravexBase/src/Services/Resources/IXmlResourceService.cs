/*
 * Declares a service that supplies XmlReader instances for application data files and reports the
 * data and product definition graph locations.
 */
using System.Xml;

namespace Cyravex.Base.Services.Resources
{
    public interface IXmlResourceService
    {
        XmlReader GetApplicationDataXml(string xmlFile);

        string GetDataLocation();

        string GetPathOfProductDefinitionGraph(string deviceFamilyName);

        XmlReader GetXmlReader(string xmlFile, string baseFolder);
    }
}
