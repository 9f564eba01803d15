using System.Diagnostics;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
	/// <summary>
	/// Subtype of ArticleRemovedMessage, so handlers subscribed to article removal also receive it.
	/// </summary>
	[DebuggerDisplay("OrderDelta={OrderDelta}")]
	public class OrderDeltaRemovedMessage : ArticleRemovedMessage
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="OrderDeltaRemovedMessage"/> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="orderDelta">The orderDelta.</param>
		public OrderDeltaRemovedMessage(object sender, OrderDelta orderDelta)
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
