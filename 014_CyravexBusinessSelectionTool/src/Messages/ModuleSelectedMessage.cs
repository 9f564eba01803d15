/*
 * Announces the selection of one or more modules, with typed views over the inherited Article and
 * Identifiables.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
    [DebuggerDisplay("Module={Module}")]
    public class ModuleSelectedMessage : ArticleSelectedMessage
    {
        public ModuleSelectedMessage(object sender, Module module) : base(sender, module) {}

        public ModuleSelectedMessage(object sender, IEnumerable<Module> modules) : base(sender, modules) {}

        /// <summary>
        /// As-cast of the inherited Article, so null when it is not a Module.
        /// </summary>
        public Module Module { get { return Article as Module; } }
        /// <summary>
        /// Filters all identifiables, skipping null and non-Module entries.
        /// </summary>
        public IEnumerable<Module> Modules { get { return Identifiables.OfType<Module>(); } }
    }
}
