/*
 * Defines one constant string key, grouped in a nested PropertyKeys struct.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image
{
    public class GraphicConstants
    {
		public struct PropertyKeys 
		{
			public const string GraphicAreaTemplate = "GraphicAreaTemplate";
		}
    }
}
