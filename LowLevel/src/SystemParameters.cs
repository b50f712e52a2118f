/*
 * Reads Windows CE system strings through coredll: the OS image timestamp via a HAL kernel IOCTL,
 * and the OEM info string that Power.Create and Can.Create match against board names. Both throw
 * Win32Exception when the underlying call fails.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace LowLevel
{
    public static class SystemParameters
    {
        const int FILE_DEVICE_HAL = 0x00000101;
        const int METHOD_BUFFERED = 0;
        const int FILE_ANY_ACCESS = 0;

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool KernelIoControl(int dwIoControlCode, byte[] inBuf, int inBufSize, byte[] outBuf, int outBufSize, ref int bytesReturned);
        /// <summary>
        /// CTL_CODE puts device type in bits 16 and up, access in bits 14 and 15, function in bits
        /// 2 and up, and method in bits 0 and 1. The arguments here (0x101, 2100, 0, 0) give
        /// 0x010120D0.
        /// </summary>
        static readonly int IOCTL_HAL_GET_IMAGE_TIMESTAMP = CTL_CODE(FILE_DEVICE_HAL, 2100, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int CTL_CODE(int pDeviceType, int pFunction, int pMethod, int pAccess)
        {
            return (pDeviceType << 16) | (pAccess << 14) | (pFunction << 2) | pMethod;
        }

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool SystemParametersInfo(uint uiAction, int uiParam, StringBuilder pvParam, uint fWinIni);
        const uint SPI_GETPLATFORMTYPE = 0x0101;
        const uint SPI_GETOEMINFO = 0x0102;
        const uint SPI_GETPROJECTNAME = 0x0103;
        const uint SPI_GETPLATFORMNAME = 0x0104;
        const uint SPI_GETBOOTMENAME = 0x0105;
        const uint SPI_GETPLATFORMMANUFACTURER = 0x0106;

        public static string ImageTimestamp
        {
            get
            {
                byte[] filetime = new byte[64];
                int bytesReturned = 0;
                if (!SystemParameters.KernelIoControl(
                    SystemParameters.IOCTL_HAL_GET_IMAGE_TIMESTAMP,
                    null,
                    0,
                    filetime,
                    filetime.Length,
                    ref bytesReturned)) throw new Win32Exception();
                // Only the bytesReturned bytes are decoded as UTF-16, and trailing NUL characters
                // are dropped.
                return System.Text.Encoding.Unicode.GetString(filetime, 0, bytesReturned).TrimEnd(new char[] { (char)0 });
            }
        }

        public static string OemInfo
        {
            get
            {
                StringBuilder builder = new StringBuilder(256);
                // The capacity of 256 is passed as the buffer size, in characters.
                if (!SystemParametersInfo(SPI_GETOEMINFO, builder.Capacity, builder, 0))
                {
                    throw new Win32Exception();
                }
                return builder.ToString();
            }
        }
    }
}
