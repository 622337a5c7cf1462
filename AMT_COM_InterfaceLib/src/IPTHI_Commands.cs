/*
 * Dual, non-extensible COM interface with consecutive dispatch ids 1 to 44. Most members are
 * queries that fill out parameters: shorts for states, BSTRs for text and SAFEARRAYs of bytes for
 * binary data. The rest trigger actions or set values. Several come in pairs, such as open and
 * close, get and set, or text and raw forms of the same data.
 */
using System.Runtime.InteropServices;

namespace AMT_COM_InterfaceLib;

[ComImport]
[Guid("7F500119-6CE4-42F2-8AF9-FD602BEC79F7")]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
public interface IPTHI_Commands
{
    [DispId(1)]
    void GetAMTVersion([MarshalAs(UnmanagedType.BStr)] out string AMTVersion);

    [DispId(2)]
    void GetLMSVersion([MarshalAs(UnmanagedType.BStr)] out string sVersion);

    [DispId(3)]
    void GetHeciVersion([MarshalAs(UnmanagedType.BStr)] out string sVersion);

    [DispId(4)]
    void GetProvisioningMode(out short pProvisioningMode);

    [DispId(5)]
    void GetProvisioningTlsMode(out short pProvisioningTlsMode);

    [DispId(6)]
    void GetProvisioningState(out short pProvisioningState);

    /// <summary>
    /// Returns status, connection type and trigger as three separate shorts in one call.
    /// </summary>
    [DispId(7)]
    void GetNetworkConnectionStatus(out short pStatus, out short pConnectionType, out short pConnectionTrigger);

    [DispId(8)]
    void GetUserInitiatedEnabled(out short pStatus);

    [DispId(9)]
    void getWebUIState(out short pState);

    [DispId(10)]
    void GetPowerPolicy([MarshalAs(UnmanagedType.BStr)] out string bstrPolicy);

    [DispId(11)]
    void GetLastResetReason(out short pReason);

    [DispId(12)]
    void GetRedirectionStatus(out short pSOL, out short pIDER);

    [DispId(13)]
    void GetSystemDefenseStatus(out short pStatus);

    /// <summary>
    /// The ConnectionType input selects which connection is read. The call fills a DHCP flag, IP
    /// and MAC strings, link status and two wireless flags.
    /// </summary>
    [DispId(14)]
    void GetNetworkSettings([In] short ConnectionType, out short pDhcpEnabled, [MarshalAs(UnmanagedType.BStr)] out string bstrIpAddress, [MarshalAs(UnmanagedType.BStr)] out string bstrMacAddress, out short pLinkStatus, out short pWirelessControl, out short pWirelessConfEnabled);

    [DispId(15)]
    void GetSystemUUID([MarshalAs(UnmanagedType.BStr)] out string bstrUUID);

    /// <summary>
    /// Counterpart of CloseUserInitiatedConnection at dispatch id 17; neither method takes
    /// arguments or returns a value.
    /// </summary>
    [DispId(16)]
    void OpenUserInitiatedConnection();

    [DispId(17)]
    void CloseUserInitiatedConnection();

    /// <summary>
    /// pResponse is marshaled as a VARIANT into an object, so callers must check its runtime type
    /// before using it; the other outputs are BSTRs and a flag.
    /// </summary>
    [DispId(18)]
    void GetIPv6NetworkSettings([In] short ConnectionType, [MarshalAs(UnmanagedType.BStr)] out string IPv6DefaultRouter, [MarshalAs(UnmanagedType.BStr)] out string PrimaryDNS, [MarshalAs(UnmanagedType.BStr)] out string SecondaryDNS, [MarshalAs(UnmanagedType.Struct)] out object pResponse, out bool pIpv6Enable);

    [DispId(19)]
    void TerminateKVMSession();

    [DispId(20)]
    void GetKVMRedirectionState(out bool pEnabled, out bool pConnected);

    /// <summary>
    /// The sprite language and zoom each have a getter and setter, and GetSpriteParameters reads
    /// both in one call.
    /// </summary>
    [DispId(21)]
    void GetSpriteLanguage(out short Language);

    [DispId(22)]
    void SetSpriteLanguage([In] short Language);

    [DispId(23)]
    void GetSpriteZoom(out short Zoom);

    [DispId(24)]
    void SetSpriteZoom([In] short Zoom);

    [DispId(25)]
    void GetSpriteParameters(out short Language, out short Zoom);

    /// <summary>
    /// pCertHash comes back as a SAFEARRAY of bytes converted to byte[]; the timestamp is a BSTR,
    /// not a DateTime.
    /// </summary>
    [DispId(26)]
    void GetConfigurationInfo(out short pControlMode, out short pProvisioningMethod, [MarshalAs(UnmanagedType.BStr)] out string pCreationTimeStamp, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] out byte[] pCertHash);

    [DispId(27)]
    void TerminateRemedySessions();

    [DispId(28)]
    void GetUserConsentState(out short pState, out USER_CONSENT_POLICY pPolicy);

    [DispId(29)]
    void GetWLANLinkInfo(out uint pPreference, out uint pControl, out uint pProtection);

    [DispId(30)]
    void SetLinkPreferenceToHost();

    [DispId(31)]
    void InitiateUserConnection(out short pStatus);

    [DispId(32)]
    void userInitiatedPolicyRuleExists(out short pStatus);

    [DispId(33)]
    void snmpEventSubscriberExists(out short pExists);

    [DispId(34)]
    void CILAFilterCollectionSubscriptionExists(out short pExists);

    /// <summary>
    /// Sends the struct by value with its four inline display entries and no count.
    /// </summary>
    [DispId(35)]
    void UpdateScreenSettings([In] EXTENDED_DISPLAY_PARAMETERS_ eExtendedDisplayParameters);

    /// <summary>
    /// Same payload as UpdateScreenSettings, plus numOfDisplays given separately from the fixed
    /// four-entry array.
    /// </summary>
    [DispId(36)]
    void UpdateScreenSettings2([In] EXTENDED_DISPLAY_PARAMETERS_ eExtendedDisplayParameters, [In] short numOfDisplays);

    [DispId(37)]
    void GetRedirectionSessionLinkTechnology([In] REDIRECTION_SESSION_TYPE sessionType, out short pLinkTechnology);

    [DispId(38)]
    void IsRebootAfterProvisioningNeeded(out bool pNeeded);

    /// <summary>
    /// Inputs are the proxy FQDN and port, the gateway MAC as a SAFEARRAY of bytes, and a DNS
    /// suffix string.
    /// </summary>
    [DispId(39)]
    void ProxyAddProxyEntry([In][MarshalAs(UnmanagedType.BStr)] string proxy_fqdn, [In] ushort proxy_port, [In][MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] byte[] gateway_mac_address, [In][MarshalAs(UnmanagedType.BStr)] string network_dns_suffix);

    [DispId(40)]
    void userInitiatedPolicyRuleForLocalMpsExists(out short pStatus);

    [DispId(41)]
    void GetPlatformServiceRecord([MarshalAs(UnmanagedType.BStr)] out string bstrPSR);

    /// <summary>
    /// Binary form of the record that GetPlatformServiceRecord returns as a BSTR.
    /// </summary>
    [DispId(42)]
    void GetPlatformServiceRecordRaw([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] out byte[] binPSR);

    [DispId(43)]
    void GetUPIDFeatureState(out bool pState);

    /// <summary>
    /// Setter paired with GetUPIDFeatureState at dispatch id 43.
    /// </summary>
    [DispId(44)]
    void SetUPIDFeatureState([In] bool State);
}
