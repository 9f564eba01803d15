namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IoLinkConfigurator.ValueObjects
{
    /// <summary>
    /// Class which contains port infos of an io link device
    /// </summary>
    public class IoLinkPortInfos
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IoLinkPortInfos" /> class.
        /// </summary>
        /// <param name="deviceInRackPort">The device in rack port.</param>
        /// <param name="ioLinkListPort">The io link list port.</param>
        /// <param name="ioLinkItemPort">The io link item port.</param>
        public IoLinkPortInfos(int deviceInRackPort, int ioLinkListPort, int ioLinkItemPort)
        {
            // The constructor order is rack, list, item, while the properties are declared rack,
            // item, list; ToString uses rack.list.item.
            DeviceInRackPort = deviceInRackPort;
            IoLinkListPort = ioLinkListPort;
            IoLinkItemPort = ioLinkItemPort;
        }

        /// <summary>
        /// Gets the first port number
        /// </summary>
        public int DeviceInRackPort { get; }

        /// <summary>
        /// Gets the second port number 
        /// </summary>
        public int IoLinkItemPort { get; }

        /// <summary>
        /// Gets the third port number.
        /// </summary>
        public int IoLinkListPort { get; }

        /// <summary>
        /// Determines whether this instance is the tuple first io link list.
        /// </summary>
        /// <returns>True or false.</returns>
        public bool IsFirstInIoLinkList()
        {
            // True for list port 0 and also for any negative value.
            return IoLinkListPort < 1;
        }

        /// <summary>
        /// The tuple as string by ToString override
        /// </summary>
        /// <returns>A ToString string.</returns>
        public override string ToString()
        {
            // Example: rack 2, list 0, item 3 gives "2.0.3".
            return DeviceInRackPort + "." + IoLinkListPort + "." + IoLinkItemPort;
        }
    }
}
