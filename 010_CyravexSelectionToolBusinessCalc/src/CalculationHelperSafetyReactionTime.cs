/*
 * Works out the worst-case safety reaction time for the station that holds a device. It finds the
 * device's CPU, gathers failsafe I/O modules from that device and from devices reached over
 * Ethernet or Profibus networks, and splits them into input and output modules. Per-module
 * runtimes come from an XML resource keyed by the CPU's order number, and reaction times come from
 * product properties. Both public entry points run the same order of steps: GetCpu,
 * GetConnections, GetFailsafeModules (which decides whether a bus time applies), the input/output
 * split, GetReactionTimeXml, then the time arithmetic. CalculateSafetyReactionTime returns one
 * total, while CalculateDetailedLimits returns its parts as separate rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Cyravex.Base.Services.Resources;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.ValueObjects;
using Cyravex.Collections;
using Cyravex.ServiceLocation;
using Cyravex.Units;
using Module = Cyravex.Business.SelectionTool.Model.Module;

namespace Cyravex.SelectionTool.Business.Calculation
{
    public static class CalculationHelperSafetyReactionTime
    {   
        /// <summary>
        /// A null millisecond value that adds nothing to a sum. It is the bus time of central
        /// modules and fills every time field of placeholder items for order numbers with no timing
        /// entry; the shown code never reassigns it.
        /// </summary>
        private static ValueWithUnit _noTime = ValueWithUnit.CreateNull( Unit.MilliSecond );
        /// <summary>
        /// File and folder names passed to IXmlResourceService.GetXmlReader on every load; the data
        /// is reread on each calculation, not cached.
        /// </summary>
        private const string XmlFileName = "SafetyReactionRuntimes.xml";
        private const string XmlFolder = "Other";

        /// <summary>
        /// Adds one row of two null string results, matching the two columns of
        /// CalculateSafetyReactionTime, so callers get a row with no value instead of an empty
        /// table when there is no CPU or no timing data.
        /// </summary>
        private static DataTable AddEmtyValueRow( DataTable table )
        {
            table.Rows.Add( new CalculationResult( ValueWithUnit.CreateNull( Unit.String ) ), new CalculationResult( ValueWithUnit.CreateNull( Unit.String ) ) );

            return table;
        }

        /// <summary>
        /// Builds a three-column table (order number, text id, time) with up to five rows: slowest
        /// input, optional input bus time, CPU runtime, optional output bus time, slowest output.
        /// Unlike CalculateSafetyReactionTime, it returns a table with no rows when the device has
        /// no CPU or the CPU has no timing entry.
        /// </summary>
        public static DataTable CalculateDetailedLimits( ISolutionGraph solutionGraph, Device device )
        {
            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            var columnNames = new [] { "Limits.OrderNumber", "Limits.SafetyReactionTime", "Limits.SafetyReactionTime.Unit" };
            var resultTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns( columnNames.Length, columnNames );
            var cpu = GetCpu( solutionGraph, device );

            if ( null == cpu )
            {
                return resultTable;
            }

            var networkConnectionsDevices = GetConnections( solutionGraph, device ).ToList();
            bool onlyInCentral;
            var inputOutputModules = GetFailsafeModules( solutionGraph, networkConnectionsDevices, device, out onlyInCentral ).ToList();
            // Counts every I/O module on the connected devices, failsafe or not; only this count
            // decides between 2 and 4 ms of bus time.
            var totalCount = GetTotalIoModulesCount( solutionGraph, networkConnectionsDevices );
            var inputModules = GetInputModules( productService, inputOutputModules ).ToList();
            var outputModules = GetOutputModules( productService, inputOutputModules ).ToList();

            var timeData = GetReactionTimeXml();

            // The timing dictionary is keyed by CPU order number taken from XML element names, so
            // a CPU missing from the file gives no rows.
            if ( !timeData.ContainsKey( cpu.Mlfb ) )
            {
                return resultTable;
            }

            var fetchedData = timeData[ cpu.Mlfb ];

            var localizedBusTime = ValueWithUnit.Create( "Limits.SafetyReactionTime.Bustime", Unit.String );
            // Null when every failsafe I/O module sits in the central device; otherwise 2 or 4 ms
            // depending on totalCount.
            var busTime = GetBusTime( totalCount, onlyInCentral);

            // This list first holds the remote (non-central) inputs with bus
            // time, and the central ones are appended after.
            var inputSafetyReactionItems = GetSafetyReactionItems( inputModules.Where( module => !module.IsCentral ).ToList(), fetchedData, busTime, false ).ToList();
            // Remote items carry the bus time and IsCentral false, while the central ones appended
            // below carry _noTime and IsCentral true.
            var outputSafetyReactionItems = GetSafetyReactionItems( outputModules.Where( module => !module.IsCentral ).ToList(), fetchedData, busTime, false ).ToList();

            inputSafetyReactionItems.AddRange( GetSafetyReactionItems( inputModules.Where( module => module.IsCentral ).ToList(), fetchedData, _noTime, true ) );
            outputSafetyReactionItems.AddRange( GetSafetyReactionItems( outputModules.Where( module => module.IsCentral ).ToList(), fetchedData, _noTime, true ) );

            var localeCpuRuntimeString = ValueWithUnit.Create( "Limits.SafetyReactionTime.CpuRuntime", Unit.String );
            // CPU runtime is derived from all input and output items together, not only the
            // slowest ones.
            var totalCpuRuntime = CalculateTotalCpuRuntime( inputSafetyReactionItems, outputSafetyReactionItems, cpu.Mlfb );

            var localizedInputString = ValueWithUnit.Create( "Limits.SafetyReactionTime.MaxInput", Unit.String );
            // DefaultIfEmpty gives Max one element when there are no inputs; the null seconds
            // value then matches no item, so FirstOrDefault yields null and the row shows a null
            // time and an empty order number.
            var maxActualInputTime = inputSafetyReactionItems.Select( x => x.ActualInputReactionTime ).DefaultIfEmpty( ValueWithUnit.CreateNull( Unit.Second ) ).Max();
            // On a tie the first match wins, and because remote items were added first, a remote
            // module is preferred over a central one with the same time.
            var safetyReactionItemInput = inputSafetyReactionItems.FirstOrDefault( x => x.ActualInputReactionTime == maxActualInputTime );
            // The row shows the item's ReactionTimeInput, which is not necessarily the
            // ActualInputReactionTime used to pick it.
            var timeInput = safetyReactionItemInput?.ReactionTimeInput.AsUnit( Unit.MilliSecond ) ?? ValueWithUnit.CreateNull( Unit.MilliSecond );
            // True only when an item was found and it is remote; a null item compares as false, so
            // no bus time row appears for missing inputs.
            var inputAdditionalBusTime = safetyReactionItemInput?.IsCentral == false;
            var mlfbInput = safetyReactionItemInput?.Mlfb ?? string.Empty;
            
            var localizedOutput = ValueWithUnit.Create( "Limits.SafetyReactionTime.MaxOutput", Unit.String );
            var maxActualOutputTime = outputSafetyReactionItems.Select( x => x.ActualOutputReactionTime ).DefaultIfEmpty( ValueWithUnit.CreateNull( Unit.Second ) ).Max();
            var safetyReactionItemOutput = outputSafetyReactionItems.FirstOrDefault( x => x.ActualOutputReactionTime == maxActualOutputTime );
            var timeOutput = safetyReactionItemOutput?.ReactionTimeOutput.AsUnit( Unit.MilliSecond ) ?? ValueWithUnit.CreateNull( Unit.MilliSecond );
            var outputAdditionalBusTime = safetyReactionItemOutput?.IsCentral == false;
            var mlfbOutput = safetyReactionItemOutput?.Mlfb ?? string.Empty;

            // Column order is order number, text id flagged with IsTextId, then value; the later
            // rows keep the same layout.
            resultTable.Rows.Add( 
                new CalculationResult( ValueWithUnit.Create( mlfbInput, Unit.String ) ), 
                new CalculationResult( localizedInputString ) { IsTextId = true },
                new CalculationResult( timeInput ) );

            // A bus time row needs both a non-null bus time (some remote failsafe module exists)
            // and a remote module as the slowest input; the output side below uses the same rule.
            if ( !busTime.IsNull && inputAdditionalBusTime)
            {
                resultTable.Rows.Add( 
                    new CalculationResult( ValueWithUnit.CreateNull( Unit.String ) ),
                    new CalculationResult( localizedBusTime ) { IsTextId = true },
                    new CalculationResult( busTime ) );
            }

            resultTable.Rows.Add( 
                new CalculationResult( ValueWithUnit.Create( cpu.Mlfb, Unit.String ) ),
                new CalculationResult( localeCpuRuntimeString ) { IsTextId = true },
                new CalculationResult( totalCpuRuntime ) );

            if ( !busTime.IsNull && outputAdditionalBusTime)
            {
                resultTable.Rows.Add( 
                    new CalculationResult( ValueWithUnit.CreateNull( Unit.String ) ),
                    new CalculationResult( localizedBusTime ) { IsTextId = true },
                    new CalculationResult( busTime ) );
            }

            resultTable.Rows.Add( 
                new CalculationResult( ValueWithUnit.Create( mlfbOutput, Unit.String ) ),
                new CalculationResult( localizedOutput ) { IsTextId = true },
                new CalculationResult( timeOutput ) );

            return resultTable;
        }

        /// <summary>
        /// Sums, over each connected device, the modules plugged in its racks that belong to any
        /// InputOutputModules group; for example devices with 120 and 200 such modules give 320,
        /// which selects 4 ms of bus time.
        /// </summary>
        private static int GetTotalIoModulesCount( ISolutionGraph solutionGraph, List<Device> networkConnectionsDevices )
        {
            var productService = ServiceLocator.Current.GetInstance<IProductService>();

            return networkConnectionsDevices.Select( device => DeviceHelper.GetModulesPluggedInRacks( solutionGraph, device ).ToList() ).Select( modules => GetIoModulesCount( productService, modules ) ).Sum();
        }
        /// <summary>
        /// A module counts once if any of its group names is in ArticleGroup.InputOutputModules,
        /// however many groups match.
        /// </summary>
        private static int GetIoModulesCount( IProductService productService, List<Module> allDeviceModules )
        {
            var ioModules = new List<Module>();

            foreach ( var module in allDeviceModules )
            {
                if ( productService.GetArticleGroupNames( module.Mlfb ).ToList().Intersect( ArticleGroup.InputOutputModules ).Any() )
                {
                    ioModules.Add( module );
                }
            }

            return ioModules.Count;
        }

        /// <summary>
        /// Returns a two-column table with one row: the TotalMax text id and the value from
        /// CalculateTotalTime. When there is no CPU or no timing entry for it, the row holds null
        /// values instead.
        /// </summary>
        public static DataTable CalculateSafetyReactionTime( ISolutionGraph solutionGraph, IProductService productService, Device device )
        {
            var columnNames = new[] { "Limits.SafetyReactionTime", "Limits.SafetyReactionTime.Unit" };
            var resultTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns( columnNames.Length, columnNames );

            var cpu = GetCpu( solutionGraph, device );
            if ( null == cpu )
            {
                return AddEmtyValueRow( resultTable );
            }

            var networkConnectionsDevices = GetConnections( solutionGraph, device ).ToList();
            bool onlyInCentral;
            var inputOutputModules = GetFailsafeModules( solutionGraph, networkConnectionsDevices, device, out onlyInCentral ).ToList();
            var totalCount = GetTotalIoModulesCount( solutionGraph, networkConnectionsDevices );

            var inputModules = GetInputModules( productService, inputOutputModules );
            var outputModules = GetOutputModules( productService, inputOutputModules );

            var reactionTimeData = GetReactionTimeXml();

            if ( !reactionTimeData.ContainsKey( cpu.Mlfb ) )
            {
                return AddEmtyValueRow( resultTable );
            }

            var reactionTimeItems = reactionTimeData[ cpu.Mlfb ];

            resultTable.Rows.Add(
                new CalculationResult( ValueWithUnit.Create( "Limits.SafetyReactionTime.TotalMax", Unit.String ) ) { IsTextId = true },
                new CalculationResult( CalculateTotalTime( cpu, inputModules.ToList(), outputModules.ToList(), reactionTimeItems, totalCount, onlyInCentral ) ) );

            return resultTable;
        }

        /// <summary>
        /// Adds the input runtimes of all input items and the output runtimes of all output items,
        /// doubles the sum, adds the CPU's RttCpuBaseLoad property, applies Ceiling in milliseconds
        /// and doubles again. For example 300 µs plus 200 µs gives 500 µs, doubled is 1 ms, plus a
        /// 2.3 ms base load is 3.3 ms, raised to 4 ms, doubled to 8 ms.
        /// </summary>
        private static ValueWithUnit CalculateTotalCpuRuntime( List<SafetyReactionItem> inputSafetyReactionItems, List<SafetyReactionItem> outputSafetyReactionItems, string cpuMlfb )
        {
            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            // DefaultIfEmpty keeps Sum from running on an empty sequence when a side has no
            // modules.
            var sumInputTime = inputSafetyReactionItems.Select( x => x.RuntimeInput ).DefaultIfEmpty( ValueWithUnit.CreateNull( Unit.Second ) ).Sum();
            var sumOutputTime = outputSafetyReactionItems.Select( x => x.RuntimeOutput ).DefaultIfEmpty( ValueWithUnit.CreateNull( Unit.Second ) ).Sum();

            var baseLoad = productService.GetArticlePropertyValue( cpuMlfb, "RttCpuBaseLoad" );

            return ( ( ( ( sumInputTime + sumOutputTime ) * 2.As( Unit.Number ) ).AsUnit( Unit.MilliSecond ) + baseLoad ).AsUnit( Unit.MilliSecond ).Ceiling().AsUnit( Unit.MilliSecond ) ) * 2.As( Unit.Number );
        }
        
        /// <summary>
        /// Calculates the total time
        /// </summary>
        public static ValueWithUnit CalculateTotalTime( Article cpu, List<SafetyReactionModule> inputModules, List<SafetyReactionModule> outputModules, List<SafetyReactionItem> timeData, int totalModuleCOunt, bool onlyInCentral )
        {
            // Same selection as CalculateDetailedLimits but returns the sum of its rows: CPU
            // runtime, bus time for each side whose slowest module is remote, and the chosen input
            // and output reaction times. For example 8 ms CPU, 2 ms bus on both sides, 10 ms input
            // and 5 ms output give 27 ms.
            var busTime = GetBusTime( totalModuleCOunt, onlyInCentral );

            var safetyReactionItemsInputRemoteIO = GetSafetyReactionItems( inputModules.Where( module => !module.IsCentral ).ToList(), timeData, busTime, false ).ToList();
            var safetyReactionItemsOutputRemoteIO = GetSafetyReactionItems( outputModules.Where( module => !module.IsCentral ).ToList(), timeData, busTime, false ).ToList();
            
            safetyReactionItemsInputRemoteIO.AddRange( GetSafetyReactionItems( inputModules.Where( module => module.IsCentral ).ToList(), timeData, _noTime, true ) );
            safetyReactionItemsOutputRemoteIO.AddRange( GetSafetyReactionItems( outputModules.Where( module => module.IsCentral ).ToList(), timeData, _noTime, true ) );

            var cpuRuntime = CalculateTotalCpuRuntime( safetyReactionItemsInputRemoteIO, safetyReactionItemsOutputRemoteIO, cpu.Mlfb );

            var maxActualInputTime = safetyReactionItemsInputRemoteIO.Select( x => x.ActualInputReactionTime ).DefaultIfEmpty( ValueWithUnit.CreateNull( Unit.Second ) ).Max();
            var safetyReactionItemInput = safetyReactionItemsInputRemoteIO.FirstOrDefault( x => x.ActualInputReactionTime == maxActualInputTime );
            var timeInput = safetyReactionItemInput?.ReactionTimeInput.AsUnit( Unit.MilliSecond ) ?? ValueWithUnit.CreateNull( Unit.MilliSecond );
            var inputAdditionalBusTime = safetyReactionItemInput?.IsCentral == false;

            var maxActualOutputTime = safetyReactionItemsOutputRemoteIO.Select( x => x.ActualOutputReactionTime ).DefaultIfEmpty( ValueWithUnit.CreateNull( Unit.Second ) ).Max();
            var safetyReactionItemOutput = safetyReactionItemsOutputRemoteIO.FirstOrDefault( x => x.ActualOutputReactionTime == maxActualOutputTime );
            var timeOutput = safetyReactionItemOutput?.ReactionTimeOutput.AsUnit( Unit.MilliSecond ) ?? ValueWithUnit.CreateNull( Unit.MilliSecond );
            var outputAdditionalBusTime = safetyReactionItemOutput?.IsCentral == false;
            
            // The bus time is added once per side only when that side's chosen item is remote; a
            // central or missing item contributes _noTime.
            return ( cpuRuntime + ( inputAdditionalBusTime ? busTime : _noTime ) + ( outputAdditionalBusTime ? busTime : _noTime ) + timeOutput + timeInput ).AsUnit( Unit.MilliSecond );
        }

        /// <summary>
        /// With no remote failsafe modules there is no bus time. Otherwise up to 300 I/O modules
        /// give 2 ms and more give 4 ms, so 300 gives 2 ms and 301 gives 4 ms.
        /// </summary>
        private static ValueWithUnit GetBusTime( int totalModuleCount, bool onlyInCentral )
        {
            var busTime = ValueWithUnit.CreateNull( Unit.MilliSecond );

            if ( !onlyInCentral )
            {
                busTime = ValueWithUnit.Create( totalModuleCount <= 300 ? 2 : 4, Unit.MilliSecond );
            }

            return busTime;
        }

        /// <summary>
        /// Collects the devices on the Ethernet and Profibus networks attached to the device's
        /// interfaces, each device at most once. When none are found, the device itself is returned
        /// so its own modules are still examined.
        /// </summary>
        public static IEnumerable<Device> GetConnections( ISolutionGraph solutionGraph, Device identifiable )
        {
            var devicesInNetworks = new List<Device>();
            var interfaces = NetworkHelper.GetNetworkInterfaces( solutionGraph, identifiable );

            foreach ( var networkInterface in interfaces )
            {
                var network = NetworkHelper.GetNetwork( solutionGraph, networkInterface );

                // An interface that is not attached to a network adds no devices.
                if ( null == network )
                {
                    continue;
                }

                var networkType = GraphPropertiesHelper.GetStringPropery( network, "NetworkType" );

                // only for ethernet and profibus, profinet only online relevant
                if ( networkType == "Ethernet" || networkType == "Profibus" )
                {
                    // A connected device that shares several networks with this device is added
                    // only once, so its modules are counted and listed once.
                    devicesInNetworks.AddRange( NetworkHelper.GetConnectedDevices( solutionGraph, network ).Where( connected => !devicesInNetworks.Contains( connected ) ).ToList() );
                }
            }

            // This fallback also applies when the device has networks but none of them is Ethernet
            // or Profibus.
            if ( !devicesInNetworks.Any() )
            {
                devicesInNetworks.Add( identifiable );
            }

            return devicesInNetworks;
        }

        /// <summary>
        /// Returns the first article plugged in the device's racks that belongs to the Cpu or
        /// ImWithCpu group, or null when there is none; both entry points stop early on null.
        /// </summary>
        public static Article GetCpu( ISolutionGraph solutionGraph, Device device )
        {
            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            var articlesInRacks = DeviceHelper.GetArticlesPluggedInRacks( solutionGraph, device ).ToList();

            return articlesInRacks.FirstOrDefault( x => productService.IsMemberOfArticleGroup( x.Mlfb, "Cpu" ) || productService.IsMemberOfArticleGroup( x.Mlfb, "ImWithCpu" ) );
        }

        /// <summary>
        /// Filters for failsafe input/output modules
        /// </summary>
        private static IEnumerable<Module> GetFailsafeIoModules( IProductService productService, IEnumerable<Module> modules )
        {
            // A module is kept only when it belongs to an I/O group and to the Failsafe group;
            // modules that match only one of the two are dropped.
            var foundModules = new List<Module>();

            foreach ( var module in modules )
            {          
                // if its not ProfiSafe then skip the module
                if (productService.GetArticleGroupNames( module.Mlfb ).ToList().Intersect( ArticleGroup.InputOutputModules ).Any()
                    && productService.IsMemberOfArticleGroup( module.Mlfb, "Failsafe" ) )
                {
                    foundModules.Add( module );
                }
            }

            return foundModules;
        }

        /// <summary>
        /// Wraps each failsafe I/O module of every given device in a SafetyReactionModule with its
        /// order number and whether its device equals centralDevice. onlyInCentral starts true and
        /// becomes false once any other device contributes at least one such module, and never
        /// turns back to true.
        /// </summary>
        public static IEnumerable<SafetyReactionModule> GetFailsafeModules( ISolutionGraph solutionGraph, IEnumerable<Device> networkConnectionsDevices, Device centralDevice, out bool onlyInCentral )
        {
            onlyInCentral = true;

            var inputOutputModules = new List<SafetyReactionModule>();
            var productService = ServiceLocator.Current.GetInstance<IProductService>();

            foreach ( var device in networkConnectionsDevices )
            {
                var isCentral = device == centralDevice;

                var modules = DeviceHelper.GetModulesPluggedInRacks( solutionGraph, device ).ToList();

                var stationModules = GetFailsafeIoModules( productService, modules ).ToList();

                var moduleMlfbs = new List<SafetyReactionModule>();

                foreach ( var module in stationModules )
                {
                    moduleMlfbs.Add( new SafetyReactionModule( module.Mlfb, isCentral ) );
                }

                if ( onlyInCentral && stationModules.Any() && device != centralDevice )
                {
                    onlyInCentral = false;
                }

                inputOutputModules.AddRange( moduleMlfbs );
            }

            return inputOutputModules;
        }

        public static IEnumerable<SafetyReactionModule> GetInputModules( IProductService productService, IEnumerable<SafetyReactionModule> modules )
        {
            var inputModules = new List<SafetyReactionModule>();

            foreach ( var module in modules )
            {
                // skip if no input module
                var modulePropertyGroups = productService.GetArticleGroupNames( module.ModuleMlfb ).ToList();
                // A module in both an input group and the Cpu group is excluded, so a CPU with
                // onboard I/O is not timed as an input module; a module in both input and output
                // groups also appears in the output list.
                if (!modulePropertyGroups.Intersect( ArticleGroup.InputModules ).Any() || modulePropertyGroups.Contains("Cpu"))
                {
                    continue;
                }

                inputModules.Add( module );
            }

            return inputModules;
        }

        public static IEnumerable<SafetyReactionModule> GetOutputModules( IProductService productService, IEnumerable<SafetyReactionModule> modules )
        {
            var outputModules = new List<SafetyReactionModule>();

            foreach ( var module in modules )
            {
                // skip if no output module
                var modulePropertyGroups = productService.GetArticleGroupNames( module.ModuleMlfb ).ToList();
                // Same rule as GetInputModules, applied to output groups.
                if ( !modulePropertyGroups.Intersect( ArticleGroup.OutputModules ).Any() || modulePropertyGroups.Contains("Cpu"))
                {
                    continue;
                }

                outputModules.Add( module );
            }

            return outputModules;
        }

        /// <summary>
        /// Loads the timing file into a dictionary from CPU order number to its module entries. A
        /// missing reader throws at once. LoadData runs on a task and the call blocks on Wait, so
        /// the method returns only after loading; an exception from LoadData surfaces as an
        /// AggregateException from Wait.
        /// </summary>
        public static Dictionary<string, List<SafetyReactionItem>> GetReactionTimeXml()
        {
            var resourceService = ServiceLocator.Current.GetInstance<IXmlResourceService>();
            var result = new Dictionary<string, List<SafetyReactionItem>>();

            var reader = resourceService.GetXmlReader( XmlFileName, XmlFolder );

            if ( reader == null )
            {
                throw new Exception( "No " + XmlFileName + " found." );
            }

            var task = Task.Factory.StartNew( () => LoadData( reader ) );

            task.ContinueWith( taskResult =>
            {
                if ( taskResult == null )
                {
                    return;
                }

                result = taskResult.Result;
            } ).Wait();

            return result;
        }

        /// <summary>
        /// Produces exactly one item per module, in module order. Each module takes the first
        /// timing entry with its order number, so a module plugged twice is counted twice in the
        /// runtime sums. A module without an entry becomes a placeholder whose times are all
        /// _noTime.
        /// </summary>
        private static IEnumerable<SafetyReactionItem> GetSafetyReactionItems( IEnumerable<SafetyReactionModule> modules, IEnumerable<SafetyReactionItem> timeData, ValueWithUnit busTime, bool isCentral )
        {
            // convert to list for faster use
            var safetyReactionItems = timeData as IList<SafetyReactionItem> ?? timeData.ToList();

            return modules.Select( module => module.ModuleMlfb ).Select( mlfb => safetyReactionItems.FirstOrDefault( td => td.Mlfb == mlfb ) ).ToList().Select( safetyReactionItem => CreateNewSafetyReactionItem( safetyReactionItem, busTime, isCentral ) ).ToList();
        }

        /// <summary>
        /// Creates a new item carrying the looked-up times plus the caller's IsCentral flag and bus
        /// time, leaving the entry in the loaded data unchanged. A null entry yields an item named
        /// MlfbNotFound with every time set to _noTime and IsCentral and BusTime left unset.
        /// </summary>
        private static SafetyReactionItem CreateNewSafetyReactionItem( SafetyReactionItem sri, ValueWithUnit busTime, bool isCentral )
        {
            if ( sri == null )
            {
                return new SafetyReactionItem( "MlfbNotFound", _noTime, _noTime, _noTime, _noTime );
            }

            return new SafetyReactionItem( sri.Mlfb, sri.ReactionTimeInput, sri.ReactionTimeOutput, sri.RuntimeInput, sri.RuntimeOutput )
            {
                IsCentral = isCentral,
                BusTime = busTime
            };
        }

        /// <summary>
        /// Each child of the root element is one CPU and each of its children one module. Both
        /// names drop their first character to form the order numbers. The in and out attributes
        /// are read as microseconds, while the reaction times come from the module's product
        /// properties. Two CPU elements with the same name make Dictionary.Add throw.
        /// </summary>
        private static Dictionary<string, List<SafetyReactionItem>> LoadData( XmlReader reader )
        {     
            if ( reader == null )
            {
                throw new ArgumentNullException( "reader" );
            }

            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            var doc = XElement.Load( reader );
            var result = new Dictionary<string, List<SafetyReactionItem>>();

            foreach ( var coll in doc.Elements() )
            {
                var cpuKey = coll.Name.LocalName.Substring( 1 );
                var safetyReactionItems = new List<SafetyReactionItem>();

                foreach ( var item in coll.Elements() )
                {
                    var mlfb = item.Name.LocalName.Substring( 1 );
                    var runtimeInput = ValueWithUnit.Create( item.Attribute( "in" )?.Value, Unit.MicroSecond );
                    var runtimeOutput = ValueWithUnit.Create( item.Attribute( "out" )?.Value, Unit.MicroSecond );

                    var reactionTimeInput = productService.GetArticlePropertyValue( mlfb, "ReactionTimeInput" );
                    var reactionTimeOutput = productService.GetArticlePropertyValue( mlfb, "ReactionTimeOutput" );

                    safetyReactionItems.Add( new SafetyReactionItem( mlfb, reactionTimeInput, reactionTimeOutput, runtimeInput, runtimeOutput ) );
                }

                result.Add( cpuKey, safetyReactionItems );
            }

            return result;
        }
    }
}
