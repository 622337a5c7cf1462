/*
 * Platform form factors that GetPlatformType returns.
 */
namespace AMT_COM_InterfaceLib;

public enum PLATFORM_TYPE
{
    MOBILE = 0,
    DESKTOP = 1,
    SERVER = 2,
    WORKSTATION = 3
}
