using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
	/// <summary>
	/// Handlers can tell an accessory selection apart from a plain article selection by the type of
	/// this message.
	/// </summary>
	[DebuggerDisplay("Accessory={Accessory}")]
	public class AccessorySelectedMessage : ArticleSelectedMessage
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AccessorySelectedMessage"/> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="accessory">The accessory.</param>
		public AccessorySelectedMessage(object sender, Accessory accessory)
			: base(sender, accessory)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AccessorySelectedMessage"/> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="accessories">The accessories.</param>
		public AccessorySelectedMessage(object sender, IEnumerable<Accessory> accessories)
			: base(sender, accessories)
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Takes every accessory in the message, while Accessory looks only at the first item.
		/// </summary>
		public IEnumerable<Accessory> Accessories => Identifiables.OfType<Accessory>();

		/// <summary>
		/// Gets the accessory.
		/// </summary>
		/// <value>
		/// The accessory.
		/// </value>
		public Accessory Accessory => Article as Accessory;

		#endregion
	}
}
