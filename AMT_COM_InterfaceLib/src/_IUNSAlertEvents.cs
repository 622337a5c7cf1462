using System.Runtime.InteropServices;

namespace AMT_COM_InterfaceLib;

/// <summary>
/// Source interface of the alert events; its Guid is the one that the event provider asks the
/// connection point container for.
/// </summary>
[ComImport]
[Guid("4963AF6F-AFE7-4928-95A6-3AF77F17A646")]
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
[TypeLibType(TypeLibTypeFlags.FDispatchable)]
public interface _IUNSAlertEvents
{
    [DispId(1)]
    void Alert([In] ushort category, [In] uint id, [In][MarshalAs(UnmanagedType.BStr)] string message, [In][MarshalAs(UnmanagedType.BStr)] string messageArg, [In][MarshalAs(UnmanagedType.BStr)] string messageID, [In][MarshalAs(UnmanagedType.BStr)] string dateTime);
}
