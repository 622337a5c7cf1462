/*
 * Management mode values that GetMenageabiltyMode returns.
 */
namespace AMT_COM_InterfaceLib;

public enum MENAGEABILTY_MODE
{
    NONE = 0,
    NOT_KNOWN = 1,
    VPRO = 2,
    STANDARD = 3,
    L3 = 4,
    SBT = 5
}
