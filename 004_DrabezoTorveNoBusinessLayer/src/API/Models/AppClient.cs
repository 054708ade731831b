using System;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    // Represents the client making the API request
    [Flags]
    public enum AppClient
    {
        /// <summary>
        /// Implicit numbering gives Android 0 and iOS 1.
        /// </summary>
        Android,
        iOS,
    }
}
