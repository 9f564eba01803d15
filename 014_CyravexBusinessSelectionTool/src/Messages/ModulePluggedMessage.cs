/*
 * Announces that a module was plugged into a slot; the arguments reach the base in swapped order,
 * module before slot.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class ModulePluggedMessage : ArticlePluggedMessage
    {
        public ModulePluggedMessage(object sender, Slot slot, Module module) : base (sender, module, slot) {}

        /// <summary>
        /// Direct cast, so an Article that is not a Module throws instead of returning null.
        /// </summary>
        public Module Module { get { return (Module)Article; } }
    }
}
