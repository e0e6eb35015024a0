/*
 * Holds the id and name of one user.
 */
using System.Web;

namespace DormeVex.WebApi.Models
{
    public class OnlineModel
    {
        public int userId { get; set; }
        public string userName { get; set; }
    }
}
