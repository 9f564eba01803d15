/*
 * Nested value structs describe a network interface by name, network type, virtual flag, sort
 * position and its ports, with each port's name, plug type group and sort position.
 */
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Model.ValueObjects
{
	public class BusinessMetaData
	{
		public struct NetworkInterface
		{
			#region Constructor

			/// <summary>
			/// The call to this() zero-initializes the struct so that its auto-properties can be
			/// assigned in the constructor. Because the struct is copied by value but Ports is a
			/// reference, copies share one port list.
			/// </summary>
			public NetworkInterface(
				string name,
				string networkType )
				: this()
			{
				Name = name;
				NetworkType = networkType;
				Ports = new List<Port>();
			}

			#endregion

			public bool IsVirtual { get; set; }

            public string Name { get; private set; }

			public string NetworkType
			{
				get;
				private set;
			}

            public IList<Port> Ports { get; set; }

			/// <summary>
			/// Sort is nullable here, while Port.Sort is a required int.
			/// </summary>
			public int? Sort { get; set; }
		}

		public struct Port
		{
			#region Constructor

			public Port(
				string name,
				string plugTypeGroup,
				int sort )
				: this()
			{
				Name = name;
				PlugTypeGroup = plugTypeGroup;
				Sort = sort;
			}

			#endregion

			public string Name { get; private set; }

			public string PlugTypeGroup { get; private set; }

			public int Sort { get; private set; }
		}
	}
}
