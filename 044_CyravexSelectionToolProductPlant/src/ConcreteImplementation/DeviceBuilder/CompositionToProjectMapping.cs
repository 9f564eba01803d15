/*
 * Maps each configurator composition and copy number pair to the project created for it. Keys are
 * tuples, so two lookups with the same composition and copy number find the same entry.
 */
using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    public class CompositionToProjectMapping
    {
        private readonly IDictionary<Tuple<UserSelectionConfiguratorComposition, int>, Project>
            _unitToProjectMapping =
                new Dictionary<Tuple<UserSelectionConfiguratorComposition, int>, Project>();

        public void Add(UserSelectionConfiguratorComposition unit, int copyNumber, Project project)
        {
            var key = Tuple.Create(unit, copyNumber);
            // Dictionary.Add throws if the composition and copy number pair is already mapped.
            _unitToProjectMapping.Add(key, project);
        }

        public void Clear()
        {
            _unitToProjectMapping.Clear();
        }

        public Project GetProject(UserSelectionConfiguratorComposition unit, int copyNumber)
        {
            var key = Tuple.Create(unit, copyNumber);
            // Returns null for an unmapped pair instead of throwing.
            if (!_unitToProjectMapping.ContainsKey(key))
                return null;
            return _unitToProjectMapping[key];
        }
    }
}
