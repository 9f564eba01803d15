/*
 * Carries a removal notice for one or several modules, handing them to the article-removal base
 * and exposing them again as Module values.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
    [System.Diagnostics.DebuggerDisplay("Module={Module}")]
    public class ModuleRemovedMessage : ArticleRemovedMessage
    {
        public ModuleRemovedMessage(object sender, Module module) : base(sender, module)
        {
        }

        public ModuleRemovedMessage(object sender, IEnumerable<Module> modules) : base(sender, modules)
        {
        }

        public Module Module => Article as Module;
        /// <summary>
        /// OfType drops nulls and non-Module items, and runs anew on each enumeration.
        /// </summary>
        public IEnumerable<Module> Modules => Identifiables.OfType<Module>();
    }
}
