/*
 * Reads and writes integer settings by sending text requests to the local pipe \\.\pipe\simple
 * through Win32 CallNamedPipe, then parsing the ANSI text reply as an integer. A read request is
 * root\WMI:Q: followed by class, name and index joined by colons. A write request uses S in place
 * of Q and appends the value. LoadDevicePowerState combines two reads into one integer, and
 * LoadWMIValue performs a single read with retries. SetWMIValue reads through LoadWMIValue,
 * changes selected bits and sends the result back.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;

namespace API_Dynamic
{
    class SCM
    {
        private static IMediaRadioManager WLanIMediaRadioManager;
        private static IMediaRadioManager BluetoothIMediaRadioManager;

        /// <summary>
        /// CallNamedPipe connects, writes one request, reads one reply and closes, all in one call.
        /// The 0 timeout passed everywhere here selects the default wait set by the pipe server.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CallNamedPipe(string lpNamedPipeName, IntPtr lpInBuffer, uint nInBufferSize, IntPtr lpOutBuffer, uint nOutBufferSize, out uint lpBytesRead, uint nTimeOut);

        /// <summary>
        /// Builds one integer from two Device reads: index 0 forms the base, and index 2 is shifted
        /// left by 8 and added to it. When the index 0 read fails or its reply does not parse, the
        /// method returns -1 without querying index 2.
        /// </summary>
        internal static int LoadDevicePowerState()
        {
            int index = 0;
            int value = 0;
            try
            {
                uint bytesRead;
                bool callNamedPipe = false;
                index = 0;
                string value_name = "root\\WMI:Q:MSI_Device:Device:" + index;
                // StringToHGlobalAnsi appends a terminating null, which is why Length + 1 bytes
                // are sent. The 360-byte reply buffer is read back as a null-terminated string.
                IntPtr inBuffer = Marshal.StringToHGlobalAnsi(value_name);
                IntPtr outBuffer = Marshal.AllocHGlobal(360);
                int count = 0;
                // Retries run back to back with no delay; when every call failed, nothing is read
                // from the reply buffer and -1 is returned.
                while(callNamedPipe == false && count < 10)
                {
                    count++;
                    callNamedPipe = CallNamedPipe(@"\\.\pipe\simple", inBuffer, (uint)value_name.Length + 1, outBuffer,
               360, out bytesRead, 0);
                }
                    

                string v = callNamedPipe ? Marshal.PtrToStringAnsi(outBuffer) : null;
                Marshal.FreeHGlobal(inBuffer);
                Marshal.FreeHGlobal(outBuffer);
                int data = 0;
                if (Int32.TryParse(v, out data))
                {
                    value = data;

                    index = 2;
                    value_name = "root\\WMI:Q:MSI_Device:Device:" + index;
                    inBuffer = Marshal.StringToHGlobalAnsi(value_name);
                    outBuffer = Marshal.AllocHGlobal(360);
                    count = 0;
                    callNamedPipe = false;
                    while(callNamedPipe == false && count < 10)
                    {
                        count++;
                        callNamedPipe = CallNamedPipe(@"\\.\pipe\simple", inBuffer, (uint)value_name.Length + 1, outBuffer,
               360, out bytesRead, 0);
                    }

                    string x = callNamedPipe ? Marshal.PtrToStringAnsi(outBuffer) : null;
                    Marshal.FreeHGlobal(inBuffer);
                    Marshal.FreeHGlobal(outBuffer);
                    // If every call or this parse fails, data becomes 0, so only the index 0 value
                    // is returned.
                    Int32.TryParse(x, out data);
                    // With replies "3" for index 0 and "1" for index 2, this gives 3 + (1 << 8) =
                    // 259.
                    value += data << 8;
                }
                else
                {
                    return -1;
                }
            }
            catch (ManagementException)
            {
                return -1;
            }
            return value;
        }
        /// <summary>
        /// Sends one Q request for one of the three recognized class names and returns the parsed
        /// reply. Any other class name leaves the request text empty, so only the terminating null
        /// is sent.
        /// </summary>
        public static int LoadWMIValue(string WMIClass, int index)
        {
            int value = -1;
            try
            {
                uint bytesRead;
                string value_name = "";
                if (WMIClass == "MSI_Device")
                {
                    value_name = "root\\WMI:Q:MSI_Device:Device:" + index;
                }
                else if (WMIClass == "MSI_System")
                {
                    value_name = "root\\WMI:Q:MSI_System:System:" + index;
                }
                else if (WMIClass == "MSI_Software")
                {
                    value_name = "root\\WMI:Q:MSI_Software:Software:" + index;
                }
                IntPtr inBuffer = Marshal.StringToHGlobalAnsi(value_name);
                IntPtr outBuffer = Marshal.AllocHGlobal(360);
                bool callNamedPipe = CallNamedPipe(@"\\.\pipe\simple", inBuffer, (uint)value_name.Length + 1, outBuffer,
               360, out bytesRead, 0);
                // After the first attempt, up to six retries follow, each after a 500 ms sleep, so
                // an absent pipe server costs about three seconds before -1 is returned.
                for(int i = 0; callNamedPipe == false && i < 6; i++)
                {
                    Thread.Sleep(500);
                    callNamedPipe = CallNamedPipe(@"\\.\pipe\simple", inBuffer, (uint)value_name.Length + 1, outBuffer,
              360, out bytesRead, 0);
                }
                
                if (callNamedPipe)
                {
                    string v = Marshal.PtrToStringAnsi(outBuffer);
                    Marshal.FreeHGlobal(inBuffer);
                    Marshal.FreeHGlobal(outBuffer);
                    int data = 0;
                    // A reply that does not parse leaves value at -1, the same result callers get
                    // for a pipe failure.
                    if (Int32.TryParse(v, out data))
                    {
                        value = data;
                    }
                }
                else
                {
                    Marshal.FreeHGlobal(inBuffer);
                    Marshal.FreeHGlobal(outBuffer);
                    return -1;
                }
            }
            catch (ManagementException)
            {
            }
            return value;
        }

        /// <summary>
        /// Applies a change for the control named by CT. Webcam and Graphics_switch read the
        /// current value first, and return without writing when that read yields -1. S5_Wakeup_time
        /// writes 2 directly, and any other name leaves className empty, so nothing is sent. OnOff
        /// matters only for Webcam, and int_Volume is not read.
        /// </summary>
        internal static void SetWMIValue(string CT, bool OnOff, int int_Volume = 0)
        {
            int index = 0;
            int value = -1;
            string className = "";
            switch (CT)
            {
                case "Webcam":
                    index = 0;
                    className = "Device";
                    value = LoadWMIValue("MSI_Device", index);
                    if (value == -1)
                    {
                        return;
                    }
                    // Bit 1 is set or cleared: 0x05 becomes 0x07 when on, and 0x07 becomes 0x05
                    // when off. The & 0xFD mask also drops every bit above the low byte.
                    value = OnOff ? value | 0x02 : value & 0xFD;  // Webcam on index 0 BIT1.
                    break;
                case "Graphics_switch":
                    index = 4;
                    className = "System";
                    value = LoadWMIValue("MSI_System", index);
                    if (value == -1)
                    {
                        return;
                    }
                    // Bits 0 and 1 are cleared and then bit 0 is set, so the field always ends as
                    // 01 whatever it held: 0x06 becomes 0x04, then 0x05.
                    value &= 0xFC;
                    value |= 0x01;              // Graphics_switch on index 4 BIT0-1.
                    break;
                case "S5_Wakeup_time":
                    index = 2;                  // S5 wake up time set index = 2.
                    className = "System";
                    value = 2;
                    break;
                default:
                    break;

            }

            try
            {
                if (className != "")
                {
                    uint bytesRead;

                    // For Webcam with value 7, the request ends in :Device:0:7. It is sent once
                    // with no retry, and the reply is not inspected.
                    string value_name = "root\\WMI:S:MSI_" + className + ":" + className + ":" + index + ":" + value;
                    IntPtr inBuffer = Marshal.StringToHGlobalAnsi(value_name);
                    IntPtr outBuffer = Marshal.AllocHGlobal(360);
                    CallNamedPipe(@"\\.\pipe\simple", inBuffer, (uint)value_name.Length + 1, outBuffer,
                   360, out bytesRead, 0);
                    Marshal.FreeHGlobal(inBuffer);
                    Marshal.FreeHGlobal(outBuffer);
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Lists control kinds. SetWMIValue takes a string instead of this enum and handles only
        /// the names Webcam, Graphics_switch and S5_Wakeup_time.
        /// </summary>
        public enum ControlType : int
        {
            TurboBattery,
            TouchPad,
            WebCam,
            WLAN,
            BlueTooth,
            DeviceKey,
            SCM_Install,
            Graphics_switch,
            S5_Wakeup_time,
            Keyboard_Lock,
            ECO_switch,
            Set_Volume
        }
    }
}
