/*
 * A key and value pair whose two properties can be set only by the constructor.
 */
namespace Cyravex.PropertyGrid
{
	public class PossibleValueItem
	{
		public PossibleValueItem( string key, object value )
		{
			Value = value;
			Key = key;
		}


		public string	Key
		{
			get;
			private set;
		}

		public object	Value
		{
			get;
			private set;
		}
	}
}
