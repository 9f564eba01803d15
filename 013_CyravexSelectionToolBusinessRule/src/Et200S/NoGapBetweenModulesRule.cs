/*
 * Warns when a rack of an ET200S device has an empty slot followed by an occupied one, and can
 * correct this. OnDeviceSelected scans each rack's slots in position order and reports the last
 * empty slot before the first occupied one, with the device as parent. Correct resolves the global
 * solution graph and replugs each following module one position back.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using System;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    /// The rule for an empty slot on the rack.
    /// </summary>
    public class NoGapBetweenModulesRule : BaseDeviceRuleEt200S, IRuleConstraintViolationCorrection
    {

        public NoGapBetweenModulesRule()
        {
            RuleType = "Warning";
        }

        /// <summary>
        /// Throws for a null violation, for an object that is not a Slot, or for a slot whose
        /// source is not a Rack. Otherwise it returns true.
        /// </summary>
        public bool Correct( RuleConstraintViolation violation )
        {
            if( null == violation )
                throw new Exception( "violation is null" );

            var slot = violation.Object as Slot;


            if( null == slot )
                throw new Exception( "object in the violation is not from the type of slot." );

            var deviceGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var rack = slot.Source as Rack;
            if( null == rack )
                throw new Exception( "The rack is null." );

            var slotPositionInRack = slot.SlotPositionInRack;
            var slots = deviceGraph.GetSlots( rack ).ToList();
            // Positions are used as indexes into GetSlot. For a gap at position 2 in a six slot
            // rack, i runs from 2 to 4 and moves the modules at 3, 4 and 5 to 2, 3 and 4, in that
            // order.
            for( int i = slotPositionInRack; i < slots.Count - 1; i++ )
            {
                //get next slot
                var nextSlot = deviceGraph.GetSlot( rack, i + 1 );
                var module = deviceGraph.GetModule( nextSlot );
                if( null != module )
                {
                    var actualSlot = deviceGraph.GetSlot( rack, i );
                    SlotHelper.RePlug( deviceGraph, actualSlot, module );
                }
            }

            return true;
        }

        protected override void OnDeviceSelected( ISolutionGraph deviceGraph )
        {
            var device = GetDevice( deviceGraph );
            foreach( var rack in deviceGraph.GetRacks( device ) )
            {
                // The counter only shows that some empty slot was seen. With slots empty, empty,
                // full, the violation points at the second empty slot.
                var emptyCounter = 0;
                var slots =
                    deviceGraph.GetSlots( rack ).OrderBy( s => s.SlotPositionInRack )
                        .ToList();
                Slot lastEmptySlot = null;
                for( var index = 0; index < slots.Count; index++ )
                {
                    var pluggedCount = SlotHelper.GetArticles( deviceGraph, slots[ index ] ).Count();
                    if( pluggedCount > 0 && emptyCounter > 0 )
                    {
                        ConstraintViolations.Add( new RuleConstraintViolation
                        {
                            Parent = device,
                            Object = lastEmptySlot,
                            Rule = this
                        } );
                        // Ends the scan of this rack after its first gap, so each rack gives at
                        // most one warning while the other racks are still scanned.
                        break;
                    }
                    
                    if( pluggedCount == 0 )
                    {
                        emptyCounter++;
                        lastEmptySlot = slots[ index ];
                    }
                }
            }
        }

        public override bool When()
        {
            if( !base.When() )
            {
                return false;
            }

            return
                IterateDevices( d => "ET200_S" == d.DeviceTypeId );
        }
    }
}
