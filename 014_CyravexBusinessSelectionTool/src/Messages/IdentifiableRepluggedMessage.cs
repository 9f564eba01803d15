using System.Diagnostics;
using Cyravex.Business.Messages;

namespace Cyravex.Business.SelectionTool.Messages
{
	/// <summary>
	/// Extends the plug message with a source; the target and plug object are handled by the base
	/// class.
	/// </summary>
	[DebuggerDisplay("Source={Source}, Target={Target}")]
	public class IdentifiableRepluggedMessage : IdentifiablePluggedMessage
	{
		#region Constructor

		/// <summary>
		///     Initializes a new instance of the <see cref="IdentifiableRepluggedMessage" /> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="plugObject">The instance.</param>
		/// <param name="source">The source.</param>
		/// <param name="target">The target.</param>
		public IdentifiableRepluggedMessage(object sender, IIdentifiable<string> plugObject, IIdentifiable<string> source, IIdentifiable<string> target) : base(sender, plugObject, target)
		{
			// The source is not checked, so it may be null, for example when nothing was plugged
			// before.
			Source = source;
		}

		#endregion

		#region Public Properties

		/// <summary>
		///     Gets the source.
		/// </summary>
		/// <value>
		///     The source.
		/// </value>
		public IIdentifiable<string> Source { get; private set; }

		#endregion
	}
}
