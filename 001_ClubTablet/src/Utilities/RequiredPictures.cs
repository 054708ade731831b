/*
 * Tracks one picture required for a member. It counts as succeeded once path is non-blank,
 * whatever the refused flag says.
 */
using System;
using Drabezo.TorveNo.BusinessLayer;
using ClubTablet.Helpers;
using ClubTablet.Utilities;

namespace ClubTablet.Utilities
{
    public class RequiredPictures
    {
        public Member member;
        public string path;
        public string command;
        public bool refused;
        public string name;
        public bool addedtomember;
        public bool succeeded { get { return !String.IsNullOrWhiteSpace(path); } }
    }
}
