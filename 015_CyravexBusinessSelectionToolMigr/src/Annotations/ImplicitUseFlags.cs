/*
 * Two flag enums describing implicit use: which kinds of use apply and whether the item itself,
 * its members or both are covered.
 */
using System;

#pragma warning disable 1591

namespace Cyravex.Business.SelectionTool.Migration.Annotations
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default is 1|2|4 = 7, so it leaves out InstantiatedNoFixedConstructorSignature (8).
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        Access = 1,

        Assign = 2,

        InstantiatedWithFixedConstructorSignature = 4,

        InstantiatedNoFixedConstructorSignature = 8
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,

        Itself = 1,

        Members = 2,

        /// <summary>
        /// 1|2 = 3, covering both the item and its members.
        /// </summary>
        WithMembers = Itself | Members
    }
}
