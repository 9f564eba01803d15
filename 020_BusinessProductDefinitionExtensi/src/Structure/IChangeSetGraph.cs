/*
 * Declares a graph contract, extending IXGraph, that is filled through two Add overloads and
 * queried for identifiable business objects.
 */
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Model.Associations;
using Cyravex.Graph;
using System;

namespace Business.ProductDefinition.Extension.Structure {
    public interface IChangeSetGraph : IXGraph {
        #region Members

        void Add(IdentifiableAssociation identifiableAssociation);

        void Add(ChangeSet changeSet);

        bool ExistsIdentifiable(IBusinessObject businessObject);

        /// <summary>
        /// Tests by any caller-supplied condition rather than by a specific object.
        /// </summary>
        bool ExistsIdentifiable(Func<IBusinessObject, bool> predicate);

        #endregion
    }
}
