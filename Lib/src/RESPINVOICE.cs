/*
 * Declares RESPINVOICE in Lib with no properties, so it holds nothing.
 */
namespace Lib
{
    public class RESPINVOICE
    {
    }
}
