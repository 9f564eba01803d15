/*
 * Ways of disposing an image frame, with explicit values 0 to 3.
 */
namespace Cyravex.Windows.Controls.Image
{
    public enum FrameDisposalMethod
    {
        Replace = 0,
        Combine = 1,
        RestoreBackground = 2,
        RestorePrevious = 3,
    }
}
