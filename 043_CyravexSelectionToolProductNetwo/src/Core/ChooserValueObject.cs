/*
 * Wraps one device and its project as an entry in a device chooser, keeping a selection flag and
 * working out enablement and tooltip text from the configurator core on every read. The core and
 * its locale text component are captured at construction. Reset drops every reference, so the
 * entry no longer holds the device, project or core.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Controls.Xaml;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Core
{
  [System.Diagnostics.DebuggerDisplay("Device={Device}, ImageContent={ImageContent}, IsSelected={IsSelected}")]
  public class ChooserValueObject
  {
    private ConfiguratorCore _configuratorCore;

    private ITextAppComponent _textAppComponent;

    public ChooserValueObject(Device device, Project project, ConfiguratorCore configuratorCore)
    {
      this.Device = device;
      this.Project = project;
      this._configuratorCore = configuratorCore;
      // Reads LocaleText at once, so a null core throws here rather than on a later read.
      this._textAppComponent = configuratorCore.LocaleText;
    }

    public Device Device { get; private set; }

    public List<System.Tuple<XElement, IEnumerable<XamlRendererCustomizeProperty>>> ImageContents { get; private set; }

    public IEnumerable<string> ImagePaths { get; private set; }

    public bool IsEnabled
    {
      // True only when the core reports at least one network-compatible article for this device.
      get { return this._configuratorCore.GetNetworkCompatibleArticles(this.Device).Any(); }
    }

    public bool IsSelected { get; set; }

    public Project Project { get; private set; }

    public string ToolTipText
    {
      get
      {
        string toolTipTextId = this.IsEnabled
          ? "NetworkingViewer.DeviceChooser.ToolTip"
          : "Network.DeviceChosser.ToolTip";

        return this._textAppComponent.GetText(toolTipTextId);
      }
    }

    public void Reset()
    {
      this.Device = null;
      this.Project = null;
      this._textAppComponent = null;
      this._configuratorCore = null;
    }
  }
}
