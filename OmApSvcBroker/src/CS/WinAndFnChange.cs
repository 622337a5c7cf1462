/*
 * Reads and writes keyboard, charging, tile, USB power and GPU-mode settings that are kept in two
 * places. One is a 4096-byte buffer exchanged through GetUEFIVariableEx/SetUEFIVariableEx, where
 * bytes 0 to 5 are used. The other is EC memory, reached either through WMI2 Get_Data/Set_Data or
 * through raw reads and writes at fixed addresses over the named pipe.
 * IsSupport_WinAndFnKeyChange_Function fills the static support and status fields and decides
 * isNewWinFnKeyFunction. Set_EC_Mem_Flag_Of_WinAndFnKeyChange branches on that field, so it should
 * run first.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;
using MSIWMIACPI2;
using MSIClickButton.GlobalVariable;
using NamedPipeClientLib;

namespace OmApSvcBroker.CS
{
    /// <summary>
    /// Every member is static, so the fields below are shared by all callers in the process and
    /// keep their last values between calls.
    /// </summary>
    class WinAndFnChange
    {
        /// <summary>
        /// EC address whose lowest byte holds the key-swap flag in bit 4; the read and write
        /// helpers transfer it as a 32-bit value.
        /// </summary>
        private const uint Flag_Of_WinAndFnKeyChange = 0xfc0008bf;
        /// <summary>
        /// When true, this inverts the value reported by the support check and reverses which way
        /// each setter writes byte 0 and bit 4.
        /// </summary>
        private static bool isChangeKey = false;
        /// <summary>
        /// Starts true and is cleared when the buffer cannot be read; the setter then falls back to
        /// the path that touches only EC memory.
        /// </summary>
        private static bool isNewWinFnKeyFunction = true;

        /// <summary>
        /// Set when buffer byte 0 and the EC bit 4 disagree at check time; this code never clears
        /// it, and the setter then keeps the EC bit opposite to what byte 0 alone would give.
        /// </summary>
        public static bool bios_ChangeKey = false;

        internal static bool isSupport_QC3 = false;
        internal static bool isSupport_Tile = false;
        internal static bool status_Tile = false;
        internal static bool isSupport_USB_Power_Change = false;
        internal static bool status_USB_Power = false;
        internal static bool isSupport_New_GPU_Switch = false;
        internal static bool isSupport_UMA_Switch = false;
        /// <summary>
        /// Holds bits 2 and 3 of buffer byte 5, so its range is 0 to 3.
        /// </summary>
        internal static int currentGPU_Switch_Status = 0;
        internal static bool isSupport_Discrete_Switch = false;

        /// <summary>
        /// GetUEFIVariableEx fills box and returns a length; every caller treats 0 as a failed read
        /// and then skips the write back.
        /// </summary>
        [DllImport(@"UEFIVaribleDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetUEFIVariableEx(string name, string guid, byte[] box);
        [DllImport(@"UEFIVaribleDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetUEFIVariableEx(string name, string guid, byte[] box, int len);

        /// <summary>
        /// Also refreshes the USB power fields first. It returns true when buffer byte 0 is zero,
        /// then flips that when isChangeKey is set. If the buffer is empty or any call throws, it
        /// falls back to the inverse of the EC bit 4 and marks the old function path.
        /// </summary>
        internal static bool IsSupport_WinAndFnKeyChange_Function(out bool currentValue)
        {
            Get_EC_Mem_Flag_Of_USB_PowerSupportAndStatus();
            try
            {
                byte[] box = new byte[4096];
                int len = GetUEFIVariableEx("MsiDCVarData", "{DD96BAAF-145E-4F56-B1CF-193256298E99}", box);
                if (len == 0)
                {
                    currentValue = !Get_EC_Mem_Flag_Of_WinAndFnKeyChange();
                    isNewWinFnKeyFunction = false;
                    return currentValue;
                }

                // Example: byte 0 is 1, so currentValue is false; if EC bit 4 is also false,
                // !false is true, the two differ, and bios_ChangeKey becomes true.
                if (box[0] != 0)//changekey
                {
                    currentValue = false;
                    if (currentValue != !Get_EC_Mem_Flag_Of_WinAndFnKeyChange())
                    {
                        bios_ChangeKey = true;
                    }
                }
                else
                {
                    currentValue = true;
                    if (currentValue != !Get_EC_Mem_Flag_Of_WinAndFnKeyChange())
                    {
                        bios_ChangeKey = true;
                    }
                }

                // Byte 1 is set to 1 and written back once, only the first time it is found zero;
                // the whole buffer goes back with the same length.
                if (box[1] == 0)
                {
                    box[1] = 1;
                    SetUEFIVariableEx("MsiDCVarData", "{DD96BAAF-145E-4F56-B1CF-193256298E99}", box, len);
                }

                //QC3.0
                if (box[2] != 0)
                {
                    isSupport_QC3 = true;
                }
                //QC3.0

                //tile
                if (box[4] != 0)//tile
                {
                    // Value 2 means off and any other nonzero value means on; 0 leaves both tile
                    // fields as they were.
                    isSupport_Tile = true;
                    if (box[4] == 2)
                    {
                        status_Tile = false;
                    }
                    else
                    {
                        status_Tile = true;
                    }
                }
                //tile

                //HyBrid GPU
                if (box[5] != 0)
                {
                    // Example: 0x3C has 0x10 and 0x20 set and 0x40 clear, so all three support
                    // flags become true.
                    byte bytes = box[5];
                    if ((bytes & 0x10) == 0x10)
                    {
                        isSupport_New_GPU_Switch = true;
                    }
                    if ((bytes & 0x20) == 0x20)
                    {
                        isSupport_UMA_Switch = true;
                    }
                    if ((bytes & 0x40) == 0)
                    {
                        isSupport_Discrete_Switch = true;
                    }
                    // Example: (0x3C & 0x0C) >> 2 = 12 >> 2 = 3.
                    currentGPU_Switch_Status = (bytes & 0xc) >> 2;
                }
                //HyBrid GPU

                if (isChangeKey)
                {
                    currentValue = !currentValue;
                }
            }
            catch
            {
                // Covers exceptions from the DLL calls and from the EC read alike, and gives the
                // same result as an empty buffer.
                currentValue = !Get_EC_Mem_Flag_Of_WinAndFnKeyChange();
                isNewWinFnKeyFunction = false;
                return currentValue;
            }
            return currentValue;
        }

        /// <summary>
        /// On the new EC path, WMI2 item 0xe8 is tried first. If that reports failure, or on the
        /// old EC path, the fixed address is read instead.
        /// </summary>
        internal static bool Get_EC_Mem_Flag_Of_WinAndFnKeyChange()
        {
            if (MainWindow.bool_SupportNewEC)
            {
                bool success = false;
                byte[] bytes = NativeNamedPipeClient.WMI2.Get_Data(0xe8, out success);
                if (success)
                {
                    return bytes[0].GetBit(4);
                }
            }
            BitArray value = new BitArray(MSI_App_Service_ReadMemory(Flag_Of_WinAndFnKeyChange, out bool isSuccess));
            BitArray targetValue = new BitArray(MSI_App_Service_ReadMemory(Flag_Of_WinAndFnKeyChange, out isSuccess));



            // BitArray index 4 is bit 4 of the lowest byte, because BitConverter gave the bytes
            // low-first. After a thrown read the bytes are zero, so this returns false.
            return targetValue[4];
        }

        /// <summary>
        /// Writes the key layout to buffer byte 0 and to bit 4 of EC byte 0; isChangeLoacation true
        /// mirrors every choice. Example: isChangeKey, bios_ChangeKey and isChangeLoacation all
        /// false, with EC byte 0x05, gives byte 0 = 1 and EC byte 0x15.
        /// </summary>
        internal static void Set_EC_Mem_Flag_Of_WinAndFnKeyChange(bool isChangeLoacation = false)
        {
            // On the new EC path the EC memory is neither read nor written here, so value stays as
            // four zero bytes. It is not written either when the read fails.
            byte[] value = BitConverter.GetBytes(0);
            bool isSuccess = false;
            if (!MainWindow.bool_SupportNewEC)
            {
                value = MSI_App_Service_ReadMemory(Flag_Of_WinAndFnKeyChange, out isSuccess);
            }
            if (isNewWinFnKeyFunction)
            {
                byte[] box = new byte[4096];
                int len = GetUEFIVariableEx("MsiDCVarData", "{DD96BAAF-145E-4F56-B1CF-193256298E99}", box);
                // Only the lowest byte is changed; the other three bytes read from EC are written
                // back as they came.
                int resultValue = value[0];
                int resultValueInt = 0;
                if (!isChangeLoacation)
                {
                    if (isChangeKey)
                    {
                        box[0] = 0;
                        resultValueInt = resultValue & (~(1 << 4));
                    }
                    else
                    {
                        box[0] = 1;
                        if (bios_ChangeKey)
                        {
                            resultValueInt = resultValue & (~(1 << 4));
                        }
                        else
                        {
                            resultValueInt = resultValue | (1 << 4);
                        }
                    }
                    box[1] = 1;
                    // The buffer is written only after a nonzero read, so an empty read leaves the
                    // stored settings untouched.
                    if (len != 0)
                    {
                        SetUEFIVariableEx("MsiDCVarData", "{DD96BAAF-145E-4F56-B1CF-193256298E99}", box, len);
                    }
                }
                else
                {
                    if (isChangeKey)
                    {
                        box[0] = 1;
                        resultValueInt = resultValue | (1 << 4);
                    }
                    else
                    {
                        box[0] = 0;
                        if (bios_ChangeKey)
                        {
                            resultValueInt = resultValue | (1 << 4);
                        }
                        else
                        {
                            resultValueInt = resultValue & (~(1 << 4));
                        }
                    }
                    box[1] = 1;
                    if (len != 0)
                    {
                        SetUEFIVariableEx("MsiDCVarData", "{DD96BAAF-145E-4F56-B1CF-193256298E99}", box, len);
                    }
                }
                if (isSuccess)
                {
                    value[0] = BitConverter.GetBytes(resultValueInt)[0];
                    MSI_App_Service_WriteMemory(Flag_Of_WinAndFnKeyChange, BitConverter.ToUInt32(value, 0));
                }
            }
            else
            {
                // Old path without the buffer: false sets bit 4 and true clears it, whatever
                // isChangeKey or bios_ChangeKey hold.
                int resultValue = value[0];
                int resultValueInt = 0;
                if (!isChangeLoacation)
                {
                    resultValueInt = resultValue | (1 << 4);
                }
                else
                {
                    resultValueInt = resultValue & (~(1 << 4));
                }
                if (isSuccess)
                {
                    value[0] = BitConverter.GetBytes(resultValueInt)[0];
                    MSI_App_Service_WriteMemory(Flag_Of_WinAndFnKeyChange, BitConverter.ToUInt32(value, 0));
                }
            }
        }

        /// <summary>
        /// Writes 3 for on and 2 for off, the two values that the support check reads back as true
        /// and false for status_Tile.
        /// </summary>
        internal static void Set_BIOS_Flag_Of_Tile(bool isChangeValue = false)
        {
            byte[] box = new byte[4096];
            int len = GetUEFIVariableEx("MsiDCVarData", "{DD96BAAF-145E-4F56-B1CF-193256298E99}", box);
            if (isChangeValue)
            {
                box[4] = 3;
            }
            else
            {
                box[4] = 2;
            }
            if (len != 0)
            {
                SetUEFIVariableEx("MsiDCVarData", "{DD96BAAF-145E-4F56-B1CF-193256298E99}", box, len);
            }
        }

        /// <summary>
        /// Only bits 0 and 1 of byte 5 change. Mode 1 sets bit 0, mode 2 sets bit 1, and mode 0
        /// leaves both clear. Example: 0x3C with mode 2 gives 0x3E. Any other mode leaves the byte
        /// unchanged, but it is still written back.
        /// </summary>
        internal static void Set_BIOS_Flag_Of_New_GPU_Switch(int changeMode = 0)
        {
            byte[] box = new byte[4096];
            int len = GetUEFIVariableEx("MsiDCVarData", "{DD96BAAF-145E-4F56-B1CF-193256298E99}", box);
            switch (changeMode)
            {
                case 0:
                    int resultValueHybrid = box[5] & (~((1 << 0) | (1 << 1)));
                    box[5] = (byte)resultValueHybrid;
                    break;
                case 1:
                    int resultValueDiscrete = box[5] & (~((1 << 0) | (1 << 1)));
                    resultValueDiscrete = resultValueDiscrete | (1 << 0);
                    box[5] = (byte)resultValueDiscrete;
                    break;
                case 2:
                    int resultValueIntegrated = box[5] & (~((1 << 0) | (1 << 1)));
                    resultValueIntegrated = resultValueIntegrated | (1 << 1);
                    box[5] = (byte)resultValueIntegrated;
                    break;
            }
            if (len != 0)
            {
                SetUEFIVariableEx("MsiDCVarData", "{DD96BAAF-145E-4F56-B1CF-193256298E99}", box, len);
            }
        }

        /// <summary>
        /// Returns the 32-bit value as four little-endian bytes, which the callers index as byte 0
        /// and bit 4.
        /// </summary>
        private static byte[] MSI_App_Service_ReadMemory(ulong EcRamAddress, out bool isSuccess)
        {
            uint value;
            isSuccess = false;
            // The pipe connection is opened before every read, so callers need not connect first.
            NativeNamedPipeClient.ConnectNamedPipeServer(IntPtr.Zero);
            try
            {
                value = NativeNamedPipeClient.ReadMemory(EcRamAddress, out isSuccess);
                int count = 0;
                // Up to four reads in total, one second apart. A thrown exception yields 0, and
                // isSuccess is false after a thrown exception or four failed reads.
                while (!isSuccess && (count++ < 3))
                {
                    Thread.Sleep(1000);
                    value = NativeNamedPipeClient.ReadMemory(EcRamAddress, out isSuccess);
                }
            }
            catch
            {
                value = 0;
                isSuccess = false;
            }
            return BitConverter.GetBytes(value);
        }

        /// <summary>
        /// Tries the write up to four times, one second apart. The result is not reported, and an
        /// exception ends the attempts without an error.
        /// </summary>
        public static void MSI_App_Service_WriteMemory(ulong EcRamAddress, uint value)
        {
            NativeNamedPipeClient.ConnectNamedPipeServer(IntPtr.Zero);
            try
            {
                bool isSuccess = NativeNamedPipeClient.WriteMemory(EcRamAddress, value);
                int count = 0;
                while (!isSuccess && (count++ < 3))
                {
                    Thread.Sleep(1000);
                    isSuccess = NativeNamedPipeClient.WriteMemory(EcRamAddress, value);
                }
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// One retry after a false result, and one more after an exception with a longer wait.
        /// Returns 0 only if both tries throw; success reports whether the last try read data.
        /// </summary>
        public static uint MSI_App_Service_ReadMemoryEC(ulong ECRam, out bool success)
        {
            success = false;
            NativeNamedPipeClient.ConnectNamedPipeServer(IntPtr.Zero);
            try
            {
                uint data = NativeNamedPipeClient.ReadMemory(ECRam, out success);
                if (!success)
                {
                    Thread.Sleep(1000);
                    return NativeNamedPipeClient.ReadMemory(ECRam, out success);
                }
                return data;
            }
            catch
            {
                try
                {
                    Thread.Sleep(2000);
                    return NativeNamedPipeClient.ReadMemory(ECRam, out success);
                }
                catch
                {

                }
                return 0;
            }
        }

        /// <summary>
        /// Adds or subtracts 1 on the whole 32-bit value; as a uint, 0 minus 1 wraps to 0xFFFFFFFF.
        /// Nothing is written if the read failed.
        /// </summary>
        internal static void Set_QC_Function(bool isChangeValue)
        {
            uint data = MSI_App_Service_ReadMemoryEC(0xfc00082c, out bool success);
            if (!success)
            {
                return;
            }
            if (isChangeValue)
            {
                data += 1;
            }
            else
            {
                data -= 1;
            }
            MSI_App_Service_WriteMemory(0xfc00082c, data);
        }

        /// <summary>
        /// Only on the new EC path, it makes up to two reads of WMI2 item 0xbf. On success, bit 3
        /// (support) and bit 5 (status) are stored as "1" or "0" in the registry and in the static
        /// fields. Otherwise the fields keep their earlier values.
        /// </summary>
        internal static void Get_EC_Mem_Flag_Of_USB_PowerSupportAndStatus()
        {
            if (MainWindow.bool_SupportNewEC)
            {
                for (int i = 0; i <= 1; i++)
                {
                    bool success = false;
                    NativeNamedPipeClient.ConnectNamedPipeServer(IntPtr.Zero);
                    byte[] bytes = NativeNamedPipeClient.WMI2.Get_Data(0xbf, out success);
                    if (success)
                    {
                        Cfunction.SetRegister(MainWindow.str__GeneralSetting_registry, "USBsup", bytes[0].GetBit(3) ? "1" : "0");
                        Cfunction.SetRegister(MainWindow.str__GeneralSetting_registry, "USBstatus", bytes[0].GetBit(5) ? "1" : "0");
                        isSupport_USB_Power_Change = bytes[0].GetBit(3);
                        status_USB_Power = bytes[0].GetBit(5);
                        return;
                    }
                    else
                    {
                        // The predicate is always false, so this simply waits the full 1000 ms
                        // before the next try.
                        SpinWait.SpinUntil(() => false, 1000);
                    }
                }
            }
        }

        internal static void Set_EC_Mem_Flag_Of_USB_PowerChange(bool isChangeValue)
        {
            // The loop has no early exit, so it runs both passes; each pass that reads
            // successfully writes bit 5 again.
            for (int i = 0; i <= 1; i++)
            {
                bool success = false;
                NativeNamedPipeClient.ConnectNamedPipeServer(IntPtr.Zero);
                byte[] bytes = NativeNamedPipeClient.WMI2.Get_Data(0xbf, out success);
                if (success)
                {
                    bytes[0] = bytes[0].SetBit(5, isChangeValue);
                    NativeNamedPipeClient.WMI2.Set_Data(0xbf, bytes);
                }
                else
                {
                    SpinWait.SpinUntil(() => false, 1000);
                }
            }

            // The same choice is then mirrored into bit 0 of buffer byte 3, keeping its other
            // bits, and only when the buffer read returned data.
            byte[] box = new byte[4096];
            int len = GetUEFIVariableEx("MsiDCVarData", "{DD96BAAF-145E-4F56-B1CF-193256298E99}", box);
            if (len != 0)
            {
                if (isChangeValue)
                {
                    box[3] = (byte)(box[3] | (1));
                }
                else
                {
                    box[3] = (byte)(box[3] & ~(1));
                }
                SetUEFIVariableEx("MsiDCVarData", "{DD96BAAF-145E-4F56-B1CF-193256298E99}", box, len);
            }
        }
    }
}
