using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Cyravex.Collections.ObjectModel;
using Cyravex.ComponentModel;
using Cyravex.Undo;

namespace Cyravex.Graph
{
    /// <summary>
    /// Makes the undo patches of a graph from what <see cref="GraphRecordingStrategy"/> records:
    /// { node or edge, Add or Remove } gives a patch that adds or removes it again, and
    /// { element, change args } a patch that puts the changed property back or forth.
    /// </summary>
    public class GraphPatchFactory : AbstractPatchFactory<IGraph>
    {
        public override AbstractPatch<IGraph> CreatePatch(IGraph patchValue)
        {
            return new Patch<IGraph, object, object>(patchValue);
        }

        public override AbstractPatch<IGraph> CreatePatch<TLocation, TActionValue>(AbstractPatch<IGraph> parent, TLocation location, PatchFactoryAction action, TActionValue actionValue)
        {
            var recorded = (actionValue as IEnumerable<object>)?.ToList();
            if (null == recorded || 2 > recorded.Count)
            {
                throw new ArgumentException("actionValue is not a recorded object");
            }

            var add = new ElementAction(true);
            var remove = new ElementAction(false);
            if (recorded[1] is NotifyCollectionChangedAction)
            {
                // The redo repeats the recorded action, the undo does the opposite.
                var isRemove = PatchFactoryAction.Remove == action;
                var edge = recorded[0] as IEdge;
                if (null != edge)
                {
                    return new Patch<IGraph, object, IEdge>(parent, location, edge, isRemove ? remove : add, isRemove ? add : remove);
                }

                var node = recorded[0] as INode;
                if (null != node)
                {
                    return new Patch<IGraph, object, IGraphElement>(parent, location, node, isRemove ? remove : add, isRemove ? add : remove);
                }
            }

            var args = recorded[1] as ObjectChangedEventArgs;
            if (null != args && null != recorded[0])
            {
                var change = new Change(recorded[0], args);
                var element = recorded[0] as IGraphElement;
                if (null != element)
                {
                    return new Patch<IGraph, object, IGraphElement>(parent, change, element, new ChangeAction(true), new ChangeAction(false));
                }

                return new Patch<IGraph, object, object>(parent, change, recorded[0], new ChangeAction(true), new ChangeAction(false));
            }

            throw new GraphException("invalid recorded object");
        }

        /// <summary>
        /// Adds the node or edge to the graph, or removes it (a node with the edges at it).
        /// </summary>
        private class ElementAction : IPatchAction<IGraph, object, IGraphElement>
        {
            private readonly bool _add;

            public ElementAction(bool add)
            {
                _add = add;
            }

            public IGraph Execute(AbstractPatch<IGraph> patch, object location, IGraphElement value)
            {
                var graph = patch.Value;
                var edge = value as IEdge;
                if (null != edge)
                {
                    if (_add) graph.AddEdge(edge);
                    else graph.RemoveEdges(new[] { edge });
                    return graph;
                }

                if (_add) graph.AddNode((INode)value);
                else graph.UncheckedRemoveNode((INode)value);
                return graph;
            }
        }

        /// <summary>
        /// A change of one object: a property with its value before and after, or pairs of a
        /// dictionary (e.g. the free properties of an element) added, replaced or removed.
        /// </summary>
        private class Change
        {
            public Change(object source, ObjectChangedEventArgs args)
            {
                Source = source;
                Dictionary = args.Collection as ObservableDictionary<string, object>;
                if (null != Dictionary && null != args.NotifyCollectionChangedEventArgs)
                {
                    OldPairs = Pairs(args.NotifyCollectionChangedEventArgs.OldItems);
                    NewPairs = Pairs(args.NotifyCollectionChangedEventArgs.NewItems);
                    return;
                }

                if (null == args.PropertyChangedEventArgs)
                {
                    throw new GraphException("invalid recorded change");
                }

                // The value now is taken as the value after the change; undo runs back to the
                // value before the first change of a transaction.
                Property = source.GetType().GetProperty(args.PropertyChangedEventArgs.PropertyName);
                if (null == Property)
                {
                    throw new GraphException("invalid recorded change");
                }

                OldValue = args.OldValue;
                NewValue = Property.GetValue(source, null);
            }

            public ObservableDictionary<string, object> Dictionary { get; }

            public object NewValue { get; }

            public List<KeyValuePair<string, object>> NewPairs { get; }

            public object OldValue { get; }

            public List<KeyValuePair<string, object>> OldPairs { get; }

            public System.Reflection.PropertyInfo Property { get; }

            public object Source { get; }

            public void Apply(bool redo)
            {
                if (null != Property)
                {
                    Property.SetValue(Source, redo ? NewValue : OldValue, null);
                    return;
                }

                var from = redo ? OldPairs : NewPairs;
                var to = redo ? NewPairs : OldPairs;
                foreach (var pair in from.Where(p => to.All(t => t.Key != p.Key)))
                {
                    Dictionary.Remove(pair.Key);
                }

                foreach (var pair in to)
                {
                    Dictionary.SetKeyValue(pair.Key, pair.Value);
                }
            }

            private static List<KeyValuePair<string, object>> Pairs(System.Collections.IList items)
            {
                return null == items ? new List<KeyValuePair<string, object>>() : items.OfType<KeyValuePair<string, object>>().ToList();
            }
        }

        private class ChangeAction : IPatchAction<IGraph, object, object>
        {
            private readonly bool _redo;

            public ChangeAction(bool redo)
            {
                _redo = redo;
            }

            public IGraph Execute(AbstractPatch<IGraph> patch, object location, object value)
            {
                ((Change)location).Apply(_redo);
                return patch.Value;
            }
        }
    }
}
