/*
 * Groups string constants by feature area in nested structs: change sets, global settings, input
 * element properties, price groups, properties, single prices and texts. Each value spells out its
 * own declaration path, as in TextIds.PriceGroups.RelationChange. Because the values are const,
 * they are copied into calling assemblies at compile time, so changing one means rebuilding those
 * callers.
 */
namespace IpcPromotionTool.Base.IpcPromotionTool.Text
{
    /// <summary>
    /// The struct declares no instance members and only holds the nested constant groups.
    /// </summary>
    public struct TextIds
    {
        #region Structs

        public struct ChangeSet
        {
            #region Fields

            public const string Create = "TextIds.ChangeSet.Create";

            #endregion Fields
        }

        public struct GlobalSettings
        {
            #region Fields

            public const string Change = "TextIds.GlobalSettings.Change";

            public const string Create = "TextIds.GlobalSettings.Create";

            #endregion Fields
        }

        public struct InputElementProperties
        {
            #region Fields

            public const string Create = "TextIds.InputElementProperties.Create";

            #endregion Fields
        }

        public struct PriceGroups
        {
            #region Fields

            public const string Create = "TextIds.PriceGroups.Create";

            public const string Change = "TextIds.PriceGroups.Change";

            public const string RelationChange = "TextIds.PriceGroups.RelationChange";

            #endregion Fields
        }

        public struct Property
        {
            #region Fields

            public const string Change = "TextIds.Property.Change";

            #endregion Fields
        }

        public struct SinglePrice
        {
            #region Fields

            public const string Change = "TextIds.SinglePrice.Change";

            public const string Create = "TextIds.SinglePrice.Create";

            public const string Remove = "TextIds.SinglePrice.Remove";

            #endregion Fields
        }

        public struct Texts
        {
            #region Fields

            public const string Change = "TextIds.Texts.Change";

            #endregion Fields
        }

        #endregion Structs
    }
}
