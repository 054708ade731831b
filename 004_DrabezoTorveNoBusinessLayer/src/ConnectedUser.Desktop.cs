using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// What the desktop (003) reads of the session beyond the other programs.
    /// </summary>
    public partial class ConnectedUser
    {
        private DateTime? mCreatedOn;

        /// <summary>
        /// When the database was created; default when it can't be read.
        /// </summary>
        public DateTime CreatedOn
        {
            get
            {
                if (mCreatedOn == null)
                {
                    try
                    {
                        mCreatedOn = WithConnection(cn => Drabezo.TorveNo.DataLayer.DLDatabase.SelectCreatedDate(cn) ?? default(DateTime));
                    }
                    catch
                    {
                        mCreatedOn = default(DateTime);
                    }
                }
                return mCreatedOn.Value;
            }
        }
        /// <summary>
        /// Whether the signed-in employee administers the club: may change employees, and so their rights.
        /// </summary>
        public bool IsAdmin => CurrentEmployee?.AllowEmployeeUpdate == true;
    }
}
