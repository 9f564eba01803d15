/*
 * Imports and exports AML (CAEX) documents. `LoadProjectConfiguration` deserializes the stream
 * into `_caexFile` and maps the first internal element of the first instance hierarchy into a tree
 * of model objects, choosing each object's type by its role class path. That tree goes to
 * `AutomationMlImport`, which builds the graph, and the writer header is read from the file's
 * additional information. Export creates a fresh CAEX document and delegates to
 * `AutomationMlExport`. `_caexFile` and `_automationProject` are set by loading and cleared by
 * `Dispose`.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;
using Cyravex.SelectionTool.Platform.AutomationMl.ValueObjects;

namespace Cyravex.SelectionTool.Platform.AutomationMl
{
  internal class AutomationMlProvider : IProjectImportExportProvider, IDisposable
  {
    readonly IAccessoryTypeService _accessoryTypeService;
    readonly IDeviceFactoryService _deviceFactoryService;
    readonly IIpcService _ipcService;
    readonly IProductService _productService;
    /// <summary>
    /// Both fields stay null until a load succeeds and are null again after `Dispose`.
    /// </summary>
    IAutomationProject _automationProject;
    CAEXFile _caexFile;

    public AutomationMlProvider(IDeviceFactoryService deviceFactoryService, IProductService productService, IAccessoryTypeService accessoryTypeService, IIpcService ipcService)
    {
      _deviceFactoryService = deviceFactoryService;
      _productService = productService;
      _accessoryTypeService = accessoryTypeService;
      _ipcService = ipcService;
    }

    /// <summary>
    /// Each link is copied into a new `InternalLink` by reading and writing every property declared
    /// on `SystemUnitClassTypeInternalLink`. Reflection `SetValue` accepts the target only if it is
    /// an instance of that type, which this copy depends on. A null `InternalLink` leaves the
    /// instance untouched.
    /// </summary>
    static void CopyInternalLinks(InternalElementType element, AutomationMlModelBase instance)
    {
      if (element.InternalLink == null)
      {
        return;
      }

      var internalLinks = element.InternalLink.ToList();
      var modelBaseInternalLinks = new List<InternalLink>();
      foreach (var internalLink in internalLinks)
      {
        var modelBaseInternalLink = Activator.CreateInstance<InternalLink>();
        foreach (var propertyInfo in typeof(SystemUnitClassTypeInternalLink).GetProperties())
        {
          var value = propertyInfo.GetValue(internalLink);
          propertyInfo.SetValue(modelBaseInternalLink, value, null);
        }

        modelBaseInternalLinks.Add(modelBaseInternalLink);
      }
      instance.InternalLink = modelBaseInternalLinks.ToArray();
    }

    /// <summary>
    /// The copy is shallow: reference-typed property values, such as the child element array, are
    /// shared with the source element.
    /// </summary>
    static void CopyProperties(InternalElementType element, AutomationMlModelBase instance)
    {
      foreach (var propertyInfo in typeof(InternalElementType).GetProperties())
      {
        var value = propertyInfo.GetValue(element);
        propertyInfo.SetValue(instance, value, null);
      }
    }

    public void Dispose()
    {
      _caexFile = null;
      _automationProject = null;
    }

    public IImportExportInformations ExportSolution(ExportSettings settings)
    {
      var caex = AutomationMlFactory.CreateDocument(Path.GetFileName(settings.ExportFilePath));
      var automationMlExport = new AutomationMlExport(_productService, _ipcService);
      var exportStream = automationMlExport.Export(caex, settings);
      return new ImportExportInformations
      {
        ExportStream = exportStream,
        WriterHeaderInfo = GetWriterHeader(caex)
      };
    }

    IAutomationProject GetAutomationProject()
    {
      return GetAutomationProjectTree();
    }

    /// <summary>
    /// Only the first internal element of the first instance hierarchy is read, and `First` throws
    /// if either is empty. The `as` cast yields null when the root maps to a type other than
    /// `AutomationProject`.
    /// </summary>
    IAutomationProject GetAutomationProjectTree()
    {
      return GetElements(_caexFile.InstanceHierarchy.First().InternalElement.First()) as AutomationProject;
    }

    /// <summary>
    /// Returns null when no model type carries the element's role class path, and the caller then
    /// drops that element together with its whole subtree.
    /// </summary>
    static AutomationMlModelBase GetElements(InternalElementType element)
    {
      var roleClassType = GetRoleClassTypeForElement(element);
      if (null == roleClassType)
      {
        return null;
      }

      var instance = Activator.CreateInstance(roleClassType) as AutomationMlModelBase;
      if (null == instance)
      {
        return null;
      }

      CopyProperties(element, instance);
      CopyInternalLinks(element, instance);

      // This replaces the child array that `CopyProperties` shared from the source, so that only
      // successfully mapped children are added below.
      instance.InternalElement = new InternalElementType[0];
      if (null == element.InternalElement)
      {
        return instance;
      }

      foreach (var internalElementType in element.InternalElement)
      {
        var internalElement = GetElements(internalElementType);
        if (internalElement != null)
        {
          var internalElementTypes = instance.InternalElement.ToList();
          internalElementTypes.Add(internalElement);
          instance.InternalElement = internalElementTypes.ToArray();
        }
      }

      return instance;
    }

    /// <summary>
    /// The first supported role class decides the type, and `First` throws if there is none. Every
    /// type in the model assembly is scanned on each call, and the first type whose
    /// `RefRoleClassAttribute` path matches is returned.
    /// </summary>
    static Type GetRoleClassTypeForElement(InternalElementType element)
    {
      var refRoleClassPath = element.SupportedRoleClass.First().RefRoleClassPath;
      var amlBaseTypes = typeof(AutomationMlModelBase).Assembly.GetTypes().Where(x => x.GetCustomAttributes(typeof(RefRoleClassAttribute), false).OfType<RefRoleClassAttribute>().Any(a => a.RefRoleClassPath == refRoleClassPath));
      return amlBaseTypes.FirstOrDefault();
    }

    string GetWriterHeader(CAEXFile caexFile)
    {
      if (caexFile == null)
      {
        throw new ArgumentNullException(nameof(caexFile));
      }

      // Only the first additional-information entry is examined. An `XmlNode[]` yields the outer
      // XML of the first node containing "WriterHeader", an `XElement` yields its "WriterHeader"
      // child, and anything else yields null.
      var additionalInformation = caexFile.AdditionalInformation.FirstOrDefault();
      if (additionalInformation == null)
      {
        return null;
      }

      if (additionalInformation is XmlNode[] nodes)
      {
        return nodes.Select(node => node.OuterXml).FirstOrDefault(xmlString => xmlString.Contains("WriterHeader"));
      }

      if (additionalInformation is XElement element)
      {
        return element.Element("WriterHeader")?.ToString();
      }

      return null;
    }

    bool Load(Stream amlStream)
    {
      if (amlStream == null)
      {
        throw new AutomationMlException("aml stream is not set.");
      }

      _caexFile = AutomationMlSerializer.Deserialize(amlStream);
      return (_caexFile != null);
    }

    public IImportExportInformations LoadProjectConfiguration(Stream amlStream)
    {
      // Returns null, with no exception, when deserialization gives no file or the root element
      // cannot be mapped to an automation project.
      if (!Load(amlStream))
      {
        return null;
      }

      _automationProject = GetAutomationProject();
      if (_automationProject == null)
      {
        return null;
      }

      var automationMlImport = new AutomationMlImport(_productService, _accessoryTypeService, _deviceFactoryService, _automationProject);
      return new ImportExportInformations
      {
        ImportGraph = automationMlImport.GetImportGraph(),
        WriterHeaderInfo = GetWriterHeader(_caexFile)
      };
    }
  }
}
