/*
 * Builds a solution graph from a selection-tool XML document by walking its elements with a
 * visitor. Each run clears any earlier graph, errors and stack, then creates a root Solution. Each
 * override reads the object on top of a parent stack, creates the matching child (project, network
 * or device, rack, slot and module, accessory or network interface) and attaches it to the graph
 * through helper classes. Containers are pushed while the base visitor walks their children and
 * popped afterwards, so property elements always land on the innermost open object. Station types
 * that cannot be placed are recorded in Errors.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Xml;
using static Cyravex.SelectionTool.Platform.File.SimaticSelectionToolProtocol;

#endregion

namespace Cyravex.SelectionTool.Platform.File
{
    public class SimaticSelectionToolDeserializer : SimaticSelectionToolXmlVisitor
    {
        #region Constants

        /// <summary>
        /// Module property key read as a boolean in VisitAccessory; when it is true, a module's own
        /// network interfaces are handed over to its accessory and then removed.
        /// </summary>
        public const string ArticleHasNoNetworkPort = "ArticleHasNoNetworkPort";

        #endregion

        #region Fields

        /// <summary>
        /// Created on first use through ErrorsInternal and emptied by Clear at the start of each
        /// run.
        /// </summary>
        private List<ErrorTuple> _errors;

        /// <summary>
        /// Chain of open parents, innermost on top. Every push in a Visit method is matched by a
        /// pop after the base call, so the stack is balanced again once each element is finished.
        /// </summary>
        private readonly Stack<Identifiable> _identifiables = new Stack<Identifiable>();

        /// <summary>
        /// Receives every created object; it is cleared at the start of each run, so it only ever
        /// holds the result of the latest document.
        /// </summary>
        private readonly ISolutionGraph _graph;

        private readonly IProductService _productService;

        #endregion

        #region Konstruktoren/Destruktoren

        public SimaticSelectionToolDeserializer( ISolutionGraph graph, IProductService productService )
        {
            _graph = graph;
            _productService = productService;
        }

        #endregion

        #region Functions

        /// <summary>
        /// The three Deserialize overloads differ only in where the XML comes from; all of them end
        /// in Visit on the root element.
        /// </summary>
        public void Deserialize( Stream stream )
        {
            System.Xml.Linq.XElement root = System.Xml.Linq.XElement.Load( stream );
            Visit( root );
        }

        public void Deserialize( string path )
        {
            System.Xml.Linq.XElement root = System.Xml.Linq.XElement.Load( path );
            Visit( root );
        }

        public void Deserialize( System.Xml.Linq.XElement root )
        {
            Visit( root );
        }

        /// <summary>
        /// Resets all state before anything else, so a deserializer can be reused for several
        /// documents. The root Solution stays on the stack while the base visitor walks the whole
        /// tree, which lets VisitProject find it.
        /// </summary>
        public override void Visit( System.Xml.Linq.XElement element )
        {
            Clear();

            Solution solution = SolutionFactory.CreateSolution( "Solution" );
            _graph.Add( solution );

            _identifiables.Push( solution );
            base.Visit( element );
            _identifiables.Pop();
        }

        /// <summary>
        /// The element text is the order number. Count defaults to 1 and falls back to 1 when it
        /// does not parse, so Count="3" creates three accessories. A count of zero or less creates
        /// none.
        /// </summary>
        public override void VisitAccessory( System.Xml.Linq.XElement element )
        {
            // do not visit acccessories that do not have an order number
            if ( string.IsNullOrEmpty( element.Value ) )
                return;

            System.Xml.Linq.XAttribute automaticCreationAttribute = element.Attribute( "ARTICLE_AUTOMATIC_CREATION" );
            // do not visit automatically created accessories (e.g. cpus or sm)
            if ( automaticCreationAttribute != null )
                return;

            System.Xml.Linq.XAttribute countAttribute = element.Attribute( "Count" );
            int count = 1;
            if ( ( countAttribute != null ) && !int.TryParse( countAttribute.Value, out count ) )
            {
                count = 1;
            }

            // Accessories are attached to a Module or a Device. Under any other parent they are
            // created but never added to the graph.
            Identifiable parent = _identifiables.Peek();

            for ( int i = 0; i < count; i++ )
            {
                Accessory accessory = SolutionFactory.CreateAccessory( element.Value );

                // a module can be an expansion module with ports that can be used by the project developer therefore add all network ports
                if ( parent is Module )
                {
                    Module module = (Module)parent;
                    ArticleHelper.AddAccessory( _graph, module, accessory );
                    SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle( accessory, _graph, _productService );
                    // if the article has no network ports that are used by the project developer then remove the network ports
                    IOrderedEnumerable<NetworkInterface> networkInterfaces = NetworkHelper.GetNetworkInterfaces( _graph, accessory ).OrderBy( np => np.PositionInArticle );
                    // When the module is flagged, its interfaces are paired with the accessory's
                    // interfaces in PositionInArticle order. The first accessory interface takes
                    // the module's first, and so on. Pairing stops as soon as the module runs out:
                    // with two accessory interfaces and one module interface, only the first gets
                    // values.
                    if ( networkInterfaces.Any() )
                    {
                        bool? isMandatoryInterface = module.Properties.GetKeyValueAsBoolean( ArticleHasNoNetworkPort );
                        if ( isMandatoryInterface != null && isMandatoryInterface.Value )
                        {
                            List<NetworkInterface>.Enumerator enumerator = NetworkHelper.GetNetworkInterfaces( _graph, module ).OrderBy( np => np.PositionInArticle ).ToList().GetEnumerator();
                            foreach ( NetworkInterface networkInterface in networkInterfaces )
                            {
                                if ( !enumerator.MoveNext() )
                                {
                                    break;
                                }
                                NetworkInterface moduleNI = enumerator.Current;
                                // Values are copied only from a module interface that is not named
                                // "Dummy" and is connected to a network. Every paired module
                                // interface is removed afterwards, whether or not anything was
                                // copied.
                                if ( moduleNI != null && "Dummy" != moduleNI.Name )
                                {
                                    Network network = NetworkHelper.GetNetwork( _graph, moduleNI );
                                    if ( null != network )
                                    {
                                        networkInterface.Address = moduleNI.Address;
                                        networkInterface.RunningMode = moduleNI.RunningMode;
                                        string subnetMask = moduleNI.SubnetMask;
                                        if ( !string.IsNullOrEmpty( subnetMask ) )
                                        {
                                            // dementsprechende Busse haben kein feste SubnetMask
                                            if ( "Profinet" == networkInterface.NetworkType || "Ethernet" == networkInterface.NetworkType )
                                            {
                                                networkInterface.SubnetMask = subnetMask;
                                            }
                                        }
                                    }
                                }
                                _graph.Remove( moduleNI );
                            }
                        }
                    }
                }
                else
                {
                    if ( parent is Device )
                    {
                        Device device = (Device)parent;
                        DeviceHelper.AddArticle( _graph, device, accessory );
                    }
                }
            }

            base.VisitAccessory( element );
        }

        /// <summary>
        /// Only acts inside a Module. The catalog interfaces come from the product service by the
        /// module's Mlfb, so an MLFB element has to be visited before the Interface element;
        /// otherwise Mlfb is still empty.
        /// </summary>
        public override void VisitInterface( System.Xml.Linq.XElement element )
        {
            Module module = _identifiables.Peek() as Module;
            if ( null == module )
            {
                return;
            }

            string address = element.GetAttributeValue( "Address" );
            string busName = element.GetAttributeValue( "Busname" );
            string operationMode = element.GetAttributeValue( "OperationMode" );
            string subnet = element.GetAttributeValue( "Subnet" );

            List<System.Collections.Generic.KeyValuePair<NetworkInterface, IEnumerable<Port>>> networkInterfacesWithNetworkPorts = _productService.GetNetworkInterfacesWithNetworkPorts( module.Mlfb ).ToList();
            if ( networkInterfacesWithNetworkPorts.Any() )
            {
                bool hasAddressAttribute = !string.IsNullOrEmpty( address );
                List<NetworkInterface> networkInterfaces = NetworkHelper.GetNetworkInterfaces( _graph, module ).ToList();
                // Picks the first catalog interface that is not yet among the module's graph
                // interfaces, so successive Interface elements fill successive catalog interfaces.
                // When every interface is already used, the element changes nothing.
                NetworkInterface networkInterface = ( from network in networkInterfacesWithNetworkPorts select network.Key ).Except( networkInterfaces ).FirstOrDefault();
                if ( null != networkInterface )
                {
                    if ( !string.IsNullOrEmpty( address ) )
                    {
                        networkInterface.Address = address;
                    }
                    if ( !string.IsNullOrEmpty( subnet ) )
                    {
                        // dementsprechende Busse haben kein feste SubnetMask
                        if ( "Profinet" == busName || "Ethernet" == busName )
                        {
                            networkInterface.SubnetMask = subnet;
                        }
                    }
                    // OperationMode is a code that GetRunningMode translates per network type. An
                    // unmapped code leaves the running mode unchanged.
                    if ( null != operationMode )
                    {
                        string runningMode = GetRunningMode( networkInterface.NetworkType, operationMode );
                        if ( !string.IsNullOrEmpty( runningMode ) )
                        {
                            networkInterface.RunningMode = runningMode;
                        }
                    }
                    ArticleHelper.AddNetworkInterfaceAndPorts( _graph, module, networkInterface, null );
                    // The network is found by name among the networks already in the graph, so its
                    // station must come earlier in the document. The interface is connected only
                    // when the element carried a non-empty Address.
                    Network network = ( from n in _graph.GetIdentifiables<Network>() select n ).FirstOrDefault( n => n.Name == busName );
                    if ( null != network && hasAddressAttribute )
                    {
                        NetworkHelper.Connect( _graph, networkInterface, network );
                    }
                }
            }

            base.VisitInterface( element );
        }

        /// <summary>
        /// A module needs a numeric Slot attribute: an empty or missing one skips the element and
        /// all its children. The enclosing object is cast to Rack, so modules are expected only
        /// directly inside a rack.
        /// </summary>
        public override void VisitModule( System.Xml.Linq.XElement element )
        {
            System.Xml.Linq.XAttribute slotAttribute = element.Attribute( "Slot" );
            if ( null == slotAttribute || string.IsNullOrEmpty( slotAttribute.Value ) )
            {
                // stations without slot position are not supported
                return;
            }
            int slotPosition = Convert.ToInt32( slotAttribute.Value );

            Rack rack = (Rack)_identifiables.Peek();
            Module module = SolutionFactory.CreateModule( "0000" );
            // The Mlfb starts empty and is filled in later by VisitMlfb, which runs while this
            // module is on the stack.
            module.Mlfb = "";

            // Reuses an existing slot at this position, so several modules with the same Slot
            // value end up in one slot.
            Slot slot = RackHelper.GetSlot( _graph, rack, s => s.SlotPositionInRack == slotPosition );
            if ( null == slot )
            {
                slot = SolutionFactory.CreateSlot( "Slot", slotPosition );
                slot.Name = string.Empty;
                RackHelper.AddSlot( _graph, rack, slotPosition, slot );
            }
            module.IsOrder = true;
            SlotHelper.AddArticle( _graph, slot, module );

            _identifiables.Push( module );
            base.VisitModule( element );
            _identifiables.Pop();
        }

        /// <summary>
        /// Compares the full XName, so the element must be named exactly MLFB with no namespace;
        /// anything else is ignored along with its children.
        /// </summary>
        public override void VisitMlfb( System.Xml.Linq.XElement element )
        {
            if ( (System.Xml.Linq.XName)"MLFB" != element.Name )
            {
                return;
            }

            Module module = _identifiables.Peek() as Module;
            if ( null == module )
            {
                return;
            }

            module.Mlfb = element.Value;

            base.VisitMlfb( element );
        }

        /// <summary>
        /// A project is only created directly under the Solution. A Project element anywhere else
        /// is skipped together with its children.
        /// </summary>
        public override void VisitProject( System.Xml.Linq.XElement element )
        {
            Solution solution = _identifiables.Peek() as Solution;
            if ( null == solution )
            {
                return;
            }

            Project project = SolutionFactory.CreateProject( "Project" );
            project.Name = "";

            SolutionHelper.AddProject( _graph, solution, project );

            _identifiables.Push( project );
            base.VisitProject( element );
            _identifiables.Pop();
        }

        /// <summary>
        /// Writes the element as a property of whatever object is currently open. Boolean text is
        /// normalized first, so "TRUE" is stored as "True".
        /// </summary>
        public override void VisitPropertyChild( System.Xml.Linq.XElement element )
        {
            Identifiable identifiable = _identifiables.Peek();
            string value = NormalizeBoolean( element.Value );
            SimaticSelectionToolMapper.SetProperty( identifiable, element.Name.LocalName, value );

            base.VisitPropertyChild( element );
        }

        /// <summary>
        /// Racks are created only under a Device and added at position 0. Their name, Mlfb and type
        /// are set afterwards by VisitRackChild.
        /// </summary>
        public override void VisitRack( System.Xml.Linq.XElement element )
        {
            Device device = _identifiables.Peek() as Device;
            if ( null == device )
            {
                return;
            }

            Rack rack = SolutionFactory.CreateRack( "0000" );
            rack.Mlfb = "";

            DeviceHelper.AddRack( _graph, device, rack, 0 );

            _identifiables.Push( rack );
            base.VisitRack( element );
            _identifiables.Pop();
        }

        public override void VisitRackChild( System.Xml.Linq.XElement element )
        {
            Rack rack = _identifiables.Peek() as Rack;
            if ( null == rack )
            {
                return;
            }

            // CentralRack "true" gives a central rack and "false" an extension rack. Text that
            // bool.Parse rejects also falls back to extension.
            switch ( element.Name.LocalName )
            {
                case "CentralRack":
                    try
                    {
                        rack.RackType = bool.Parse( element.Value ) ? "Central" : "Extension";
                    }
                    catch
                    {
                        rack.RackType = "Extension";
                    }
                    break;

                case "NAME":
                    rack.Name = element.Value;
                    break;

                case "MLFB":
                    rack.Mlfb = element.Value;
                    break;
            }

            base.VisitRackChild( element );
        }

        /// <summary>
        /// The STATION_TYP property decides the branch: network station types create a network
        /// under the Solution, and known device types create a device under the Project.
        /// </summary>
        public override void VisitStation( System.Xml.Linq.XElement element )
        {
            Project project = _identifiables.Peek() as Project;
            if ( null == project )
            {
                return;
            }

            bool isVisited = false;

            System.Xml.Linq.XElement stationType = GetProperty( element, "STATION_TYP" );
            if ( SimaticSelectionToolXmlVisitor.Xml.ElementValues.Property.StationType.Network.All.Any( n => n == stationType.Value ) )
            {
                Solution solution = _graph.GetSolution();
                Network network = SolutionFactory.CreateNetwork( SimaticSelectionToolMapper.MapStationType( stationType.Value ) );
                SolutionHelper.AddNetwork( _graph, solution, network );
                _identifiables.Push( network );
                isVisited = true;
            }
            else if ( SimaticSelectionToolXmlVisitor.Xml.ElementValues.Property.StationType.Device.All.Any( dt => dt == stationType.Value ) )
            {
                System.Xml.Linq.XElement nameElement = GetProperty( element, "NAME" );
                // A device type with no entry in the station mappings is neither added nor
                // reported. Nothing is pushed, so its children are skipped.
                if ( SimaticSelectionToolMapper.StationMappings.Any( t => t.Item1 == stationType.Value ) )
                {
                    string name = SimaticSelectionToolMapper.MapStationType( stationType.Value );
                    Device device = SolutionFactory.CreateDevice( null != nameElement ? nameElement.Value : "device", name );
                    SetDefaultDeviceProperty( stationType.Value, device );
                    ProjectHelper.AddDevice( _graph, project, device );
                    _identifiables.Push( device );
                    isVisited = true;
                }
            }
            else
            {
                // An unrecognised station type creates a device only to describe it in the error.
                // That device is never added to the graph, and its children are not visited.
                System.Xml.Linq.XElement nameElement = GetProperty( element, "NAME" );
                string name = "device";
                if ( null != nameElement )
                {
                    name = nameElement.Value;
                }
                string type = SimaticSelectionToolMapper.StationMappings.Any( t => t.Item1 == stationType.Value ) ? SimaticSelectionToolMapper.MapStationType( stationType.Value ) : "S7_400";
                Device device = SolutionFactory.CreateDevice( name, type );
                device.DeviceTypeId = stationType.Value;
                ErrorsInternal.Add( new ErrorTuple( project, device, "SimaticSelectionTool.Error.UnknownDeviceType" ) );
            }

            // Children are walked only when something was pushed, which keeps the push and pop on
            // the parent stack paired.
            if ( isVisited )
            {
                base.VisitStation( element );
                _identifiables.Pop();
            }
        }

        /// <summary>
        /// Called by Visit at the start of every run; calling it directly also empties the caller's
        /// graph.
        /// </summary>
        public void Clear()
        {
            ErrorsInternal.Clear();
            _graph.Clear();
            _identifiables.Clear();
        }

        #endregion

        #region Help methods

        /// <summary>
        /// Translates an operation-mode code for a network type. For example, Profibus with "1"
        /// gives "Slave", and Profinet with "0" gives "IoController". An unknown network type or
        /// code gives an empty string.
        /// </summary>
        private string GetRunningMode( string networkType, string operationMode )
        {
            Dictionary<string, string> modes = new Dictionary<string, string>();
            switch ( networkType )
            {
                case "Ethernet":
                    modes["0"] = "IoController";
                    modes["1"] = "IoDevice";
                    break;
                case "Profibus":
                    modes["0"] = "Master";
                    modes["1"] = "Slave";
                    break;
                case "Profinet":
                    modes["0"] = "IoController";
                    modes["1"] = "IoDevice";
                    break;
            }

            if ( !modes.ContainsKey( operationMode ) )
            {
                return string.Empty;
            }
            return modes[operationMode];
        }

        /// <summary>
        /// Parsable booleans are rewritten in the invariant "True"/"False" form. Any other text,
        /// including null or empty, is returned unchanged.
        /// </summary>
        private static string NormalizeBoolean( string value )
        {
            bool valueAsBool;
            if ( !string.IsNullOrEmpty( value ) && bool.TryParse( value.ToLowerInvariant(), out valueAsBool ) )
            {
                return valueAsBool.ToString( CultureInfo.InvariantCulture );
            }
            return value;
        }

        /// <summary>
        /// Only the S7-400H station type gets a default property: it marks the device as highly
        /// available.
        /// </summary>
        private void SetDefaultDeviceProperty( string stationType, Device device )
        {
            if ( stationType == "S7-400H" )
            {
                device.Properties.SetKeyValue( "HighlyAvailable.Cpu.S7_400H", bool.TrueString );
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the live internal list, so its contents change when the next run clears it.
        /// </summary>
        public IEnumerable<ErrorTuple> Errors
        {
            get
            {
                return ErrorsInternal;
            }
        }

        private IList<ErrorTuple> ErrorsInternal
        {
            get
            {
                // Created lazily, so reading Errors or calling Clear before any run still works on
                // an empty list.
                return _errors ?? ( _errors = new List<ErrorTuple>() );
            }
        }

        #endregion //Properties
    }
}
