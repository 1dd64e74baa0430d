/*
 * Declares Invoice in Lib with no properties, so it carries no data.
 */
namespace Lib
{
    public class Invoice
    {
    }
}
