using Cyravex.Base.Windows.Prism;
using Cyravex.Messaging;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.Messages
{
    /// <summary>
    /// Requests the navigation to go on to the given module.
    /// </summary>
    public class GoNextTechMessage : Message
    {
        /// <summary>
        /// Gets the module to go to; null when the sender found none.
        /// </summary>
        public ModuleViewModelBase TargetModule { get; }

        /// <summary>
        /// Gets the information the sender passes on to the target module.
        /// </summary>
        public object AdditionalInformation { get; }

        public GoNextTechMessage(object sender, ModuleViewModelBase targetModule, object additionalInformation) : base(sender)
        {
            TargetModule = targetModule;
            AdditionalInformation = additionalInformation;
        }

        /// <summary>
        /// Goes on to a view model found through the navigation manager, without additional
        /// information; a view model that is no module gives a null target.
        /// </summary>
        public GoNextTechMessage(object sender, ViewModelBase targetModule) : this(sender, targetModule as ModuleViewModelBase, null)
        {
        }
    }
}
