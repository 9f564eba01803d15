namespace Cyravex.TstCloud.Base.Properties
{
    /// <summary> Determines the kind of element which should be implicitly marked as used. </summary>
    [System.Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default combines Access, Assign and InstantiatedWithFixedConstructorSignature, giving
        /// the value 1 | 2 | 4 = 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary> Only entity marked with attribute considered used. </summary>
        Access = 1,

        /// <summary>
        ///     Indicates implicit assignment to a member.
        /// </summary>
        Assign = 2,

        /// <summary>
        ///     Indicates implicit initialization of a type with fixed constructor signature.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>
        ///     Indicates implicit initialization of a type.
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8
    }

    /// <summary>
    ///     Specify what is considered to be used implicitly.
    /// </summary>
    [System.Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default is declared before Itself but still equals 1, because enum members may refer to
        /// members declared later.
        /// </summary>
        Default = Itself,
        Itself = 1,

        /// <summary> Members of entity marked with attribute are considered reachable. </summary>
        Members = 2,

        /// <summary> Entity marked with attribute and all its members considered reachable. </summary>
        WithMembers = Itself | Members
    }
}
