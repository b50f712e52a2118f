/*
 * Enumerates result codes for a communication sequence and for callbacks; OK is zero in both.
 */
namespace SuperSverker.hmi.tools.Calibration
{
    public enum COM_RESPONSE
    {
        OK,
        IPAddressErr,
        AddressErr,
        TcpErr,
        ConnectErr,
        CreateStreamErr,
        WriteErr,
        ReadErr,
        HostAddressError,
    }

    public enum CALLBACK_RESPONSE
    {
        OK,
        MEAS_ERROR,
        COMM_ERROR
    }
}
