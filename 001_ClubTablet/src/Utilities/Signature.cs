/*
 * Plain data holder that pairs a member with descriptive text, a success flag, a bitmap and two
 * numeric offsets.
 */
using Drabezo.TorveNo.BusinessLayer;
using System.Drawing;

namespace ClubTablet.Utilities
{
    public class Signature
    {
        public Member member;
        public string Description;
        public string Location;
        public bool succeeded;
        public Bitmap bitmap;
        public double dx = 330;
        public double dy = 1400;
    }
}
