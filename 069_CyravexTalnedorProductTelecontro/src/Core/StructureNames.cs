/*
 * Gives the fixed node names of the project structure as nested constant groups under the top node
 * named by RootName. Where a nested struct has a Main constant, it holds that node's own name, and
 * the other constants name the entries beneath it. Only compile-time string constants are
 * declared, so nothing runs at startup.
 */
namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core
{
   /// <summary>
   ///    Structure of the project which holds the order/project information
   /// </summary>
   public struct StructureNames
   {
      public const string RootName = "TelecontrolConfigurator";

      /// <summary>
      /// The three antenna groups have no Main constant; their constants name entries only.
      /// </summary>
      public struct AntennaAccessoriesItem
      {
         public const string AccessoryMlfb = "AccessoryMlfb";
      }

      public struct AntennaComponent
      {
         public const string Component = "Component";
         public const string Antennas = "Antennas";
         public const string AntennasVisibility = "AntennasVisibility";
      }

      public struct AntennaItem
      {
         public const string AntennaMlfb = "AntennaMlfb";
         public const string AntennaFactor = "AntennaFactor";
         public const string Accessories = "Accessories";
      }

      public struct NetworkComponents
      {
         public const string Main = "NetworkComponents";
         public const string Tim = "Tim";
         public const string Teleservice = "Teleservice";
         public const string NetworkComponentAntennaItems = "NetworkComponentAntennaItems";
      }

      public struct Result
      {
         public const string Main = "Result";

      }

      /// <summary>
      /// Inside StructureNames, the unqualified name System resolves to this nested struct, so any
      /// reference to the System namespace within this type must be written as global::System.
      /// </summary>
      public struct System
      {
         public const string Main = "System";
         public const string Controller = "Controller";
         public const string AntennaCableProcessor = "AntennaCableProcessor";
         public const string Protocol = "Protocol";
         public const string Redundant = "Redundant";
         public const string NetworkType = "NetworkType";
         public const string RedundantNetworkType = "RedundantNetworkType";
      }
   }
}
