namespace Cyravex.Base.SelectionTool.Printing
{
    /// <summary>
    /// Enum for defined print publications
    /// </summary>
    public enum PrintTypes
    {
        /// <summary>
        /// Electrical limits of a device as far as known 
        /// (charging of electrical limit values of logical components like interface 
        /// or controller is not performed.
        /// </summary>
        Limits,
        /// <summary>
        /// Details on the electrical limits of a device similar to EMPFDET.EXE.
        /// </summary>
        LimitsDetails,
        /// <summary>
        /// All properties of a device: DeviceType.Properties + Device.Properties
        /// </summary>
        DeviceProperties,
        /// <summary>
        /// All properties of a project (ProjectProperties)
        /// </summary>
        ProjectProperties,
        /// <summary>
        /// Logical potentials of all nodes of a device. 
        /// </summary>
        Potentials,
        /// <summary>
        /// Order list of the solution.
        /// </summary>
        OrderList,
        /// <summary>
        /// modular device shelf
        /// </summary>
        Mdc,
        /// <summary>
        /// modular device cover
        /// </summary>
        DeviceCover,
        /// <summary>
        /// list with slot information and zones of the modular device shelf.
        /// </summary>
        SlotList,
        /// <summary>
        /// The configuration of the feature toggles, printed after all other content.
        /// </summary>
        PrintFeatureToggleConfiguration,
        /// <summary>
        /// device graphics with details
        /// </summary>
        DeviceGraphicsDetails,
        /// <summary>
        /// logical networking graphics
        /// </summary>
        LogicalNetworking,
        /// <summary>
        /// topological networking graphics
        /// </summary>
        TopologicallyNetworking,
        /// <summary>
        /// 24VETHERNET networking graphics
        /// </summary>
        Current24VNetworking,
        /// <summary>
        /// configurator such as DCF, DIG or PRO
        /// </summary>
        Configurator,
        /// <summary>
        /// configuration of the radius for wlan networking
        /// </summary>
        WlanDistanceConfiguration,
        /// <summary>
        /// Comparison of articles.
        /// </summary>
        ArticleComparer,
        /// <summary>
        /// Comparison of devices. The member order sets each underlying integer value, so new
        /// members belong at the end.
        /// </summary>
        DeviceComparer,
        /// <summary>
        /// Comparison table exported as CSV.
        /// </summary>
        CompareCsv,
        /// <summary>
        /// Comparison table exported as PDF.
        /// </summary>
        ComparePdf,
        LogicalNetworkConfigurator,
        PhysicalNetworkConfigurator,
        Dc24VoltConfigurator
    }
}
