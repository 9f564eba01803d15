/*
 * Message that carries one IModuleInfo from a sender to whichever subscriber handles this message
 * type.
 */
using Cyravex.Messaging;

namespace Cyravex.Base.Windows.Prism.Messages
{
    /// <summary>
    /// Prüfung auf Modulexistenz
    /// </summary>
    public class ModuleExistsTechMessage : Message
    {
        public ModuleExistsTechMessage(object sender, IModuleInfo module)
            : base(sender)
        {
            Module = module;
        }
        public  IModuleInfo Module { get; private set; }
    }
}
