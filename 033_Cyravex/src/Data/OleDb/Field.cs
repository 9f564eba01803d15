/*
 * Mutable struct describing one field by its name, value, value type and a null flag.
 */
namespace Cyravex.Data.OleDb
{
    using System;

    public struct Field
    {
        #region Public Fields

        public bool IsNull;
        public string Name;
        public object Value;
        public Type ValueType;

        #endregion
    }
}
