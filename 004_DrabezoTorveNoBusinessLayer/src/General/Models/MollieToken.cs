/*
 * Holds refresh and access tokens with an expiry time; the defaults are empty strings and the
 * current local time.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.General.Models
{
    public class MollieToken
    {
        public string RefreshToken = "";
        public string AccessToken = "";
        public DateTime ValidUntil = DateTime.Now;
    }


}
