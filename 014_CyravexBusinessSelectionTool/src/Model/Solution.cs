/*
 * A serializable Project whose type string is fixed to "Solution". It has a serialization
 * constructor, a Clone that creates a new Solution with the same name and copies properties onto
 * it, and an Update that accepts only Solution instances.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model
{
    [Serializable]
    [DebuggerDisplay("Id={Id}, Name={Name}, Type={Type}")]
    public class Solution : Project
    {
        #region constructor / destructor / cloning

        /// <summary>
        /// Initializes an instance of the Solution class.
        /// </summary>
        /// <param name="name">Name of the Solution.</param>
        public Solution(string name) : base(name,"Solution")
        {
        }

    /// Needed for serialization
    protected Solution(SerializationInfo info, StreamingContext context) : base(info, context) { }

    #endregion

    #region methods

    public override object Clone()
        {
            var rV = new Solution(base.Name);
            this.CopyPropertiesTo(rV);
            return rV;
        }

        public void Update(object obj)
        {
            // A null or non-Solution argument throws ArgumentException before base.Update is
            // reached, so the base only ever merges from another Solution.
            Solution m = obj as Solution;
            if (m == null)
                throw new ArgumentException("obj is not of type Solution");

            base.Update(obj);
        }

        #endregion
    }
}
