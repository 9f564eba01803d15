using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Cyravex.Graph;

namespace Cyravex.FrameworkExtension.Graph
{
	/// <summary>
	/// Edge between two <see cref="IXNode"/>s, held in the edge lists of both.
	/// </summary>
	[Serializable]
	[DebuggerDisplay("Type={Type}, Source(Id={Source.Id}, Name={Source.Name}, Type={Source.Type}), Target(Id={Target.Id}, Name={Target.Name}, Type={Target.Type})")]
	public class XEdge : Edge<IXNode>, IXEdge
	{
		#region CONSTRUCTORS

		public XEdge()
		{
		}

		public XEdge(bool initializeId)
			: base(initializeId)
		{
		}

		protected XEdge(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion
	}
}
