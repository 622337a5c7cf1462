/*
 * Sets or clears bit 4 (0x10) of an EC byte and records a matching state in byte 0 of a firmware
 * variable. The EC can be reached two ways. When the WmiAcpiLib2 WMI major version is 2 or higher,
 * ReadEc and WriteEc are used at offset 0xE8; otherwise NativeNamedPipeClient reads and writes at
 * Flag_Of_WinAndFnKeyChange. Set_EC_Mem_Flag_Of_WinAndFnKeyChange picks the bit from its argument
 * and the shared static flags isChangeKey, bios_ChangeKey and isNewWinFnKeyFunction.
 * Get_EC_Mem_Flag_Of_WinAndFnKeyChange reads the bit back through the pipe route. Separate helpers
 * send raw text requests over \\.\pipe\simple, and Set_QC_Function steps a counter in EC memory.
 */
using MSIWMIACPI2;
using NamedPipeClientLib;
using System;
using System.Collections;
using System.Globalization;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;

namespace API_Dynamic
{
    internal class WinAndFnChange
    {
        /// <summary>
        /// Created once for the class, and its WmiMajorVersion picks the EC route in
        /// Set_EC_Mem_Flag_Of_WinAndFnKeyChange.
        /// </summary>
        private static WmiAcpiLib2 _wmiAcpiLib2 = new WmiAcpiLib2();
        /// <summary>
        /// The EC address used by the pipe route for the flag byte, where bit 4 of the first byte
        /// read is the flag.
        /// </summary>
        private const uint Flag_Of_WinAndFnKeyChange = 0xFC0008BF;
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CallNamedPipe(string lpNamedPipeName, IntPtr lpInBuffer, uint nInBufferSize, IntPtr lpOutBuffer, uint nOutBufferSize, out uint lpBytesRead, uint nTimeOut);
        /// <summary>
        /// The return value of GetUEFIVariableEx is later used as the length passed to
        /// SetUEFIVariableEx, and the variable is written only when that value is above 0.
        /// </summary>
        [DllImport("UEFIVaribleDll.dll", EntryPoint = "GetUEFIVariableEx", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetUEFIVariableEx(string name, string guid, byte[] box);
        [DllImport("UEFIVaribleDll.dll", EntryPoint = "SetUEFIVariableEx", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetUEFIVariableEx(string name, string guid, byte[] box, int len);
        /// <summary>
        /// Sends one S request built from Name, index and value; for example, Name System, index 2
        /// and value 2 give text ending in :System:2:2. Up to ten retries 500 ms apart follow a
        /// failed first call. The reply is not read and exceptions are swallowed, so callers cannot
        /// tell whether the request took effect.
        /// </summary>
        internal static void SetValueInEC(string Name, int index, int value)
        {
            try
            {
                uint bytesRead;
                string str = "root\\WMI:S:MSI_" + Name + ":" + Name + ":" + index + ":" + value;
                IntPtr inBuffer = Marshal.StringToHGlobalAnsi(str);
                IntPtr outBuffer = Marshal.AllocHGlobal(360);
                bool callNamedPipe = CallNamedPipe(@"\\.\pipe\simple", inBuffer, (uint)str.Length + 1, outBuffer,
                       360, out bytesRead, 0);
                for (int i = 0; callNamedPipe == false && i < 10; i++)
                {
                    Thread.Sleep(500);
                    callNamedPipe = CallNamedPipe(@"\\.\pipe\simple", inBuffer, (uint)str.Length + 1, outBuffer,
                       360, out bytesRead, 0);
                }
                Marshal.FreeHGlobal(inBuffer);
                Marshal.FreeHGlobal(outBuffer);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The caller passes the whole request prefix, and only the index is appended to it. The
        /// method waits 500 ms before the first call and then retries up to six times, 500 ms
        /// apart. It returns 0 on a pipe failure, an unparsable reply or a ManagementException, so
        /// a stored 0 and a failure look the same.
        /// </summary>
        internal static int GetWMI_ValueInEC(string WMIClass, int index)
        {
            int value = 0;
            try
            {
                Thread.Sleep(500);
                uint bytesRead;
                string value_name = WMIClass + index;
                IntPtr inBuffer = Marshal.StringToHGlobalAnsi(value_name);
                IntPtr outBuffer = Marshal.AllocHGlobal(360);
                bool callNamedPipe = CallNamedPipe(@"\\.\pipe\simple", inBuffer, (uint)value_name.Length + 1, outBuffer,
               360, out bytesRead, 0);
                for (int i = 0; callNamedPipe == false && i < 6; i++)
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
                    // Parsing with the invariant culture reads the reply the same way under any
                    // user locale.
                    if (Int32.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out data))
                    {
                        value = data;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    Marshal.FreeHGlobal(inBuffer);
                    Marshal.FreeHGlobal(outBuffer);
                    return 0;
                }
                return value;
            }
            catch (ManagementException)
            {
                return 0;
            }
        }
        /// <summary>
        /// Adds 1 to, or subtracts 1 from, the 32-bit value at 0xFC00082C and writes it back,
        /// writing nothing when the read reports failure. The arithmetic is unchecked uint, so 0
        /// minus 1 becomes 0xFFFFFFFF.
        /// </summary>
        internal static void Set_QC_Function(bool isChangeValue)
        {
            bool success = false;
            uint data_E3 = MSI_App_Service_ReadMemoryEC(0xFC00082C, out success);
            if (success == false)
            {
                return;
            }
            if (isChangeValue)
            {
                data_E3 += 1;
            }
            else
            {
                data_E3 -= 1;
            }
            MSI_App_Service_WriteMemory(0xFC00082C, data_E3);
        }
        // use to see is it change location 
        internal static bool Get_EC_Mem_Flag_Of_WinAndFnKeyChange()
        {
            // 0xFC0008BF contains the flag
            BitArray ba = new BitArray(MSI_App_Service_ReadMemory(Flag_Of_WinAndFnKeyChange, out bool success));
            // BitArray numbers bits from the least significant bit of byte 0, so index 4 is mask
            // 0x10 of the first byte. On a little-endian machine, that is the lowest byte of the
            // value read. The success flag is ignored; a read that throws yields zero bytes and so
            // returns false.
            return ba[4];
        }
        /// <summary>
        /// These static flags are shared by every call. Together with the isChangeLoacation
        /// argument, they decide which way bit 4 moves.
        /// </summary>
        private static bool isChangeKey = false;
        //is use new wf key fucntion  for setup qc function
        private static bool isNewWinFnKeyFunction = true;
        private static bool bios_ChangeKey = false;
        /// <summary>
        /// With isChangeKey and bios_ChangeKey false, an isChangeLoacation of false sets bit 4 and
        /// stores 1 in byte 0 of the firmware variable, while true clears bit 4 and stores 0. When
        /// isChangeKey is true, both outcomes are inverted, and bios_ChangeKey is not consulted.
        /// When isChangeKey is false and bios_ChangeKey is true, only the EC bit is inverted.
        /// </summary>
        internal static void Set_EC_Mem_Flag_Of_WinAndFnKeyChange(bool isChangeLoacation = false)
        {
            // isReadEc stays false when the read fails; the firmware variable is still written,
            // but nothing is written to the EC.
            byte[] data = { 0xFF };
            bool isReadEc = false;
            if (_wmiAcpiLib2.WmiMajorVersion >= 2)
            {
                // The WMI route reads one byte at EC offset 0xE8 and keeps only the first byte of
                // the result. A false invoke result or a Flag of 0 or less counts as a failed
                // read, and data then keeps 0xFF.
                WmiAcpiLib2.InvokeResults result = _wmiAcpiLib2.InvokeWmiMethod(WmiAcpiLib2.Methods.ReadEc, 0xE8, new byte[8]);
                if (result.InvokeMethodResult && result.Flag > 0)
                {
                    data = new byte[1] { result.Data[0] };
                    isReadEc = true;
                }
            }
            else
            {
                // On this route, isReadEc is the read's own success flag, and data holds all four
                // bytes of the value read.
                data = MSI_App_Service_ReadMemory(Flag_Of_WinAndFnKeyChange, out isReadEc);
            }
            if (isNewWinFnKeyFunction)
            {
                //set bios to at qcfunction....
                byte[] buffer = new byte[4096];
                // The 4096-byte buffer is read so the firmware variable is written back at the
                // size it was read, and not at all when it could not be read; byte 0 holds the
                // swap state and byte 1 is set to 1 on every write.
                int size = GetUEFIVariableEx("MsiDCVarData", "{DD96BAAF-145E-4F56-B1CF-193256298E99}", buffer);
                int data_int = data[0];
                int resultValue = 0;
                if (isChangeLoacation == false)
                {
                    if (isChangeKey)
                    {
                        buffer[0] = 0x00;
                        // Mask 0xEF clears only bit 4, so 0x3F becomes 0x2F.
                        resultValue = data_int & (0xFF - 0x10); //11101111
                    }
                    else
                    {
                        buffer[0] = 0x01;
                        if (bios_ChangeKey)
                        {
                            resultValue = data_int & (0xFF - 0x10);//11101111
                        }
                        else
                        {
                            // Setting bit 4 turns 0x2F into 0x3F.
                            resultValue = data_int | 0x10;
                        }
                    }
                    buffer[1] = 0x01;
                    if (size > 0)
                    {
                        SetUEFIVariableEx("MsiDCVarData", "{DD96BAAF-145E-4F56-B1CF-193256298E99}", buffer, size);
                    }
                }
                else
                {
                    if (isChangeKey)
                    {
                        buffer[0] = 0x01;
                        resultValue = data_int | 0x10;
                    }
                    else
                    {
                        buffer[0] = 0x00;
                        if (bios_ChangeKey)
                        {
                            resultValue = data_int | 0x10;
                        }
                        else
                        {
                            resultValue = data_int & (0xFF - 0x10);//11101111
                        }
                    }
                    buffer[1] = 0x01;
                    if (size > 0)
                    {
                        SetUEFIVariableEx("MsiDCVarData", "{DD96BAAF-145E-4F56-B1CF-193256298E99}", buffer, size);
                    }
                }
                if (!isReadEc)
                {
                    return;
                }

                // Only byte 0 is replaced. On the pipe route, the three upper bytes from the read
                // are therefore written back unchanged by BitConverter.ToUInt32.
                data[0] = BitConverter.GetBytes(resultValue)[0];
                if (_wmiAcpiLib2.WmiMajorVersion >= 2)
                {
                    // The single byte is written back to offset 0xE8, and a failure is only
                    // reported on the console.
                    WmiAcpiLib2.InvokeResults result = _wmiAcpiLib2.InvokeWmiMethod(WmiAcpiLib2.Methods.WriteEc, 0xE8, new[] { (byte)resultValue });

                    if (!result.InvokeMethodResult || result.Flag <= 0)
                    {
                        Console.WriteLine($"Failed to write data {resultValue} into EC address 0xE8. " + result.Message);
                    }
                }
                else
                {
                    MSI_App_Service_WriteMemory(Flag_Of_WinAndFnKeyChange, BitConverter.ToUInt32(data, 0));
                    //0xFC0008BF in port to change location.
                    return;
                }
            }
            else if (isReadEc)
            {
                // When isNewWinFnKeyFunction is false, no firmware variable is touched and the bit
                // follows isChangeLoacation alone: false sets 0x10 and true clears it. The static
                // key flags are not consulted here.
                int data_int = data[0];
                int resultValue;
                if (isChangeLoacation == false)
                {
                    //to qc fuction
                    resultValue = data_int | (0x01 << 4);
                }
                else
                {
                    resultValue = data_int & (0xFF - (0x01 << 4));//11101111
                }

                data[0] = BitConverter.GetBytes(resultValue)[0];
                if (_wmiAcpiLib2.WmiMajorVersion >= 2)
                {
                    WmiAcpiLib2.InvokeResults result = _wmiAcpiLib2.InvokeWmiMethod(WmiAcpiLib2.Methods.WriteEc, 0xE8, new[] { (byte)resultValue });

                    if (!result.InvokeMethodResult || result.Flag <= 0)
                    {
                        Console.WriteLine($"Failed to write data {resultValue} into EC address 0xE8. " + result.Message);
                    }
                }
                else
                {
                    MSI_App_Service_WriteMemory(Flag_Of_WinAndFnKeyChange, BitConverter.ToUInt32(data, 0));
                }
            }
        }
        internal static bool isSupport_QC3 = false;
        /// <summary>
        /// Connects and reads once; on a no-data result it waits one second, reconnects and reads
        /// once more. In that path, success ends true only if one of the two reads returned data.
        /// If a read throws, it waits two seconds and reads again without reconnecting. If that
        /// read throws too, it returns 0 with success false.
        /// </summary>
        public static uint MSI_App_Service_ReadMemoryEC(ulong ECRam, out bool success)
        {
            success = true;
            bool getData;
            NativeNamedPipeClient.ConnectNamedPipeServer(IntPtr.Zero);
            try
            {
                uint _result = NativeNamedPipeClient.ReadMemory(ECRam, out getData);
                if (!getData)
                {
                    success = false;
                    Thread.Sleep(1000);
                    NativeNamedPipeClient.ConnectNamedPipeServer(IntPtr.Zero);
                    _result = NativeNamedPipeClient.ReadMemory(ECRam, out getData);
                    if (getData)
                    {
                        success = true;
                    }
                }
                return _result;
            }
            catch
            {
                try
                {
                    Thread.Sleep(2000);
                    uint _result = NativeNamedPipeClient.ReadMemory(ECRam, out getData);
                    if (!getData)
                    {
                        success = false;
                    }
                    return _result;
                }
                catch { }
            }
            success = false;
            return 0;
        }
        /// <summary>
        /// Up to three retries one second apart; an exception gives 0. The result is always four
        /// bytes, and success tells a failed read from real data.
        /// </summary>
        public static byte[] MSI_App_Service_ReadMemory(ulong EcRamAddress, out bool success)
        {
            uint _result;
            bool getData = false;
            // The connection is made once before the loop, and the retries reuse it, whereas
            // MSI_App_Service_ReadMemoryEC reconnects before its retry.
            NativeNamedPipeClient.ConnectNamedPipeServer(IntPtr.Zero);

            try
            {
                _result = NativeNamedPipeClient.ReadMemory(EcRamAddress, out getData);

                int count = 0;
                // count++ < 3 lets counts 0, 1 and 2 through, giving at most four reads and three
                // seconds of sleep.
                while (!getData && count++ < 3)
                {
                    Thread.Sleep(1000);
                    _result = NativeNamedPipeClient.ReadMemory(EcRamAddress, out getData);
                }
            }
            catch
            {
                _result = 0;
                getData = false;
            }
            success = getData;
            return BitConverter.GetBytes(_result);
        }
        /// <summary>
        /// Follows the same connect-then-retry pattern as the read, with up to three more writes
        /// one second apart while WriteMemory reports false. The outcome is not returned and
        /// exceptions are swallowed, so callers such as Set_QC_Function cannot detect a failed
        /// write.
        /// </summary>
        public static void MSI_App_Service_WriteMemory(ulong EcRamAddress, uint value)
        {
            NativeNamedPipeClient.ConnectNamedPipeServer(IntPtr.Zero);
            try
            {
                bool getData = NativeNamedPipeClient.WriteMemory(EcRamAddress, value);

                int count = 0;

                while (!getData && count++ < 3)
                {
                    Thread.Sleep(1000);
                    getData = NativeNamedPipeClient.WriteMemory(EcRamAddress, value);
                }
            }
            catch
            {

            }
        }
    }
}
