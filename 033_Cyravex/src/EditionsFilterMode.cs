namespace Cyravex
{
    /// <summary>
    /// Describes the editions filter modes. Defines if editions filter is
    /// used or not.
    /// </summary>
    public enum EditionsFilterMode
    {
        /// <summary>
        /// None is the zero value, so an unset field of this type means no filter.
        /// </summary>
        None,
        Use,

        /// <summary>
        /// Filters by edition, listing the device placeholders of the edition.
        /// </summary>
        DevicePlaceholderByEdition,

        /// <summary>
        /// Filters by edition, listing the devices of the edition.
        /// </summary>
        DeviceByEdition,

        /// <summary>
        /// Takes every edition, the current one and all others.
        /// </summary>
        All,

        /// <summary>
        /// Takes the entries of all editions.
        /// </summary>
        AllEditions,

        /// <summary>
        /// Takes the entries of all public editions.
        /// </summary>
        AllPublicEditions,

        /// <summary>
        /// Takes the entries of the current edition.
        /// </summary>
        ActualEdition,

        /// <summary>
        /// Takes the entries of the current edition; filters where Use does.
        /// </summary>
        CurrentEdition,

        /// <summary>
        /// Takes the entries of the editions of the current project.
        /// </summary>
        ForCurrentProject,

        /// <summary>
        /// Applies the default filtering.
        /// </summary>
        Default,

        /// <summary>
        /// Applies the standard filtering.
        /// </summary>
        Standard,

        /// <summary>
        /// Applies no editions filter.
        /// </summary>
        NoFilter,

        /// <summary>
        /// Applies no editions filter.
        /// </summary>
        NoEditionsFilter,

        /// <summary>
        /// Takes the entries without regard to any edition; filters nothing, as None does.
        /// </summary>
        NoEditions,

        /// <summary>
        /// Shows every entry, hidden or not.
        /// </summary>
        ShowAll,

        /// <summary>
        /// Takes the entries visible in either of both views.
        /// </summary>
        BothVisible,

        /// <summary>
        /// Filters by the global and the device editions.
        /// </summary>
        GlobalAndDevice,

        /// <summary>
        /// Takes only the entries of exactly the editions given.
        /// </summary>
        ExactEditions,

        /// <summary>
        /// Takes the entries of exactly the editions given, with no limit on their number.
        /// </summary>
        ExactUnlimited,

        /// <summary>
        /// Takes only active entries.
        /// </summary>
        Active,

        /// <summary>
        /// Takes active entries and those phasing out.
        /// </summary>
        IncludeActiveAndPhasingOut,

        /// <summary>
        /// Takes only the latest entries.
        /// </summary>
        LatestOnly,

        /// <summary>
        /// Takes only released entries.
        /// </summary>
        Released,

        /// <summary>
        /// Takes only recommended entries.
        /// </summary>
        Recommended,

        /// <summary>
        /// Filters out every entry that is checked out.
        /// </summary>
        FilterAllCheckedOut,

        /// <summary>
        /// Leaves out the SIPLUS entries.
        /// </summary>
        WithoutSiplus,

        /// <summary>
        /// Filters by material texts.
        /// </summary>
        Material,

        /// <summary>
        /// Leaves out referred articles.
        /// </summary>
        NoRefferedArticle,

        /// <summary>
        /// Takes the members of descendant article groups too.
        /// </summary>
        IncludeMembersOfDescendantAG,

        /// <summary>
        /// Takes only the device types that are available.
        /// </summary>
        AllowOnlyAvailableDeviceTypes,

        /// <summary>
        /// Takes only entries produced for stock.
        /// </summary>
        ProductionOnlyForStock,

        /// <summary>
        /// Takes entries in production, in their life cycle, for repair, and for sales only.
        /// </summary>
        ProductionAndLifeCycleAndRepairAndOnlyForSales,

        /// <summary>
        /// Takes only the MLFBs that differ between editions.
        /// </summary>
        OnlyMlfbsWithDifferences,

        /// <summary>
        /// Lists the articles inside and outside the editions alike.
        /// </summary>
        Both,

        /// <summary>
        /// Filters by the editions searched in.
        /// </summary>
        SearchEditions,

        /// <summary>
        /// Only the articles of the current edition.
        /// </summary>
        OnlyActual,

        /// <summary>
        /// Filters by edition, listing the device types of the edition.
        /// </summary>
        DeviceType,

        /// <summary>
        /// Takes only the entries of the supported editions; filters where Use does.
        /// </summary>
        SupportedOnly,

        /// <summary>
        /// Takes only the active versions; filters where Use does.
        /// </summary>
        OnlyActiveVersions,

        /// <summary>
        /// Applies the editions filter; filters where Use does.
        /// </summary>
        ApplyEditionsFilter,

        /// <summary>
        /// Ignores the editions filter, as None.
        /// </summary>
        IgnoreEditionsFilter,

        /// <summary>
        /// Takes every entry available in the database; no editions filter.
        /// </summary>
        AvailableInDatabase,

        /// <summary>
        /// Takes the editions of the current project; filters where Use does.
        /// </summary>
        EditionsOfCurrentProject,

        /// <summary>
        /// Includes every entry; no editions filter.
        /// </summary>
        IncludeAll,

        /// <summary>
        /// Takes the products and the catalogue products alike; no editions filter.
        /// </summary>
        ProductsAndCatalogProducts,

        /// <summary>
        /// Takes what the selection tool offers; filters where Use does.
        /// </summary>
        SelectionTool,

        /// <summary>
        /// The normal filtering; filters where Use does.
        /// </summary>
        Normal,

        /// <summary>
        /// Takes every order number; no editions filter.
        /// </summary>
        AllMlfbs,

        /// <summary>
        /// Includes every entry; no editions filter.
        /// </summary>
        IncludeAllExceptTrash,

        /// <summary>
        /// Resolves only the active entries; filters where Use does.
        /// </summary>
        ResolveActiveOnly,

        /// <summary>
        /// Takes only the released entries.
        /// </summary>
        ReleasedOnly,

        /// <summary>
        /// Takes only the products that are outgoing.
        /// </summary>
        ProductsOutgoingOnly,

        /// <summary>
        /// Takes only the released entries.
        /// </summary>
        OnlyReleased,

        /// <summary>
        /// Ignores the device types the edition hides; its hidden order numbers still apply.
        /// </summary>
        IgnoreDeviceTypes,

        /// <summary>
        /// Takes the editions the user works with; filters where Use does.
        /// </summary>
        UserEditions,

        /// <summary>
        /// Does not filter by editions; no editions filter.
        /// </summary>
        NotFilterEditions
    }
}
