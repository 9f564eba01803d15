/*
 * Defines the network type names as string constants, groups some of them into compatibility
 * families, and answers validity and compatibility questions by plain string comparison. Unknown
 * strings are never compatible or valid.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Business.SelectionTool.Model.Network
{
	public struct NetworkTypes
	{
		/// <summary>
		/// The two DC 24 V types form one family for AreCompatible.
		/// </summary>
		public static readonly IEnumerable<string> Dc24VoltTypes = new List<string>
		{
			Dc24Volt, 
			Dc24VoltRedundancy
		};
		/// <summary>
		/// Wireless and IoLink are in neither family, so AreCompatible returns false for them, even
		/// when a type is paired with itself.
		/// </summary>
		public static readonly IEnumerable<string> LogicalPhysicalTypes = new List<string>
		{
			AsInterface,
			Ethernet,
			Profibus,
			Profinet
		};
		public const string AsInterface = "AsInterface";
		public const string Ethernet = "Ethernet";
		public const string Profibus = "Profibus";
		public const string Profinet = "Profinet";
		public const string Wireless = "Wireless";
		public const string IoLink = "IoLink";
		public const string Dc24Volt = "Dc24Volt";
		public const string Dc24VoltRedundancy = "Dc24VoltRedundancy";

		/// <summary>
		/// True only when both types are in the same family. Ethernet with Profibus gives true;
		/// Dc24Volt with Ethernet gives false.
		/// </summary>
		public static bool AreCompatible( string networkType1, string networkType2 )
		{
			return ( LogicalPhysicalTypes.Contains( networkType1 ) && LogicalPhysicalTypes.Contains( networkType2 ) ) ||
				   ( Dc24VoltTypes.Contains( networkType1 ) && Dc24VoltTypes.Contains( networkType2 ) );
		}

		/// <summary>
		/// Lists all eight constants. IsValidNetworkType and the NetworkInterfaceType setter use
		/// this list.
		/// </summary>
		public static IEnumerable<string> GetAll()
		{
			yield return AsInterface;
			yield return Ethernet;
			yield return Profibus;
			yield return Profinet;
			yield return Dc24Volt;
			yield return Dc24VoltRedundancy;
			yield return Wireless;
			yield return IoLink;
		}

		/// <summary>
		/// Equal strings always match. The only other accepted pair is a Profinet interface on an
		/// Ethernet network; an Ethernet interface on a Profinet network gives false.
		/// </summary>
		public static bool IsNetworkWithNetworkInterfaceCompatible( string networkType, string networkInterfaceType )
		{
			if( networkType == networkInterfaceType ) return true;
			return networkInterfaceType == Profinet && networkType == Ethernet;
		}

		public static bool IsValidNetworkType( string networkType )
		{
			return GetAll().Any( t => t == networkType );
		}

		/// <summary>
		/// Ethernet and ProfiNet share the same color string.
		/// </summary>
		public struct Colors
		{
			public const string AsInterface = "#FFFDBE00";
			public const string Ethernet = "#FF05D737";
			public const string ProfiBus = "#FFFF00FF";
			public const string ProfiNet = "#FF05D737";
			public const string Dc24Volt = "#FFFF0000";
			public const string Wireless = "#FF00FFFF";
			public const string Unknown = "#00FFFFFF";
		}
	}
}
