// Stand-in for the maker's service client library: the system service that it talks to, and the
// notebook's embedded controller (EC) behind that service, are not on this machine. The EC's
// memory and bytes live in this process, start at zero as on a fresh device, and hold only what
// callers wrote.
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace NamedPipeClientLib
{
    public static class NativeNamedPipeClient
    {
        public enum RegistryRoot
        {
            HKEY_LOCAL_MACHINE
        }

        /// <summary>
        /// Stand-in setting: false makes the service stop answering, so reads report no success
        /// and writes fail.
        /// </summary>
        public static bool ServiceAnswers = true;

        /// <summary>
        /// Stand-in setting: false makes only memory reads fail, as when the service times out on
        /// the EC, while writes still go through.
        /// </summary>
        public static bool ReadsAnswer = true;

        /// <summary>
        /// The EC's bytes, as WMI2 and the WMI-ACPI stand-in read and write them.
        /// </summary>
        internal static readonly byte[] EcBytes = new byte[256];

        private static readonly Dictionary<ulong, uint> memory = new Dictionary<ulong, uint>();

        public static void ConnectNamedPipeServer(IntPtr hWnd)
        {
        }

        public static uint ReadMemory(ulong address, out bool success)
        {
            success = ServiceAnswers && ReadsAnswer;
            memory.TryGetValue(address, out uint value);
            return success ? value : 0;
        }

        public static bool WriteMemory(ulong address, uint value)
        {
            if (ServiceAnswers)
            {
                memory[address] = value;
            }
            return ServiceAnswers;
        }

        /// <summary>
        /// The service writes the value on the caller's behalf, as a string value under the root.
        /// </summary>
        public static bool WriteRegistry(RegistryRoot root, string subKey, string valueName, string value)
        {
            if (ServiceAnswers)
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(subKey))
                {
                    key.SetValue(valueName, value);
                }
            }
            return ServiceAnswers;
        }

        public static class WMI2
        {
            /// <summary>
            /// Gives the EC byte at item, or null with success false when the service doesn't answer.
            /// </summary>
            public static byte[] Get_Data(int item, out bool success)
            {
                success = ServiceAnswers;
                return success ? new[] { EcBytes[item] } : null;
            }

            /// <summary>
            /// Stores the bytes from item on.
            /// </summary>
            public static bool Set_Data(int item, byte[] data)
            {
                if (ServiceAnswers)
                {
                    Array.Copy(data, 0, EcBytes, item, data.Length);
                }
                return ServiceAnswers;
            }
        }
    }
}
