/*
 * Walks an XML configuration tree from the top down. The path runs from the root through business
 * and solution, then into nested projects, devices, articles and network connections, with one
 * protected virtual method for each element kind. Each method first checks the element's name,
 * then visits its children in a fixed order: properties first, then the nested collections.
 * Subclasses override the methods they care about to read data, and must call the base method to
 * keep descending. Single required elements throw when they are absent or misnamed, but collection
 * and properties elements may be missing.
 */
using System;
using System.Xml.Linq;

namespace Cyravex.SelectionTool.Platform.File
{
  public class SiemensIndustryConfigurationVisitor
  {
    // xml element and attribute names
    public struct Xml
    {
      public struct Attribute
      {
        public const string OrderNumber = "OrderNumber";
        public const string Type = "Type";
      }

      /// <summary>
      /// The methods below write element names as literals rather than reading these constants, so
      /// editing a constant here does not change what the traversal matches.
      /// </summary>
      public struct Element
      {
        public const string Article = "article";
        public const string Articles = "articles";
        public const string Business = "business";
        public const string Device = "device";
        public const string Devices = "devices";
        public const string NetworkConnection = "networkConnection";
        public const string NetworkConnections = "networkConnections";
        public const string Project = "project";
        public const string Projects = "projects";
        public const string Properties = "properties";
        public const string Property = "property";
        public const string SiemensIndustryConfiguration = "siemensIndustryConfiguration";
        public const string Solution = "solution";
      }

      public struct Property
      {
        public struct Key
        {
          public const string Name = "Name";
          public const string Type = "Type";
        }
      }
    }

    public SiemensIndustryConfigurationVisitor () {}

    /// <summary>
    /// Throws with the message "missing element &lt;name&gt;" both when the element is null and
    /// when its name differs. The string converts to an XName with no namespace, so an element in
    /// an XML namespace fails the check even when its local name matches.
    /// </summary>
    protected void CheckElement (XElement element, string name) {
      if (element == null || name != element.Name) {
        throw new SiemensIndustryConfigurationVisitorException (string.Format ("missing element {0}", name));
      }
    }

    public void Visit (XElement root) {
      VisitSiemensIndustryConfiguration (root);
    }

    /// <summary>
    /// Articles nest, because the articles child goes back to VisitArticles, which calls this
    /// method again. A tree of any depth is walked depth-first, and a parent's properties and
    /// network connections are visited before its children.
    /// </summary>
    protected virtual void VisitArticle (XElement element) {
      CheckElement (element, "article");
      VisitProperties (element.Element ("properties"));
      XElement networkConnectionsElement = element.Element ("networkConnections");
      if (networkConnectionsElement != null) {
        VisitNetworkConnections (networkConnectionsElement);
      }
      XElement articlesElement = element.Element ("articles");
      VisitArticles (articlesElement);
    }

    protected virtual void VisitArticles (XElement element) {
      if (element == null) {
        return;
      }
      CheckElement (element, "articles");
      // Elements filters by name, so items reached from here always pass the check in
      // VisitArticle, and other child elements are skipped without error.
      foreach (XElement articleElement in element.Elements ("article")) {
        VisitArticle (articleElement);
      }
    }

    protected virtual void VisitBusiness (XElement element) {
      CheckElement (element, "business");
      VisitSolution (element.Element ("solution"));
    }

    protected virtual void VisitDevice (XElement element) {
      CheckElement (element, "device");
      VisitProperties (element.Element ("properties"));
      XElement articlesElement = element.Element ("articles");
      VisitArticles (articlesElement);
    }

    protected virtual void VisitDevices (XElement element) {
      if (element == null) {
        return;
      }
      CheckElement (element, "devices");
      foreach (XElement deviceElement in element.Elements ("device")) {
        VisitDevice (deviceElement);
      }
    }

    protected virtual void VisitNetworkConnection (XElement element) {
      CheckElement (element, "networkConnection");
      VisitProperties (element.Element ("properties"));
    }

    protected virtual void VisitNetworkConnections (XElement element) {
      if (element == null) {
        return;
      }
      CheckElement (element, "networkConnections");
      foreach (XElement networkConnectionElement in element.Elements ("networkConnection")) {
        VisitNetworkConnection (networkConnectionElement);
      }
    }

    protected virtual void VisitProject (XElement element) {
      CheckElement (element, "project");
      VisitProperties (element.Element ("properties"));
      // Projects may contain projects, so this recursion handles any nesting depth, and child
      // projects are visited before this project's devices.
      VisitProjects (element.Element ("projects"));
      VisitDevices (element.Element ("devices"));
    }

    protected virtual void VisitProjects (XElement element) {
      if (element == null) {
        return;
      }
      CheckElement (element, "projects");
      foreach (XElement projectElement in element.Elements ("project")) {
        VisitProject (projectElement);
      }
    }

    protected virtual void VisitProperties (XElement element) {
      // Unlike CheckElement, this compares only the local name and returns quietly on a mismatch,
      // so a missing or misnamed properties element never throws.
      if (element == null || "properties" != element.Name.LocalName) {
        return;
      }
      foreach (XElement propertyElement in element.Elements ("property")) {
        VisitProperty (propertyElement);
      }
    }

    protected virtual void VisitProperty (XElement element) {
      CheckElement (element, "property");
    }

    protected virtual void VisitSiemensIndustryConfiguration (XElement element) {
      CheckElement (element, "siemensIndustryConfiguration");
      VisitBusiness (element.Element ("business"));
    }

    protected virtual void VisitSolution (XElement element) {
      CheckElement (element, "solution");
      VisitProperties (element.Element ("properties"));
      VisitProjects (element.Element ("projects"));
      VisitDevices (element.Element ("devices"));
    }
  }
}
