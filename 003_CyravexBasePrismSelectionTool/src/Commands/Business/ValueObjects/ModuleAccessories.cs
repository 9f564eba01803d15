/*
 * Mutable struct that bundles a target module with the accessory Mlfbs, graph path values and
 * string properties to apply to it. A default instance has all four members null.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects
{
    public struct ModuleAccessories
    {
        #region properties

        public IEnumerable<string> Accessories { get; set; }
        public IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GraphPathValues { get; set; }
        public Dictionary<string, string> Properties { get; set; }
        public Module Target { get; set; }
        #endregion
    }
}
