using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
	/// <summary>
	/// Announces one or more created modules; it is an article-creation message too.
	/// </summary>
	[DebuggerDisplay("Module={Module}")]
	public class ModuleCreatedMessage : ArticleCreatedMessage
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ModuleCreatedMessage"/> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="module">The module.</param>
		public ModuleCreatedMessage(object sender, Module module)
			: base(sender, module)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ModuleCreatedMessage" /> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="modules">The modules.</param>
		public ModuleCreatedMessage(object sender, IEnumerable<Module> modules)
			: base(sender, modules)
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the module.
		/// </summary>
		/// <value>
		/// The module.
		/// </value>
		public Module Module => Article as Module;

		/// <summary>
		/// Gets the modules.
		/// </summary>
		/// <value>
		/// The modules.
		/// </value>
		public IEnumerable<Module> Modules => Identifiables.OfType<Module>();

		#endregion
	}
}
