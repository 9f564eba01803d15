/*
 * Keeps the AssemblyCenter roots of a change-set graph and tells whether a product, or one option
 * list value, is flagged for local production at the responsible assembly center.
 * SetAssemblyCenter clears existing AssemblyCenter roots through RemoveAssemblyCenters before
 * adding the new one, and GetAssemblyCenter reads back the first root. Both local-production
 * checks first reject a missing center, an empty ResponsibleAssemblyCenter and the Germany center.
 * They then map the center to a property name with GetFactoryFlag and test option list values with
 * HasFactoryFlag.
 */
namespace Business.ProductDefinition.Extension.Helper
{
    using System;
    using System.Linq;
    using Business.ProductDefinition.Extension.Structure;
    using Cyravex.Business.ProductDefinition.Helper.Ipc;
    using Cyravex.Business.ProductDefinition.Model;
    using Cyravex.Business.ProductDefinition.Model.Structure;

    public static class AssemblyCenterHelper
    {
        #region Public Methods and Operators

        public static AssemblyCenter GetAssemblyCenter(IChangeSetGraph graph)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            // Yields null when the graph holds no AssemblyCenter root; both local-production
            // checks treat a null center as not local.
            return ChangeSetHelper.GetChangeSetRoots<AssemblyCenter>(graph).FirstOrDefault();
        }

        /// <summary>
        /// Maps a responsible center to the name of the option list value property that marks local
        /// production there. Only the China and USA centers are mapped, and any other value
        /// reaching here throws NotImplementedException; the callers filter out empty values and
        /// the Germany center first.
        /// </summary>
        private static string GetFactoryFlag(string responsibleAssemblyCenter)
        {
            switch (responsibleAssemblyCenter)
            {
                case "AssemblyCenter.China":
                    return "FactoryFlagSewc";
                case "AssemblyCenter.Usa":
                    return "FactoryFlagAcus";
                default:
                    throw new NotImplementedException("ResponsibleAssemblyCenter is unknown");
            }
        }

        private static bool HasFactoryFlag(OptionListValue optionListValue, string flag)
        {
            // A flag counts only when the property holds a string, so a missing or non-string
            // value gives false. The string goes through bool.Parse: "True" or "true" gives true,
            // while a string such as "1" throws FormatException instead of returning false.
            return
                optionListValue.GetProperty(flag) is string && bool.Parse(optionListValue.GetProperty(flag) as string);
        }

        /// <summary>
        /// Determines whether the current product is local production.
        /// </summary>
        /// <param name="assemblyCenter">The assembly center.</param>
        /// <param name="structure">The structure.</param>
        /// <returns><c>true</c> if the specified assembly center is local production ipc; otherwise, <c>false</c>.</returns>
        public static bool IsLocalProductionIpc(AssemblyCenter assemblyCenter, IProductDefinitionGraph structure)
        {
            // These cases return here before GetFactoryFlag is reached, because it would throw for
            // each of them.
            if (assemblyCenter == null || string.IsNullOrEmpty(assemblyCenter.ResponsibleAssemblyCenter) || assemblyCenter.ResponsibleAssemblyCenter == "AssemblyCenter.Germany")
            {
                return false;
            }

            var factoryFlag = GetFactoryFlag(assemblyCenter.ResponsibleAssemblyCenter);

            // Scans each configurable IPC component of the selected product type, takes its option
            // list and returns true as soon as any value of that list carries the center's flag.
            // For example, with the China center one value whose FactoryFlagSewc property is
            // "true" is enough.
            foreach (var ipcType in IpcHelper.GetConfigurableIpcComponents(structure, structure.GetSelectedProductType()))
            {
                var parent = IpcHelper.GetOptionListForConfigurableIpcComponent(structure, ipcType);

                // Optionlist
                if (structure.GetOptionListValuesFromOption(parent).Any(optionListValue => HasFactoryFlag(optionListValue, factoryFlag)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether the optionListValue is local production.
        /// </summary>
        /// <param name="assemblyCenter">The assembly center.</param>
        /// <param name="structure">The structure.</param>
        /// <param name="optionListValue">The option list value.</param>
        /// <returns><c>true</c> if the optionlistvalue is local production; otherwise, <c>false</c>.</returns>
        public static bool IsLocalProductionOptionListValue(AssemblyCenter assemblyCenter, IProductDefinitionGraph structure, OptionListValue optionListValue)
        {
            if (assemblyCenter == null || string.IsNullOrEmpty(assemblyCenter.ResponsibleAssemblyCenter) || assemblyCenter.ResponsibleAssemblyCenter == "AssemblyCenter.Germany")
            {
                return false;
            }

            var factoryFlag = GetFactoryFlag(assemblyCenter.ResponsibleAssemblyCenter);

            return HasFactoryFlag(optionListValue, factoryFlag);
        }

        public static void RemoveAssemblyCenters(IChangeSetGraph graph)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            // ToList takes a snapshot, so removing nodes does not alter the sequence being
            // enumerated.
            foreach (var assemblyCenter in ChangeSetHelper.GetChangeSetRoots<AssemblyCenter>(graph).ToList())
            {
                graph.RemoveNode(assemblyCenter);
            }
        }

        public static void SetAssemblyCenter(IChangeSetGraph graph, AssemblyCenter assemblyCenter)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == assemblyCenter)
            {
                throw new ArgumentNullException("assemblyCenter");
            }

            // Existing roots are removed first so that the new center is not added beside an old
            // one.
            RemoveAssemblyCenters(graph);

            ChangeSetHelper.AddChangeSetRoots(graph, assemblyCenter);
        }

        #endregion
    }
}
