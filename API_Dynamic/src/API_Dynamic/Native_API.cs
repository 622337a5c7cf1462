/*
 * Declares managed COM views of a radio manager, its collection of radio instances and each
 * instance, plus enums for system-wide and per-device radio states. A caller gets the collection
 * from IMediaRadioManager.GetRadioInstances, reads its size with GetCount, fetches each
 * IRadioInstance with GetAt, then reads or sets that instance's DEVICE_RADIO_STATE.
 */
using System;
using System.Runtime.InteropServices;

namespace API_Dynamic
{
    public enum SYSTEM_RADIO_STATE
    {
        SRS_RADIO_ENABLED,
        SRS_RADIO_DISABLED,
    }

    /// <summary>
    /// Members take implicit values from zero in declared order, so their position must match the
    /// native numbering.
    /// </summary>
    public enum DEVICE_RADIO_STATE
    {
        DRS_RADIO_ON,
        DRS_SW_RADIO_OFF,
        DRS_HW_RADIO_OFF,
        DRS_SW_HW_RADIO_OFF,
        DRS_HW_RADIO_ON_UNCONTROLLABLE,
        DRS_RADIO_INVALID,
        DRS_HW_RADIO_OFF_UNCONTROLLABLE,
    }

    /// <summary>
    /// These interfaces derive only from IUnknown, so declaration order binds each method to a
    /// native vtable slot; reordering or inserting members calls the wrong native function.
    /// </summary>
    [Guid("6CFDCAB5-FC47-42A5-9241-074B58830E73"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMediaRadioManager
    {
        int GetRadioInstances([MarshalAs(UnmanagedType.Interface)] out IRadioInstanceCollection ppCollection);

        int OnSystemRadioStateChange(SYSTEM_RADIO_STATE sysRadioState, uint uTimeoutSec);
    }

    [Guid("70AA1C9E-F2B4-4C61-86D3-6B9FB75FD1A2"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRadioInstance
    {
        int GetRadioManagerSignature(out Guid pguidSignature);

        int GetInstanceSignature([MarshalAs(UnmanagedType.BStr)] out string pbstrId);

        int GetFriendlyName([In] int lcid, [MarshalAs(UnmanagedType.BStr)] out string pbstrName);

        int GetRadioState(out DEVICE_RADIO_STATE pRadioState);

        int SetRadioState(DEVICE_RADIO_STATE radioState, uint uTimeoutSec);

        bool IsMultiComm();

        bool IsAssociatingDevice();
    }

    [Guid("E5791FAE-5665-4E0C-95BE-5FDE31644185"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRadioInstanceCollection
    {
        int GetCount(out uint pcInstance);

        int GetAt(uint uIndex, [MarshalAs(UnmanagedType.Interface)] out IRadioInstance ppRadioInstance);
    }
}
