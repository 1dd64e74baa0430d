/*
 * Response shape: the RESP_INVOICES list, the IS_SUCCESS flag, and the USER_MSG, ERROR_CODE and
 * ERROR_DETAIL texts.
 */
using System.Collections.Generic;

namespace Lib
{
    public class Ticari1FaturaCevap
    {
        public List<RESPINVOICE> RESP_INVOICES { get; set; }
        public string USER_MSG { get; set; }
        public string ERROR_DETAIL { get; set; }
        public bool IS_SUCCESS { get; set; }
        public string ERROR_CODE { get; set; }

    }
}
