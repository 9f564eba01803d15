using System.Diagnostics;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
	/// <summary>
	/// Subtype of ArticleCreatedMessage, so handlers subscribed to article creation also receive
	/// it.
	/// </summary>
	[DebuggerDisplay("OrderDelta={OrderDelta}")]
	public class OrderDeltaCreatedMessage : ArticleCreatedMessage
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="OrderDeltaCreatedMessage" /> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="orderDelta">The order.</param>
		public OrderDeltaCreatedMessage(object sender, OrderDelta orderDelta)
			: base(sender, orderDelta)
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the orderDelta.
		/// </summary>
		/// <value>
		/// The orderDelta.
		/// </value>
		public OrderDelta OrderDelta => Article as OrderDelta;

		#endregion
	}
}
