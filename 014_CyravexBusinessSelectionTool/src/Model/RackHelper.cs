namespace Cyravex.Business.SelectionTool.Model
{
    using System;

    using System.Collections.Generic;
    using System.Linq;

    using Collections.Generic;

    using Cyravex.Collections.ObjectModel;

    using Graph;

    using Services;

    /// <summary>
    /// description for .NET RackHelper of Cyravex.Business.SelectionTool.Model
    /// </summary>
    public static class RackHelper
    {
        #region Enums

        public enum MoveDirection
        {
            Left,
            Right
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a new <see cref="Slot"/> in <see cref="Rack"/>
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="rack"><see cref="Rack"/>.</param>
        /// <param name="slot"><see cref="Slot"/>.</param>
        public static void AddSlot(this ISolutionGraph graph, Rack rack, params Slot[] slot)
        {
            if (null == graph)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == rack)
            {
                throw new ArgumentNullException("rack");
            }

            if (null == slot)
            {
                throw new ArgumentNullException("slot");
            }

            if (!graph.Exists(rack))
            {
                throw new SolutionGraphException("rack does not exist");
            }

            // New slots are appended after the existing ones, so numbering starts at the current
            // slot count. With three slots at 0..2, passing two new slots gives them positions 3
            // and 4.
            var slotPositionInRack = graph.GetOutgoingEdges(rack).Where(n => "Slot" == n.Type).Cast<Slot>().Count();

            // Each slot gets the next position in array order, so the order of the arguments
            // decides the order in the rack.
            foreach (var item in slot)
            {
                RackHelper.AddSlot(graph, rack, slotPositionInRack, item);
                ++slotPositionInRack;
            }
        }

        /// <summary>
        /// description of AddSlot
        /// </summary>
        /// <param name="graph"> <see cref="ISolutionGraph"/>.</param>
        /// <param name="rack"><see cref="Rack"/>.</param>
        /// <param name="slotPositionInRack">Position of slot in the rack.</param>
        /// <param name="slot"><see cref="Slot"/>.</param>
        public static void AddSlot(this ISolutionGraph graph, Rack rack, int slotPositionInRack, Slot slot)
        {
            if (null == graph)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == rack)
            {
                throw new ArgumentNullException("rack");
            }

            if (null == slot)
            {
                throw new ArgumentNullException("slot");
            }

            // The slot must be new to the graph. Plug is then called without existence checks
            // because the edge was added just before.
            if (graph.Exists(slot))
            {
                throw new SolutionGraphException("slot exists");
            }

            graph.AddEdge(slot);
            // Plug sets source and target to the rack, so a freshly added slot holds no article
            // until something is plugged into it.
            RackHelper.Plug(graph, rack, slot, slotPositionInRack, false);
        }

        /// <summary>
        /// description of AddSlots
        /// </summary>
        /// <param name="graph"> <see cref="ISolutionGraph"/>.</param>
        /// <param name="productService"><see cref="IProductService"/>.</param>
        /// <param name="device"><see cref="Device"/>.</param>
        /// <param name="rack"><see cref="Rack"/>.</param>
        public static void AddSlots(ISolutionGraph graph, IProductService productService, Device device, Rack rack)
        {
            if (null == graph)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == productService)
            {
                throw new ArgumentNullException("productService");
            }

            if (null == device)
            {
                throw new ArgumentNullException("device");
            }

            if (null == rack)
            {
                throw new ArgumentNullException("rack");
            }

            if (!graph.Exists(rack))
            {
                throw new SolutionGraphException("rack does not exist");
            }

            // Racks that already have slots are left untouched, so calling this twice never
            // creates duplicate slots.
            if (RackHelper.GetSlots(graph, rack).Any())
            {
                return;
            }

            var slotTypes = productService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, rack.RackType).ToList();

            if (!slotTypes.Any())
            {
                return;
            }

            // Slot types are sorted by their catalogue position before being appended, so the
            // graph order matches the product data even when the service returns them unsorted.
            foreach (var item in slotTypes.OrderBy(item => item.SlotPositionInRack).Select(SolutionFactory.CreateSlot))
            {
                RackHelper.AddSlot(graph, rack, item);
            }
        }

        /// <summary>
        /// Description of method AddTo.
        /// </summary>
        /// <param name="graph">Graph of type <see cref="T:ISolutionGraph"/>.</param>
        /// <param name="rack">Object of type <see cref="T:Rack"/>.</param>
        /// <param name="rackPositionInDevice"><paramref name="rack"/> position in <paramref name="device"/></param>
        /// <param name="device">Object of type <see cref="T:Device"/>.</param>
        public static Rack AddTo(ISolutionGraph graph, Rack rack, int rackPositionInDevice, Device device)
        {
            if (null == graph)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == rack)
            {
                throw new ArgumentNullException("rack");
            }

            if (null == device)
            {
                throw new ArgumentNullException("device");
            }

            DeviceHelper.AddRack(graph, device, rack, rackPositionInDevice);
            return rack;
        }

        /// <summary>
        /// description of GetAllSlots
        /// </summary>
        /// <param name="graph"> <see cref="ISolutionGraph"/>.</param>
        /// <param name="rack"><see cref="Rack"/>.</param>
        /// <returns>Tuple of <see cref="Slot"/> and SubSlot.</returns>
        public static IEnumerable<Slot> GetAllSlots(ISolutionGraph graph, Rack rack)
        {
            if (null == graph)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == rack)
            {
                throw new ArgumentNullException("rack");
            }

            // Top-level slots come first, followed by the sub-slots of any module plugged into
            // them. Empty slots add no sub-slots.
            var slots = graph.GetOutgoingEdges(rack).Where(n => "Slot" == n.Type).Cast<Slot>().ToList();
            var subSlots = new List<Slot>();
            slots.ForEach(slot =>
            {
                var module = SlotHelper.GetModule(graph, slot);

                if (null == module)
                {
                    return;
                }

                subSlots.AddRange(ArticleHelper.GetSubSlots(graph, module));
            });
            slots.AddRange(subSlots);

            return slots;
        }

        /// <summary>
        /// Returns all plugged modules within a rack
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="rack">The rack.</param>
        /// <returns>
        /// All modules that are plugged into a slot of the rack
        /// </returns>
        public static IEnumerable<Module> GetPluggedModules(this ISolutionGraph graph, Rack rack)
        {
            if (null == graph)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == rack)
            {
                throw new ArgumentNullException("rack");
            }

            // A module that occupies several slots would otherwise be returned once per slot.
            // Distinct reduces it to a single entry.
            return RackHelper.GetSlots(graph, rack)
                                 .Select(slot => new
                                                     {
                                                         slot,
                                                         module = SlotHelper.GetModule(graph, slot)
                                                     })
                                 .Where(a => null != a.module)
                                 .Select(a => a.module)
                                 .Distinct();
        }

        /// <summary>
        /// description of GetRackPosition
        /// </summary>
        /// <param name="rack"><see cref="Rack"/>.</param>
        /// <param name="graph"> <see cref="ISolutionGraph"/>.</param>
        /// <returns>Position of rack in device.</returns>
        public static int GetRackPosition(ISolutionGraph graph, Rack rack)
        {
            if (null == graph)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == rack)
            {
                throw new ArgumentNullException("rack");
            }

            // Returns -1 when the rack has no parent device, when no edge links the two, or when
            // the edge carries no position.
            var device = graph.GetParent<Device>(rack);

            if (null == device)
            {
                return -1;
            }

            var edge = graph.GetEdges(device, rack).FirstOrDefault();
            var position = edge?.Properties.GetKeyValueAsInt32("RackPositionInDevice");

            return null == position ? -1 : (int)position;
        }

        /// <summary>
        /// description of GetSlot
        /// </summary>
        /// <param name="graph"> <see cref="ISolutionGraph"/>.</param>
        /// <param name="rack"><see cref="Rack"/>.</param>
        /// <param name="predicate">Expression.</param>
        /// <returns><see cref="Slot"/>.</returns>
        public static Slot GetSlot(ISolutionGraph graph, Rack rack, Func<Slot, bool> predicate)
        {
            if (null == graph)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == rack)
            {
                throw new ArgumentNullException("rack");
            }

            return RackHelper.GetSlots(graph, rack, predicate).FirstOrDefault();
        }

        /// <summary>
        /// description of GetSlot
        /// </summary>
        /// <param name="graph"> <see cref="ISolutionGraph"/>.</param>
        /// <param name="rack"><see cref="Rack"/>.</param>
        /// <param name="slotPosition">Position of slot.</param>
        /// <returns><see cref="Slot"/>.</returns>
        public static Slot GetSlot(ISolutionGraph graph, Rack rack, int slotPosition)
        {
            if (null == graph)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == rack)
            {
                throw new ArgumentNullException("rack");
            }

            // Returns the first slot whose position matches, or null when no slot has that
            // position.
            return RackHelper.GetSlot(graph, rack, s => s.SlotPositionInRack == slotPosition);
        }

        /// <summary>
        /// description of GetSlots
        /// </summary>
        /// <param name="graph"> <see cref="ISolutionGraph"/>.</param>
        /// <param name="rack"><see cref="Rack"/>.</param>
        /// <returns>list of slot.</returns>
        public static IEnumerable<Slot> GetSlots(this ISolutionGraph graph, Rack rack)
        {
            if (null == graph)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == rack)
            {
                throw new ArgumentNullException("rack");
            }

            return graph.GetOutgoingEdges(rack).Where(n => "Slot" == n.Type).Cast<Slot>();
        }

        /// <summary>
        /// description of GetSlots
        /// </summary>
        /// <param name="graph"> <see cref="ISolutionGraph"/>.</param>
        /// <param name="rack"><see cref="Rack"/>.</param>
        /// <param name="predicate">condition of slot.</param>
        /// <returns>list of slot.</returns>
        public static IEnumerable<Slot> GetSlots(this ISolutionGraph graph, Rack rack, Func<Slot, bool> predicate)
        {
            if (null == predicate)
            {
                throw new ArgumentNullException("predicate");
            }

            return RackHelper.GetSlots(graph, rack).Where(predicate);
        }

        /// <summary>
        /// description of InsertSlot
        /// </summary>
        /// <param name="graph"> <see cref="ISolutionGraph"/>.</param>
        /// <param name="rack"><see cref="Rack"/>.</param>
        /// <param name="slotPositionInRack">Position of slot.</param>
        /// <param name="slot"><see cref="Slot"/>.</param>
        /// <param name="allowDuplicate">set duplicate.</param>
        /// <exception cref="T:ArgumentNullException">Is thrown when at last one of the parameters <paramref name="graph"/>, <paramref name="rack"/> or <paramref name="slot"/> is null.</exception>
        /// <exception cref="T:SolutionGraphException">Is thrown when <paramref name="allowDuplicate"/> is <c>false</c> and <paramref name="slot"/> already exists or when <paramref name="rack"/> does not exist.</exception>
        public static void InsertSlot(this ISolutionGraph graph, Rack rack, int slotPositionInRack, Slot slot, bool allowDuplicate = false)
        {
            if (null == graph)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == rack)
            {
                throw new ArgumentNullException("rack");
            }

            if (null == slot)
            {
                throw new ArgumentNullException("slot");
            }

            // With allowDuplicate set, the only check is whether this very slot instance is
            // already among the graph's slot associations. Without it, any slot the graph reports
            // as existing is rejected.
            if (allowDuplicate)
            {
                if (graph.GetIdentifiableAssociations<Slot>().Any(s => s == slot))
                {
                    throw new SolutionGraphException("slot exists");
                }
            }
            else
            {
                if (graph.Exists(slot))
                {
                    throw new SolutionGraphException("slot exists");
                }
            }

            // Every slot at or after the insertion point is shifted right by one, so the new slot
            // can take the freed position. With slots at 0..3, inserting at 2 moves 2 and 3 to 3
            // and 4.
            var slots = RackHelper.GetSlots(graph, rack).Where(s => s.SlotPositionInRack >= slotPositionInRack).OrderBy(s => s.SlotPositionInRack).ToList();

            // An empty list means the position is past the last slot or the rack has no slots,
            // in which case nothing is shifted and the slot is appended.
            if (slots.Any() && slots.Last().SlotPositionInRack < slotPositionInRack)
            {
                throw new SolutionGraphException("invalid slot position");
            }

            foreach (var item in slots)
            {
                item.SlotPositionInRack += 1;
            }

            // Source and target default to the rack, which represents an empty slot. Values
            // already set by the caller are kept.
            slot.Source = slot.Source ?? rack;
            slot.Target = slot.Target ?? rack;
            slot.SlotPositionInRack = slotPositionInRack;
            graph.AddEdge(slot);
        }

        /// <summary>
        /// description of MoveArticleInSlot
        /// </summary>
        /// <param name="graph"> <see cref="ISolutionGraph"/>.</param>
        /// <param name="rack"><see cref="Rack"/>.</param>
        /// <param name="slot"><see cref="Slot"/>.</param>
        /// <param name="direction">direction of <see cref="MoveDirection"/>.</param>
        public static void MoveArticleInSlot(ISolutionGraph graph, Rack rack, Slot slot, MoveDirection direction)
        {
            // Articles are shifted among slots while the slots themselves stay at their positions.
            // A slot counts as empty when its target is its source.
            var slots = RackHelper.GetSlots(graph, rack).OrderBy(s => s.SlotPositionInRack).ToList();

            if (!slots.Contains(slot))
            {
                return;
            }

            // For a left move, the walk starts one position before the given slot. For a right
            // move, it starts at the given slot itself.
            var slotPosition = direction == MoveDirection.Left ? slot.SlotPositionInRack - 1 : slot.SlotPositionInRack;
            slots = slots.Where(s => s.SlotPositionInRack >= slotPosition).ToList();

            if (direction == MoveDirection.Left)
            {
                // With an article in the left neighbour there is no room to move left, and nothing
                // moves, so that article is not overwritten.
                if (slots.First() != slot && slots.First().Target != slots.First().Source)
                {
                    return;
                }

                Slot preceding = null;

                foreach (var item in slots)
                {
                    // For a left move, if the first slot in the walk is the given slot, there is
                    // no left neighbour and nothing moves. Otherwise every target is pulled one
                    // slot left, and the last slot is emptied below.
                    if (null == preceding)
                    {
                        if (item == slot)
                        {
                            return;
                        }

                        preceding = item;
                    }
                    else
                    {
                        preceding.Target = item.Target;
                        preceding = item;
                    }
                }

                preceding.Target = preceding.Source;
            }
            else
            {
                // With an article in the last slot there is no room to move right, and nothing
                // moves, so no article is pushed out of the rack.
                if (slots.Last().Target != slots.Last().Source)
                {
                    return;
                }

                Article temp = null;

                foreach (var item in slots)
                {
                    // A target that is not an Article, such as the rack itself, becomes null here.
                    // Passing that null on would later set a slot's target to null.
                    var article = item.Target as Article;

                    // For a right move, the first slot in the walk is emptied and every later slot
                    // takes its left neighbour's article. The last slot is empty, so nothing is lost.
                    if (null == temp)
                    {
                        temp = article;
                        item.Target = item.Source;
                    }
                    else
                    {
                        item.Target = temp;
                        temp = article;
                    }
                }
            }
        }

        /// <summary>
        /// description of Plug
        /// </summary>
        /// <param name="graph"> <see cref="ISolutionGraph"/>.</param>
        /// <param name="rack"><see cref="Rack"/>.</param>
        /// <param name="slot"><see cref="Slot"/>.</param>
        /// <param name="slotPositionInRack">position of slot in the rack.</param>
        /// <param name="checkNodeExistence">check node exists in the rack.</param>
        public static void Plug(ISolutionGraph graph, Rack rack, Slot slot, int slotPositionInRack, bool checkNodeExistence)
        {
            if (null == graph)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == rack)
            {
                throw new ArgumentNullException("rack");
            }

            if (null == slot)
            {
                throw new ArgumentNullException("slot");
            }

            // The existence checks are optional so that AddSlot can plug an edge it has just added
            // without querying the graph again.
            if (checkNodeExistence)
            {
                if (!graph.Exists(rack))
                {
                    throw new SolutionGraphException("rack does not exist");
                }

                if (!graph.Exists(slot))
                {
                    throw new SolutionGraphException("slot doesn not exist");
                }
            }

            slot.Source = rack;
            slot.Target = rack;
            slot.SlotPositionInRack = slotPositionInRack;
        }

        /// <summary>
        /// description of RemoveSlot
        /// </summary>
        /// <param name="graph"> <see cref="ISolutionGraph"/>.</param>
        /// <param name="rack"><see cref="Rack"/>.</param>
        /// <param name="slotPositionInRack">Position of slot.</param>
        public static void RemoveSlot(this ISolutionGraph graph, Rack rack, int slotPositionInRack)
        {
            if (null == graph)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == rack)
            {
                throw new ArgumentNullException("rack");
            }

            var slot = RackHelper.GetSlot(graph, rack, slotPositionInRack);

            // When the position matches no slot, a null slot reaches Exists here.
            if (!graph.Exists(slot))
            {
                throw new SolutionGraphException("slot does not exist");
            }

            // The list includes the removed slot itself, which the loop below skips, so only the
            // slots after it move left by one.
            var slots = RackHelper.GetSlots(graph, rack).Where(s => s.SlotPositionInRack >= slotPositionInRack).OrderBy(s => s.SlotPositionInRack).ToList();

            if (slots.Last().SlotPositionInRack < slotPositionInRack)
            {
                throw new SolutionGraphException("invalid slot position");
            }

            graph.Remove(slot);

            foreach (var item in slots)
            {
                if (item == slot)
                {
                    continue;
                }

                item.SlotPositionInRack -= 1;
            }
        }

        /// <summary>
        /// description of RemoveSlot
        /// </summary>
        /// <param name="graph"> <see cref="ISolutionGraph"/>.</param>
        /// <param name="rack"><see cref="Rack"/>.</param>
        /// <param name="slot"><see cref="Slot"/>.</param>
        public static void RemoveSlot(this ISolutionGraph graph, Rack rack, Slot slot)
        {
            if (null == graph)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == rack)
            {
                throw new ArgumentNullException("rack");
            }

            if (null == slot)
            {
                throw new ArgumentNullException("slot");
            }

            if (!graph.Exists(slot))
            {
                throw new SolutionGraphException("slot does not exist");
            }

            // The position is read before removal, and the slots after it are collected first, so
            // that they shift left by one. With slots at 0..4, removing 2 moves 3 and 4 to 2 and
            // 3.
            var targetSlotPosition = slot.SlotPositionInRack;
            var slots = RackHelper.GetSlots(graph, rack).Where(s => s.SlotPositionInRack > targetSlotPosition).OrderBy(s => s.SlotPositionInRack).ToList();

            graph.Remove(slot);

            foreach (var item in slots)
            {
                item.SlotPositionInRack -= 1;
            }
        }

        /// <summary>
        /// remove slots
        /// </summary>
        /// <param name="graph"> <see cref="ISolutionGraph"/>.</param>
        /// <param name="rack"><see cref="Rack"/>.</param>
        /// <param name="slots">list of slot.</param>
        public static void RemoveSlots(this ISolutionGraph graph, Rack rack, IEnumerable<Slot> slots)
        {
            if (null == graph)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == rack)
            {
                throw new ArgumentNullException("rack");
            }

            if (null == slots)
            {
                throw new ArgumentNullException("slots");
            }

            SolutionGraphHelper.Remove(graph, slots);

            // After a bulk removal, positions are compacted so they start at 0 with no gaps. For
            // example, 0, 2, 5 becomes 0, 1, 2. The relative order is kept, and duplicate
            // positions stay duplicates.
            var remainingSlots = RackHelper.GetSlots(graph, rack).OrderBy(s => s.SlotPositionInRack).ToList();

            if (!remainingSlots.Any())
            {
                return;
            }

            {
                // A first slot above 0 is moved down to 0. A negative position is left as it is.
                if (remainingSlots[0].SlotPositionInRack > 0)
                {
                    remainingSlots[0].SlotPositionInRack = 0;
                }

                var previous = remainingSlots[0].SlotPositionInRack;

                foreach (var item in remainingSlots)
                {
                    if (item.SlotPositionInRack > previous + 1)
                    {
                        item.SlotPositionInRack = previous + 1;
                    }

                    previous = item.SlotPositionInRack;
                }
            }
        }

        /// <summary>
        /// description of SetRackPosition
        /// </summary>
        /// <param name="rack"><see cref="Rack"/>.</param>
        /// <param name="rackPosition">Position of rack.</param>
        /// <param name="graph"> <see cref="ISolutionGraph"/>.</param>
        public static void SetRackPosition(ISolutionGraph graph, Rack rack, int rackPosition)
        {
            if (null == graph)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == rack)
            {
                throw new ArgumentNullException("rack");
            }

            // Negative positions are rejected, which keeps -1 free as the "unknown" result of
            // GetRackPosition.
            if (0 > rackPosition)
            {
                throw new Exception("'rackPosition' is less than 0.");
            }

            var device = graph.GetParent<Device>(rack);

            // A rack without a device is left unchanged, and so is one with no edge to its device.
            // No error is raised in either case.
            if (null == device)
            {
                return;
            }

            var edge = graph.GetEdges(device, rack).FirstOrDefault();

            // The position is stored on the device-to-rack edge, which is the same edge and key
            // that GetRackPosition reads.
            edge?.SetProperty("RackPositionInDevice", rackPosition, true);
        }

        #endregion
    }
}
