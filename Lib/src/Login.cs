/*
 * Holds the current frKullanici in one static, settable property shared process-wide.
 */
namespace Lib
{
    public static class Login
    {
        public static frKullanici Kullanicim { get; set; }        
    }

}
