/*
 * Clones objects by a XAML save-and-load round trip, and builds objects from XAML text.
 */
namespace Cyravex.Windows
{
    using System.IO;
    using System.Windows.Markup;
    using System.Xml;

    public class XamlHelper
    {
        public static object CloneObject(object xamlObject)
        {
            if (xamlObject == null) return null;

            object clonedObject;
            using (var ms = new MemoryStream())
            {
                XamlWriter.Save(xamlObject, ms);
                // The stream must be rewound after writing; otherwise XamlReader.Load would start
                // reading at the end and find nothing.
                ms.Seek(0, SeekOrigin.Begin);

                clonedObject = XamlReader.Load(ms);
            }

            return clonedObject;
        }

        public static object CreateObject(string xamlObject)
        {
            return XamlReader.Load(XmlReader.Create(new StringReader(xamlObject)));
        }
    }
}
