namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList
{
	using System;

	/// <summary>
	/// Raised by the order list when a message, an order delta or an export cannot be handled.
	/// </summary>
	[Serializable]
	public class OrderListException : Exception
	{
		#region Constructors
		public OrderListException(string message)
		: base(message)
		{
		}

		public OrderListException(string message, Exception inner)
		: base(message, inner)
		{
		}
		#endregion Constructors
	}
}
