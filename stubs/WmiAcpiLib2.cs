// Stand-in for the maker's WMI-ACPI library: the notebook's firmware, whose WMI methods read and
// write the embedded controller's bytes, is not on this machine. It works on the same EC bytes as
// the service client stand-in.
using System;
using NamedPipeClientLib;

namespace MSIWMIACPI2
{
    public class WmiAcpiLib2
    {
        private static int wmiMajorVersion = 2;

        /// <summary>
        /// The firmware's WMI interface version: a stand-in setting, shared by every instance as
        /// the firmware is, 2 unless set.
        /// </summary>
        public int WmiMajorVersion
        {
            get { return wmiMajorVersion; }
            set { wmiMajorVersion = value; }
        }

        public enum Methods
        {
            ReadEc,
            WriteEc
        }

        public class InvokeResults
        {
            public bool InvokeMethodResult;
            public int Flag;
            public byte[] Data;
            public string Message;
        }

        /// <summary>
        /// ReadEc fills as many bytes as data holds from address on; WriteEc stores data there.
        /// Below version 2 the firmware has neither method.
        /// </summary>
        public InvokeResults InvokeWmiMethod(Methods method, int address, byte[] data)
        {
            if (wmiMajorVersion < 2)
            {
                return new InvokeResults { Message = "WMI interface version " + wmiMajorVersion + " has no method " + method + "." };
            }
            byte[] result = new byte[data.Length];
            if (method == Methods.ReadEc)
            {
                Array.Copy(NativeNamedPipeClient.EcBytes, address, result, 0, data.Length);
            }
            else
            {
                Array.Copy(data, 0, NativeNamedPipeClient.EcBytes, address, data.Length);
                Array.Copy(data, result, data.Length);
            }
            return new InvokeResults { InvokeMethodResult = true, Flag = 1, Data = result, Message = "" };
        }
    }
}
