namespace Cyravex.Collections.Generic
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// List of scalar values; an item that a CheckScalarType handler refuses throws.
    /// </summary>
    [Serializable]
    public class ScalarTypeList<T> : Collection<T>, IScalarTypeList<T>
    {
        public ScalarTypeList()
        {
        }

        /// <summary>
        /// A copy of the given items, in order.
        /// </summary>
        public ScalarTypeList(IEnumerable<T> items) : base(new List<T>(items))
        {
        }

        [field: NonSerialized]
        public event Func<T, bool> CheckScalarType;

        protected override void InsertItem(int index, T item)
        {
            Check(item);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            Check(item);
            base.SetItem(index, item);
        }

        void Check(T item)
        {
            var check = CheckScalarType;
            if (check != null && !check(item))
                throw new ArgumentOutOfRangeException("item");
        }
    }
}
