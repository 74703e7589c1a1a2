/*
 * Declares the login failure reasons, the signature for login event handlers, and the set of user
 * image types, with no behaviour of its own.
 */
namespace MiraTia.Login.ViewModels
{
    /// <summary>
    /// Only two failure cases exist, so callers can tell them apart without further data.
    /// </summary>
    public enum ConnectionFaildReason { ServiceUnreachable, AuthenticationFailed};
    public delegate void LoginEventHandler(object sender, LoginEventdArgs args);

    public enum UserImageType
    {
        ImageWarning,
        ImageError,
        ImageInformation,
        ImageQueryOkCancel,
        ImageQueryOkCancelWarning,
        ImageQueryOkCancelSuccess,
        ImageQueryYesNo,
        ImageQueryYesNoCancel,
        ImageQueryYesNoSuccess,
        ImageQueryYesNoWarning,
        ImageSuccess,
        ImageFailure,
    }
}
