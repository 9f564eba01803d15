/*
 * Enums for code annotations; the [Flags] ones combine bitwise.
 */
namespace Cyravex.Annotations
{
    using System;

    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3
    }

    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// Also includes the ModifyExistingContent bit, giving value 6.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4
    }

    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Combines Access, Assign and InstantiatedWithFixedConstructorSignature for value 7; C#
        /// allows referring to members declared later.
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
        /// Both bits, value 3.
        /// </summary>
        WithMembers = Itself | Members
    }
}
