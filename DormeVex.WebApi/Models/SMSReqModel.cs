/*
 * Carries one SMS request: app id, time value, token, message text and the phone numbers to send
 * it to.
 */
using System.Collections.Generic;
using System.Web;
using DormeVex.Entity;

namespace DormeVex.WebApi.Models
{
    public class SMSReqModel
    {
        public string appId { get; set; }
        public string timeSpan { get; set; }
        public string token { get; set; }
        public string smsContent { get; set; }
        public List<string> phoneList { get; set; }
    }
}
