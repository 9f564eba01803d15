using Cyravex.Messaging;
using Cyravex.Security;

namespace Cyravex.Base.Prism.SelectionTool.Messages
{
    /// <summary>
    /// Requests selection of a submodule inside a given app module.
    /// </summary>
    public class SelectSubmoduleTechMessage : Message
    {
        /// <summary>
        /// Gets the AppModule into which the submodule gets selected.
        /// </summary>
        public string AppModule { get; }
        /// <summary>
        /// Gets the name of the submodule to be selected.
        /// </summary>
        public string SubModuleName { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectSubmoduleTechMessage"/> class.
        /// </summary>
        /// <param name="subModuleName">Name of the submodule to be selected.</param>
        public SelectSubmoduleTechMessage(object sender, string subModuleName, string moduleName) : base(sender)
        {
            // Note the argument order: the submodule name comes before the module name, and both
            // are stored unchecked.
            SubModuleName = subModuleName;
            AppModule = moduleName;
        }
    }
}
