/*
 * Reads the relations of a device family's XML file. Under the DeviceFamily root it picks the
 * context element with the given Type and yields one RelationPropertyTuple per relation whose Id
 * equals relationId, carrying that relation's Key/Value properties, RelationType and text Id. The
 * method is an iterator, so the file is loaded and every check runs only when the result is
 * enumerated, and exceptions appear there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Cyravex.Xml;

namespace Cyravex.SelectionTool.Platform.Data.XmlService
{
    public class XmlRelationService
    {
        public static IEnumerable<RelationPropertyTuple> GetRelations(string context, string relationId, string deviceFamily)
        {

            //
            // this creates a RelationProperty XML- index based on a relationId
            //

            var xmlObj = XElement.Load(XmlService.GetXmlFilePathByDeviceFamily(deviceFamily));

            if (xmlObj == null)
            {
                throw new XmlRelationServiceException("xmlElement is null");
            }
            // The root must be named DeviceFamily with no namespace; a root in a namespace fails
            // this check.
            if (XName.Get("DeviceFamily") != xmlObj.Name)
            {
                throw new XmlRelationServiceException("No DeviceFamily in XML");
            }
            // Among the root's children with a matching Type, the first child element of the first
            // such element that has children is used, and the relations are that element's
            // children.
            var xmlContextElement = xmlObj.Elements().Where(e => e.Attribute("Type") != null && e.Attribute("Type").Value == context)
                .Elements().FirstOrDefault();

            if (xmlContextElement == null)
            {
                yield break;
            }

            var relationElements = xmlContextElement.Elements();
            foreach (var relationElement in relationElements)
            {
                var idElement = relationElement.Attribute("Id");
                // Every relation is checked for an Id, not only matching ones, so a relation
                // without an Id stops enumeration even after earlier matches were yielded.
                if (idElement == null)
                {
                    throw new XmlRelationServiceException("RelationElement without Id");
                }
                

                if (relationId == idElement.Value)
                {
                    //
                    // operate with RelationId
                    //
                    var relationTypeElement = relationElement.Attribute("RelationType");
                    if (relationTypeElement == null)
                    {
                        throw new XmlRelationServiceException("RelationElement without RelationType");
                    }
                    
                    var propertyList = new List<KeyValuePair<string, object>>();
                    
                    // Properties come from the children of every Properties element, and each one
                    // needs both a Key and a Value attribute.
                    var propertyElements = relationElement.Elements().Where(e => e.Name == "Properties").Elements();
                    
                    foreach (var propertyElement in propertyElements)
                    {
                        var keyProperty = propertyElement.Attribute("Key");
                        if (keyProperty == null)
                        {
                            throw new XmlRelationServiceException("key is null");
                        }
                        var valueProperty = propertyElement.Attribute("Value");
                        if (valueProperty == null)
                        {
                            throw new XmlRelationServiceException("value is null");
                        }
                        propertyList.Add(new KeyValuePair<string, object>(keyProperty . Value, valueProperty . Value));
                    }

                    // A matching relation must contain a Text element, or First throws
                    // InvalidOperationException, and that element must carry an Id.
                    var textElement = relationElement.Elements().First(e => e.Name == "Text").Attribute("Id");
                    
                    if (textElement == null)
                    {
                        throw new XmlRelationServiceException("TextElement without TextId");
                    }
                    // Several relations with the same Id each yield a tuple, in document order.
                    yield return new RelationPropertyTuple(propertyList, relationTypeElement.Value){TextId = textElement.Value};
                }
            }
        }
    }
}
