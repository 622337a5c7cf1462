/*
 * Declares an empty class with no members or behavior.
 */
using System.Security.Principal;

namespace API_Dynamic
{
    class RadioManager
    {

    }
}
