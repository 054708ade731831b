namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Defines a base class for entities with a sequence number, an active flag and an owning club.
    /// </summary>
    public abstract class BaseEntity : BusinessObject
    {
        public bool IsNew;
        public bool IsDeleted;

        public virtual int SequenceNo { get; set; }
        public virtual bool Active { get; set; }
        public virtual int OwnerId { get; set; }

        public Club Owner { get => ConnectedUser.Clubs.FindByClubId(OwnerId); }

        protected BaseEntity() { ; }

        public abstract string Description { get; set; }

        public abstract ReturnModel Update(string aEmployee = "");

        public abstract bool Delete(string aEmployee = "");

        public abstract bool IsInUse();

        public virtual bool HasClubAccess(int aOwnerId)
        {
            // An owner of 0 on either side means all clubs, so access is granted.
            if (aOwnerId == 0 || OwnerId == 0)
            {
                return true;
            }
            return OwnerId == aOwnerId;
        }
    }
}
