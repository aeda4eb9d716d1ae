/*
 * Two response status enums; both share Ok = 0 and AuthFailed = 403.
 */
namespace Briririx.DevControl.Common.Network
{
    public enum CntResponseStatus
    {
        Ok = 0,
        AuthFailed = 403
    }

    public enum DevResponseStatus
    {
        Ok = 0,
        AuthFailed = 403,
        ControllerNotFound = 404
    }
}
