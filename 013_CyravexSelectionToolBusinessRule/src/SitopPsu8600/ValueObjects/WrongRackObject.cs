/*
 * Holds a rack together with its device and solution graph as one value. The constructor rejects
 * each null argument with an ArgumentNullException naming that parameter. Because the properties
 * are get-only, a created instance cannot change, and readers need no null checks. The class is
 * internal to its assembly.
 */
namespace Cyravex.SelectionTool.Business.Rules.SitopPsu8600.ValueObjects {
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Annotations;
    using System;
    
    internal class WrongRackObject {

        public WrongRackObject([NotNull] Rack rack, [NotNull] Device device, [NotNull] ISolutionGraph deviceGraph) {
            // The checks run in parameter order, so when several arguments are null the exception
            // names rack first.
            if (rack == null) {
                throw new ArgumentNullException("rack");
            }
            if (device == null) {
                throw new ArgumentNullException("device");
            }
            if (deviceGraph == null) {
                throw new ArgumentNullException("deviceGraph");
            }
            this.Rack = rack;
            this.Device = device;
            this.DeviceGraph = deviceGraph;
        }

        public Device Device { get; }
        public ISolutionGraph DeviceGraph { get; }
        public Rack Rack { get; }
    }
}
