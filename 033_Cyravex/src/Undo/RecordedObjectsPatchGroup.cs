/*
 * Turns recorded change lists into a chain of patches built by a factory. The root patch is taken
 * from a value, or from the first entry of the first recorded list when the group is empty. Each
 * recorded list then becomes one patch whose parent is the patch made just before it. A list's
 * length and last entry decide whether the factory gets an Add, Remove or Replace request.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Cyravex.ComponentModel;

namespace Cyravex.Undo
{
    /// <summary>
    /// group wrapper that creates new patches from recorded objects
    /// </summary>
    /// <typeparam name="TPatchValue">type of patch group value</typeparam>
    /// <typeparam name="TState">type of state</typeparam>
    public class RecordedObjectsPatchGroup<TPatchValue, TState> : StatePatchGroup<TPatchValue, TState>
    {
        private readonly AbstractPatchFactory<TPatchValue> _factory;

        public RecordedObjectsPatchGroup(AbstractPatchFactory<TPatchValue> factory)
        {
            if (null == factory)
            {
                throw new ArgumentNullException("factory");
            }

            _factory = factory;
        }
        
        public void AddFromPatchValue(TPatchValue value)
        {
            // Any patches already held are dropped, so the new patch is the only one and becomes
            // the root.
            _patches.Clear();

            var patch = _factory.CreatePatch(value);
            if (null == patch)
            {
                throw new PatchGroupException("patch could not be created");
            }

            _patches.Add(patch);
        }

        public void AddFromRecordedObjects(IEnumerable<IEnumerable<object>> recordedObjects)
        {
            if (null == recordedObjects)
            {
                throw new ArgumentNullException("recordedObjects");
            }

            // Materialising the lists lets the sequence be checked for emptiness and then walked
            // without enumerating it twice.
            var list = recordedObjects.ToList();

            if (!list.Any())
            {
                return;
            }

            var firstPatch = _patches.FirstOrDefault();
            if (null == firstPatch)
            {
                // An empty first list makes the indexer throw; a null or wrongly typed first entry
                // leads to the PatchGroupException below.
                var firstList = (list.First()).ToList();
                var patchValue = firstList[0];

                if (!(patchValue is TPatchValue))
                {
                    var valueType = typeof(TPatchValue);
                    throw new PatchGroupException("recorded object is not of type " + valueType.FullName);
                }

                AddFromPatchValue((TPatchValue)patchValue);

                firstPatch = _patches.FirstOrDefault();
            }

            // The first list is not skipped here: it supplies the root value above and is also
            // turned into the first change patch.
            AddFromRecordedObjects(firstPatch, list);
        }

        public void AddFromRecordedObjects(AbstractPatch<TPatchValue> parent, IEnumerable<IEnumerable<object>> recordedObjects)
        {
            foreach (var list in recordedObjects)
            {
                var changedAction = NotifyCollectionChangedAction.Add;

                var isCollection = false;

                var args = list.ToList();

                // Accepted shapes are two entries ending in a NotifyCollectionChangedAction or an
                // ObjectChangedEventArgs, or three entries ending in a
                // NotifyCollectionChangedAction. Example: [item, Remove] makes a Remove patch,
                // [item, ObjectChangedEventArgs] makes a Replace patch, and a one- or four-entry
                // list throws.
                if (2 == args.Count)
                {
                    var lastObj = args[1];

                    if (lastObj is NotifyCollectionChangedAction)
                    {
                        changedAction = (NotifyCollectionChangedAction)lastObj;
                        isCollection = true;
                    }
                    else if (lastObj is ObjectChangedEventArgs)
                    {
                        isCollection = false;
                    }
                    else
                    {
                        throw new PatchGroupException("invalid recorded object");
                    }
                }
                else if (3 == args.Count)
                {
                    var lastObj = args[2];

                    if (!(lastObj is NotifyCollectionChangedAction))
                    {
                        throw new PatchGroupException("invalid recorded object");
                    }

                    changedAction = (NotifyCollectionChangedAction)lastObj;
                    isCollection = true;
                }
                else
                {
                    throw new PatchGroupException("invalid recorded object");
                }

                if (isCollection)
                {
                    switch (changedAction)
                    {
                        case NotifyCollectionChangedAction.Add:
                            parent = _factory.CreatePatch<object, object>(parent, null, PatchFactoryAction.Add, args);
                            break;
                        case NotifyCollectionChangedAction.Remove:
                            parent = _factory.CreatePatch<object, object>(parent, null, PatchFactoryAction.Remove, args);
                            break;
                        case NotifyCollectionChangedAction.Replace:
                            parent = _factory.CreatePatch<object, object>(parent, null, PatchFactoryAction.Replace, args);
                            break;
                        // Move and Reset have no patch kind here, so they throw.
                        default:
                            throw new PatchGroupException("invalid recorded object");
                    }
                }
                else
                {
                    // An object change is always mapped to a Replace request.
                    parent = _factory.CreatePatch<object, object>(parent, null, PatchFactoryAction.Replace, args);
                }

                // Patches are appended directly, keeping recording order, and the new patch
                // becomes the parent of the next one; patches added before a throw stay in the
                // group.
                _patches.Add(parent);
            }
        }
    }
}
