// Declares namespaces that files of this part import while using none of their members; they hold
// no types here: Cyravex.Business.Data (Plugs/PlugHelper.cs) and
// Cyravex.Business.SelectionTool.Model.DesigningEntities (Dc24Volt/Dc24VoltUpdatePsPropertiesHelper.cs).
namespace Cyravex.Business.Data
{
}

namespace Cyravex.Business.SelectionTool.Model.DesigningEntities
{
}
