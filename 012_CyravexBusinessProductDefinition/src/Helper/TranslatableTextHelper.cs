using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.Linq;
using Cyravex.Business.ProductDefinition.Helper.Xml;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.Helper
{
	/// <summary>
	/// This class exports texts contained in a product definition into an XML file. The XML file conatins an id for each
	/// text element which can be used to get texts which are not passed to the XML file.
	/// </summary>
	public static class TranslatableTextHelper
	{
	    private const string InfoText = "InfoText";

        public static void ExportTextDeliveryXml(IEnumerable<IProductDefinitionGraph> graphs, string destinationPath)
        {
            // Deferred query: ExtractTexts runs per graph only when the Texts element is built
            // during document construction, after the early return below.
            IEnumerable<XElement> texts = graphs.SelectMany(TextElementsToXmlElements);

            List<Group> selectedProductTypes = graphs.Select(graph => graph.GetSelectedProductType()).Where(spt => spt != null).ToList();
	        // When no graph has a selected product type, no file is written at all, not even an
	        // empty Texts document.
	        if (!selectedProductTypes.Any())
	        {
                //Currently we only export texts of non-template ProductTypes.
	            return;
	        }
            // Worked example: product types named A and B give the comment text "(Quelldateien: A,
            // B)".
            string sourceFileList = String.Join(", ", selectedProductTypes.Select(pt => pt.Name));

            var xdoc = new XDocument(new XDeclaration("1.0", "UTF-8", null),
                                     new XComment("Produkt-Texte generiert am " + DateTime.Now.ToLongDateString() + ", " + DateTime.Now.ToShortTimeString()),
                                     new XComment("(Quelldateien: " + sourceFileList + ")"),
                                     new XElement("Texts", texts));

            // Overwrites any existing file at destinationPath.
            xdoc.Save(destinationPath);
        }

		/// <summary>
		/// Exports a product definition graph into the texts dictionary XML.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="destinationPath">The destination path.</param>
		public static void ExportTextDeliveryXml(IProductDefinitionGraph graph, string destinationPath)
		{
			ExportTextDeliveryXml(new[] { graph }, destinationPath);
		}

		/// <summary>
		/// Extracts all texts of a product definition object.
		/// </summary>
		/// <param name="productDefinitionGraph">The product definition.</param>
		/// <returns>Returns all texts which have to be send to the customer</returns>
		public static IEnumerable<DeliveryElementTranslatableText> ExtractTexts(IProductDefinitionGraph productDefinitionGraph)
		{
			// Falls back to the first root node when no product type is selected; an empty graph
			// yields null here and the Name access below throws.
			var selectedProductTypeGroup = productDefinitionGraph.GetSelectedProductType() ?? productDefinitionGraph.RootNodes.FirstOrDefault();
			// Definitions whose top group is named "Zuordnung" contribute no texts.
			if (selectedProductTypeGroup.Name == "Zuordnung")
			{
				return Enumerable.Empty<DeliveryElementTranslatableText>();
			}

			// In product type mode only elements defined at ProductType level are taken; otherwise
			// only elements defined at any other level.
			var isInProductTypeMode = productDefinitionGraph.GetSelectedProductType() != null;
			IEnumerable<InputElement> deliveryElements =
				productDefinitionGraph.Nodes.OfType<InputElement>()
									  .Where(de => de.DefinedIn == ProductLevels.ProductType == isInProductTypeMode);

			// Both lists are materialised so that Except compares against one fixed set of
			// internal options rather than re-running the query.
			List<Option> internalOptions = deliveryElements.OfType<Option>().Where(option => option.Internal).ToList(); // we must evaluate the values here because we are working with an IEnumerable every step creates an IQueryable which is enumerated from the start.
			IList<InputElement> visibleElements = deliveryElements.Except(internalOptions).ToList();                     // Therefore it is possible that we get different data sets in the different queries. 
			return visibleElements.SelectMany(inputElement => ExtractTexts(inputElement, productDefinitionGraph)).ToList();
		}

		private static IEnumerable<DeliveryElementTranslatableText> ExtractTexts(InputElement inputElement, IProductDefinitionGraph productDefinitionGraph)
		{
			// Properties whose value is null, empty or not a string produce no text entry.
			return GetTextPropertiesForType(inputElement)
					.Where(textProperty => !String.IsNullOrEmpty(inputElement.GetProperty(textProperty) as string))
					.Select(textProperty =>
								new DeliveryElementTranslatableText(inputElement.GetProperty(textProperty) as String,
								inputElement,
								textProperty,
								CreateId(productDefinitionGraph, inputElement, textProperty),
								GetTranslation(inputElement, textProperty))).ToList();
		}

		/// <summary>
		/// Builds a dotted id from at most two ancestor names plus the element name and property,
		/// e.g. "A.B.Opt.Text" for Opt under B under A.
		/// </summary>
		private static string CreateId(IProductDefinitionGraph productDefinitionGraph, InputElement inputElement, string textProperty)
		{
		    var parent = productDefinitionGraph.GetParent(inputElement);            

            // In Ipc families an exact InformationOption (not a subclass) is keyed as an info text
            // of its parent and its own name is left out, so several such options under one parent
            // share an id.
            if (inputElement.GetType() == typeof(InformationOption) && productDefinitionGraph.GetProductDefinition().ProductFamily == ProductFamilies.Ipc)
		    {
                //DR-Info Objekte nicht als Optionen am Produkt sondern als Info-Texte in IPC-Produkten einblenden
                //geloest mit den Namensgebungen .Infotext.Text bzw. .Infotext.Description und deren Aufspiessung in der Definition
                if (parent != null)
		        {
                    return String.Format("{0}.{1}.{2}", parent.Name, InfoText, textProperty);
		        }
                else
                {
                    return String.Format("{0}.{1}", InfoText, textProperty);
                }
		    }
		    else
		    {
                if (parent != null)
                {
                    // Only the grandparent is used; deeper ancestors never appear in the id.
                    var grandparent = productDefinitionGraph.GetParent(parent);
                    if (grandparent != null)
                    {
                        return String.Format("{0}.{1}.{2}.{3}", grandparent.Name, parent.Name, inputElement.Name, textProperty);
                    }
                    else
                    {
                        return String.Format("{0}.{1}.{2}", parent.Name, inputElement.Name, textProperty);
                    }
                }
                else
                {
                    return String.Format("{0}.{1}", inputElement.Name, textProperty);
                }
		    }
		}

		/// <summary>
		/// Gets the name of the text property for the passed element type.
		/// </summary>
		/// <param name="inputElement">The element from which the text property name should be returned</param>
		/// <returns>
		/// The name of the text property which belongs to the element type of the passed input element.
		/// If no type matches an empty list will be returned.
		/// </returns>
		private static IEnumerable<string> GetTextPropertiesForType(InputElement inputElement)
		{
			// Order matters: the first matching type wins, so a type matching several checks gets
			// the earliest list.
			if (inputElement is HeaderOption
				|| inputElement is Cyravex.Business.ProductDefinition.Model.Article.Article
				|| inputElement is InformationOption
				|| inputElement is ListOptionBase
				|| inputElement is OptionBool
                || inputElement is OptionNumber)
			{
				return new List<string> { "Text", "Description" };
			}
			if (inputElement is Cyravex.Business.ProductDefinition.Model.Article.ArticleGroup)
			{
				return new List<string> { "Description" };
			}
			if (inputElement is OptionText)
			{
				return new List<string> { "Text", "Description","Value" };
			}
			if (inputElement is OptionListValue)
			{
				return new List<string> { "Value" };
			}
			if (inputElement is Cyravex.Business.ProductDefinition.Model.Ipc.PreConfiguredIpc)
			{
				return new List<string> { "Name" };
			}
			if (inputElement is Group)
			{
				return new List<string> { "Text", "Description" };
			}
            if (inputElement is Cyravex.Business.ProductDefinition.Model.Ipc.IpcProperties)
		    {
		        return new List<string> { "BasicEquipment" };
		    }
			// Unknown element types yield no texts rather than an error.
			return Enumerable.Empty<string>();
		}

		/// <summary>
		/// Gets the translation.
		/// </summary>
		/// <param name="inputElement">The input element.</param>
		/// <param name="textProperty">The text property.</param>
		/// <returns></returns>
		public static TranslatedTextElement GetTranslation(InputElement inputElement, string textProperty)
		{
			// Returns only the first translation linked for that property; null when none exists.
			return inputElement.GetOutgoingEdges().Select(edge => edge.Target).OfType<TranslatedTextElement>().Where(tte => tte.TextProperty == textProperty).FirstOrDefault();
		}

		/// <summary>
		/// Gets the translations for an input element.
		/// </summary>
		/// <param name="inputElement">The input element.</param>
		/// <returns></returns>
		public static TranslatedTextElement GetTranslation(InputElement inputElement)
		{
			// Ignores the text property and returns whichever translation edge comes first.
			return inputElement.GetOutgoingEdges().Select(edge => edge.Target).OfType<TranslatedTextElement>().FirstOrDefault();
		}

		/// <summary>
		/// Convert the texts given in the dictionary into translatable texts
		/// </summary>
		/// <param name="graph">The product definition graph containing the texts.</param>
		/// <returns></returns>
		private static IEnumerable<XElement> TextElementsToXmlElements(IProductDefinitionGraph graph)
		{
			// Entries without German text are dropped, so every exported element carries a German
			// translation.
			return ExtractTexts(graph).Where(tte => !string.IsNullOrEmpty(tte.TextGerman)).Select(GetTextElement);
		}

		/// <summary>
		/// Creates XML text element for the passed texts.
		/// </summary>
		/// <param name="translatableText">the translatable text element from which an xml text element should be constructed</param>
		/// <returns>The XML representation of the passed translatable text element.</returns>
		private static XElement GetTextElement(DeliveryElementTranslatableText translatableText)
		{
			// The exported TextId uses the element Id, not the dotted name id from CreateId.
			var uuidAttribute = new XAttribute("TextId", translatableText.InputElement.Id + "." + translatableText.TextProperty);

			var textElement = new XElement("Text", uuidAttribute);

			if (!String.IsNullOrEmpty(translatableText.TextGerman))
			{
				var translationGerman = new XElement("Translation", new XAttribute("Language", "de"), new XAttribute("TextValue", translatableText.TextGerman));
				textElement.Add(translationGerman);
			}

			// English is written only when a non-empty translation exists.
			if (!String.IsNullOrEmpty(translatableText.TextEnglish))
			{
				var translationEnglish = new XElement("Translation", new XAttribute("Language", "en"), new XAttribute("TextValue", translatableText.TextEnglish));
				textElement.Add(translationEnglish);
			}

			return textElement;
		}
	}
}
