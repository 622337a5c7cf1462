/*
 * Dual COM interface with dispatch ids 1 and 2, which AT_DeviceClass repeats. Both methods return
 * results through out parameters, with strings as BSTRs.
 */
using System.Runtime.InteropServices;

namespace AMT_COM_InterfaceLib;

[ComImport]
[Guid("795982AA-D73D-4242-AEDD-2C0116B3E5F9")]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
public interface IAT_Device
{
    [DispId(1)]
    void GetATDeviceInfo(out short pState, [MarshalAs(UnmanagedType.BStr)] out string bstrInfo);

    [DispId(2)]
    void GetAuditLogs([MarshalAs(UnmanagedType.BStr)] out string bstrAuditLogs);
}
