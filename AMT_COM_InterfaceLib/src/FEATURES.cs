/*
 * Feature identifiers passed to GetTheFeatureState.
 */
namespace AMT_COM_InterfaceLib;

public enum FEATURES
{
    AMT = 0,
    IRWT = 1,
    QST = 2,
    TDT = 3,
    SOFTCREEK = 4,
    VE = 5,
    DT = 6,
    NAND = 7,
    MPC = 8,
    ICC_OVER_CLOCK_IN = 9,
    PAV = 10,
    SPK = 11,
    RCA = 12,
    RPAT = 13,
    IPV6 = 14,
    KVM = 15,
    OCH = 16,
    DAL = 17,
    TLS = 18,
    CILA = 19,
    LAKEHOUSTON = 20,
    PSR = 21,
    /// <summary>
    /// FEATURES_NUM equals the count of the 22 values before it (0 to 21) and is not a feature
    /// itself.
    /// </summary>
    FEATURES_NUM = 22
}
