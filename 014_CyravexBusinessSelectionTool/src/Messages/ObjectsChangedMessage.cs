using System.Collections.Generic;
using Cyravex.Messaging;

namespace Cyravex.Business.SelectionTool.Messages
{
	/// <summary>
	/// Generic change message; both constructors pass the objects to ObjectsMessage.
	/// </summary>
	public class ObjectsChangedMessage<T> : ObjectsMessage<T>
	{
		/// <summary>
		/// For a single changed object.
		/// </summary>
		public ObjectsChangedMessage(object sender, T changedObject)
			: base(sender, changedObject)
		{
		}

		/// <summary>
		///     Initializes a new instance of the <see cref="ObjectsChangedMessage{T}" /> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="changedObjects">The changedObjects.</param>
		public ObjectsChangedMessage(object sender, IEnumerable<T> changedObjects)
			: base(sender, changedObjects)
		{
		}
	}
}
