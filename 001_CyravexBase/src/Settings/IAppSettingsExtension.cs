/*
 * Extends the base settings with IpcCapdFilePath and the IsHeadquaterVersion flag.
 */
using Cyravex.Base.Services.Resources;


namespace Cyravex.Base.Settings
{
    public interface IAppSettingsExtension : IAppSettingsBase
    {
        string IpcCapdFilePath { get; set; }

        bool IsHeadquaterVersion { get; set; }
    }
}
