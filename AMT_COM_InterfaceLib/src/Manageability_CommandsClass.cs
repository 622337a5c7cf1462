/*
 * Wraps the COM class with the Guid below. FCanCreate lets managed code construct it with new,
 * which creates the COM object. ClassInterfaceType.None means no class interface is generated, so
 * calls go through the implemented interfaces. Every method is extern with InternalCall, so the
 * runtime forwards each call to the COM object. The dispatch ids and signatures copy
 * IManageability_Commands exactly, and they must stay identical or calls through the class and the
 * interface would disagree.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AMT_COM_InterfaceLib;

[ComImport]
[TypeLibType(TypeLibTypeFlags.FCanCreate)]
[Guid("7CABC14E-7C51-4AAA-AE3F-CFEB42D5016A")]
[ClassInterface(ClassInterfaceType.None)]
public class Manageability_CommandsClass : IManageability_Commands, Manageability_Commands
{
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(3)]
    public virtual extern void GetTheFeatureState([In] FEATURES feat, out FEATURE_STATE pState);

    /// <summary>
    /// The runtime converts the VT_I2 SAFEARRAY into a new short[] after the COM call returns.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(4)]
    public virtual extern void GetFeaturesState([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I2)] out short[] ppStates);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(5)]
    public virtual extern void GetCustomerType(out CUSTOMER_TYPE pType);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(6)]
    public virtual extern void GetPlatformType(out PLATFORM_TYPE pType);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(7)]
    public virtual extern void GetMenageabiltyMode(out MENAGEABILTY_MODE pMode);

    /// <summary>
    /// The version string is marshaled from a BSTR; the two bool outputs use the runtime's default
    /// COM boolean marshaling.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(8)]
    public virtual extern void GetFWInfo([MarshalAs(UnmanagedType.BStr)] out string pMEBxVersion, out uint pBiosBootState, out bool pCryptoFuseEnable, out bool pLocalFWupdateEnable);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(9)]
    public virtual extern void GetPMCVersion([MarshalAs(UnmanagedType.BStr)] out string pFwVer);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(10)]
    public virtual extern void IsMeasuredBootState(out bool pState);
}
