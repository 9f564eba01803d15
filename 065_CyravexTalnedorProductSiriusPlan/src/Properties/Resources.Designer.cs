using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Properties
{
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  [DebuggerNonUserCode]
  internal class Resources
  {
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
      get
      {
        if (object.ReferenceEquals((object) Cyravex.Talnedor.Product.SiriusPlantConfigurator.Properties.Resources.resourceMan, (object) null))
          Cyravex.Talnedor.Product.SiriusPlantConfigurator.Properties.Resources.resourceMan = new ResourceManager("Cyravex.Talnedor.Product.SiriusPlantConfigurator.Properties.Resources", typeof (Cyravex.Talnedor.Product.SiriusPlantConfigurator.Properties.Resources).Assembly);
        return Cyravex.Talnedor.Product.SiriusPlantConfigurator.Properties.Resources.resourceMan;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
      get
      {
        return Cyravex.Talnedor.Product.SiriusPlantConfigurator.Properties.Resources.resourceCulture;
      }
      set
      {
        Cyravex.Talnedor.Product.SiriusPlantConfigurator.Properties.Resources.resourceCulture = value;
      }
    }

    internal static string SiriusConnectors
    {
      get
      {
        return Cyravex.Talnedor.Product.SiriusPlantConfigurator.Properties.Resources.ResourceManager.GetString("SiriusConnectors", Cyravex.Talnedor.Product.SiriusPlantConfigurator.Properties.Resources.resourceCulture);
      }
    }

    internal Resources()
    {
    }
  }
}
