using System;
using System.Collections.Generic;

using Cyravex.Collections.Generic;

namespace Cyravex.PropertyGrid
{
	/// <summary>
	/// Text grid item with links; each link is a tuple of display name (Item1) and url (Item2).
	/// </summary>
	public class PropertyGridTextWithHyperLinkItem : PropertyGridItem
	{
		public PropertyGridTextWithHyperLinkItem( IKeyValueContainer<string, object> keyValueContainer ) : base( keyValueContainer )
		{
			HyperLinks = keyValueContainer.Properties.GetKeyValue( "HyperLinks" ) as IList<Tuple<string, string>> ?? new List<Tuple<string, string>>();
		}


		public IList<Tuple<string, string>>	HyperLinks { get; private set; }
	}
}
