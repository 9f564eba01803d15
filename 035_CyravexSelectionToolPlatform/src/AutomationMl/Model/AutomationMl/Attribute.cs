/*
 * Empty subclass pairing the schema's AttributeType with IAttribute;
 * AutomationMlModelBase.Attributes returns instances of it.
 */
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl
{
    internal class Attribute : AttributeType, IAttribute
    {
    }
}
