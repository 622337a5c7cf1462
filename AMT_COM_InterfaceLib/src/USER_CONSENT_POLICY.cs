namespace AMT_COM_InterfaceLib;

/// <summary>
/// Returned by GetUserConsentState.
/// </summary>
public enum USER_CONSENT_POLICY
{
}
