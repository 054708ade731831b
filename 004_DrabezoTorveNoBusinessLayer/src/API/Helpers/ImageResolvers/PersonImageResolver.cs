namespace Drabezo.TorveNo.BusinessLayer.API.Helpers.ImageResolvers
{
    using System;
    using Drabezo.TorveNo.DataLayer;
    using Microsoft.Data.SqlClient;

    public class PersonImageResolver : IImageResolver
    {
        /// <summary>
        /// Returns the raw picture bytes of the member whose id is pairs[0]. Returns null when pairs
        /// is empty, the member has no picture, or the lookup throws.
        /// </summary>
        public byte[] Resolve(ConnectedUser _connectUser, string[] pairs)
        {
            if (pairs == null || pairs.Length < 1) return null;

            var id = int.Parse(pairs[0]);

            try
            {
                using (SqlConnection sqlConnection = _connectUser.GetConnection())
                {
                    return DLMembers.GetPicture(sqlConnection, id);
                }
            }
            catch (Exception error)
            {
                _connectUser.InsertLoggingError(error, "Resolve");

                return null;
            }
        }
    }
}
