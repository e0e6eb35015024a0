/*
 * Carries an SMS reply: a numeric code, message text and task id.
 */
using System.Web;

namespace DormeVex.WebApi.Models
{
    public class SMSRepModel
    {
        public int code { get; set; }
        public string message { get; set; }
        public string taskId { get; set; }
    }
}
