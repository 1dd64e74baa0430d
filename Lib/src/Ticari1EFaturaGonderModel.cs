/*
 * Request body: API_KEY and SECRET_KEY with MUSTERI_ID, then the lowercase invoices list.
 */
using System.Collections.Generic;

namespace Lib
{
    public class Ticari1EFaturaGonderModel
    {
        public string API_KEY { get; set; }
        public string SECRET_KEY { get; set; }
        public int MUSTERI_ID { get; set; }
        public List<Invoice> invoices { get; set; }


    }
}
