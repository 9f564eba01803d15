using System.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Services
{
  public interface IGraphicService
  {
    /// <summary>
    /// Gives the graphic properties of a placeholder of the given fallback kind.
    /// </summary>
    GraphicProperties GetEmptyGraphicInfo(FallbackImageTypes fallbackImageType);
    object GetFilteredGraphic(GraphicProperties properties);
    string GetFilteredGraphicFullPath(GraphicProperties properties);
    /// <summary>
    /// Returns the attached graphic areas for a given template id, template name and/or group name.
    /// </summary>
    IEnumerable<string> GetGraphicAreaAssignments(string areaName = null, string groupName = null);
    /// <summary>
    /// Gibt ein IEnumerable der Areanamen mit dem gewünschten Typen zurück.
    /// </summary>
    IEnumerable<string> GetGraphicAreaNames(AreaTypes areaType);
    /// <summary>
    /// Returns the graphic area properties for a given template id.
    /// </summary>
    IEnumerable<GraphicAreaProperty> GetGraphicAreaProperties(string templateId);
    /// <summary>
    /// Null when the area type is not known.
    /// </summary>
    AreaTypes? GetGraphicAreaType(string areaName);
    string GetGraphicFullPath(GraphicProperties properties);
    GraphicProperties GetGraphicProperties(string sourceId, ImageTypes imageType);
  }
}
