/*
 * Customer category values that GetCustomerType returns.
 */
namespace AMT_COM_InterfaceLib;

public enum CUSTOMER_TYPE
{
    CORPORATE = 0,
    CONSUMER = 1,
    WRONG_CUSTOMER_TYPE = 2
}
