/*
 * Tracks one contract to be signed for a member. It holds the paths to the original, temporary and
 * signed PDF and image, the page and scroll position, an optional parent, and the linked member
 * subscription. The contract counts as succeeded only when no signature has failed, which is also
 * true for an empty signatures list.
 */
using System;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using ClubTablet.Helpers;
using System.Collections.Generic;
using System.Linq;

namespace ClubTablet.Utilities
{
    public class RequiredContracts
    {
        public Member member;
        public string originalpath;
        public string signedpath;
        public string temppath;
        public string temppathimage;
        public string signedpathimage;
        public string name;
        public string Content;
        public bool addedtomember;
        public int pagenumber;
        public readonly DateTime createdate;
        public bool succeeded { get { return !signatures.Where(t => !t.succeeded).Any(); } }
        public bool allowskip;
        public int scrollvalue = 10000;
        public Parent ParentValue;
        public List<Signature> signatures = new List<Signature>();
        public MemberSubscription MemberSubscription;
        public RequiredContracts() 
        { 
            // The creation time is fixed when the object is constructed and cannot change
            // afterwards.
            createdate = DateTime.Now;
        }

    }
}
