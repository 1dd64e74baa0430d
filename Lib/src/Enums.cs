/*
 * Declares Enums, a class in Lib that has no members at all.
 */
namespace Lib
{
    public class Enums
    {
    }
}
