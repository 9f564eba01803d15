using Cyravex.Messaging;

namespace Cyravex.Base.Windows.Prism.Messages
{
    /// <summary>
    /// Nachricht an den MainWindow-Controller zum Aufruf des headerPresenters Modul
    /// </summary>
    public class GotoApplicationModuleMessage : Message
    {
        /// <summary>
        /// Carries the name of the module to open; it is fixed at construction.
        /// </summary>
        public GotoApplicationModuleMessage(object sender, string moduleName)
            : base(sender)
        {
            this.ModuleName = moduleName;
        }
        public string ModuleName { get; }

    }
}
