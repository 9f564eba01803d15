namespace Cyravex.Base.ValueObjects
{
    /// <summary>
    /// Lock states sit at 90 and 91, well apart from the 0 to 4 working states.
    /// </summary>
    public enum SolutionStatus
    {
        /// <summary>
        /// Unknown is -1, so default(SolutionStatus) is Activ, not Unknown.
        /// </summary>
        Unknown = -1,
        Activ = 0,
        ActivNeedMlfbReplace = 1,
        ErrorWhileLoading = 2,
        /// <summary>
        /// shared by user so read only
        /// </summary>
        Shared = 3,

        /// <summary>
        /// collaborative working with multiple users
        /// </summary>
        CollaborativeWorking = 4,

        /// <summary>
        /// Another name of CollaborativeWorking.
        /// </summary>
        Collaborative = CollaborativeWorking,

        /// <summary>
        /// not locked by anyone
        /// </summary>
        NoLocked = 5,

        /// <summary>
        /// locked by other user
        /// </summary>
        Locked = 90,

        /// <summary>
        /// locked by other user but collaborative working is allowed
        /// </summary>
        LockedButCollaborative = 91,

        /// <summary>
        /// Another name of LockedButCollaborative.
        /// </summary>
        CollaborativeLocked = LockedButCollaborative,

        /// <summary>
        /// shared by user and locked by other user
        /// </summary>
        SharedLocked = 92,

        /// <summary>
        /// locked by the selection tool of another user
        /// </summary>
        BlockedFormSelectionTool = 93
    }
}
