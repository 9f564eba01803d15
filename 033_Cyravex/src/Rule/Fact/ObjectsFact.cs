using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Rule.Fact
{
	/// <summary>
	/// Fact holding a snapshot of a set of objects.
	/// </summary>
	public class ObjectsFact<T> : IObjectsFact<T>
	{
		public ObjectsFact( IEnumerable<T> objects )
		{
			// Copies the sequence at construction, so later changes to the source are not seen;
			// null input throws here.
			_objects = objects.ToList();
		}

		/// <summary>
		/// The collection of objects to which the fact refers.
		/// </summary>
		public IEnumerable<T>	Objects
		{
			get
			{
				// Only reached if the field is null, which the constructor does not leave it.
				if( _objects == null )
				{
					_objects = new List<T>();
				}

				return _objects;
			}
		}


		private List<T> _objects;
	}
}
