/*
 * Announces that a module moved from a source slot to a target slot; the base receives the module
 * first, then source, then target.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class ModuleRepluggedMessage : ArticleRepluggedMessage
    {
        public ModuleRepluggedMessage(object sender, Slot source, Slot target, Module module)
            : base(sender, module, source, target) {}

        public Module Module { get { return (Module)Article; } }
    }
}
