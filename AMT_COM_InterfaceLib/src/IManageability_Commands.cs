/*
 * Dual, non-extensible COM interface of queries on platform and firmware state; its dispatch ids
 * start at 3. Manageability_CommandsClass implements it with matching ids. Every method returns
 * through out parameters, and the enums from this namespace cross as their integer values.
 */
using System.Runtime.InteropServices;

namespace AMT_COM_InterfaceLib;

[ComImport]
[Guid("86D71C1F-A911-4A55-A455-C7E4111C8EDF")]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
public interface IManageability_Commands
{
    [DispId(3)]
    void GetTheFeatureState([In] FEATURES feat, out FEATURE_STATE pState);

    /// <summary>
    /// The array comes back as a SAFEARRAY of 16-bit integers and arrives as a short[].
    /// </summary>
    [DispId(4)]
    void GetFeaturesState([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I2)] out short[] ppStates);

    [DispId(5)]
    void GetCustomerType(out CUSTOMER_TYPE pType);

    [DispId(6)]
    void GetPlatformType(out PLATFORM_TYPE pType);

    [DispId(7)]
    void GetMenageabiltyMode(out MENAGEABILTY_MODE pMode);

    /// <summary>
    /// Returns one BSTR version string plus a numeric boot state and two boolean flags.
    /// </summary>
    [DispId(8)]
    void GetFWInfo([MarshalAs(UnmanagedType.BStr)] out string pMEBxVersion, out uint pBiosBootState, out bool pCryptoFuseEnable, out bool pLocalFWupdateEnable);

    [DispId(9)]
    void GetPMCVersion([MarshalAs(UnmanagedType.BStr)] out string pFwVer);

    [DispId(10)]
    void IsMeasuredBootState(out bool pState);
}
