/*
 * Groups the enumerations used by the web models. CloudProjectActionType starts at 1, so its
 * members run from 1 to 7, with FindUser as 2 and GetLockingUser as 7. The other three
 * enumerations start at 0, so Ok, Assistant and Info are each 0.
 */
namespace Cyravex.TstCloud.Business.Web.Models
{
    public class Enums
    {
        public enum CloudProjectActionType
        {
            RequestProjectToRelease = 1,
            FindUser,
            ReleaseProject,
            DenyReleaseProject,
            RequestToRelease,
            ReleasingWasSuccessful,
            GetLockingUser
        }

        public enum ErrorStatus
        {
            Ok,
            Warning,
            Error
        }

        public enum FilterType
        {
            Assistant,
            DeviceType,
            UserSelection
        }

        public enum LogType
        {
            Info,
            Warn,
            Error
        }
    }
}
