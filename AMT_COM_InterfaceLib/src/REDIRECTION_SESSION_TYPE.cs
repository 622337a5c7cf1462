namespace AMT_COM_InterfaceLib;

/// <summary>
/// Taken by GetRedirectionSessionLinkTechnology.
/// </summary>
public enum REDIRECTION_SESSION_TYPE
{
}
