/*
 * States that GetTheFeatureState reports for one feature.
 */
namespace AMT_COM_InterfaceLib;

public enum FEATURE_STATE
{
    NOT_PRESENT = 0,
    DISABLED = 1,
    ENABLED = 2,
    AVAILABLE = 3
}
