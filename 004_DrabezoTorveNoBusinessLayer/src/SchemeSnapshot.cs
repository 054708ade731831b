/*
 * Plain data holder for a scheme's settings and its days. Days starts as an empty list, so callers
 * can add to it without a null check.
 */
using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer.Coach.Domain;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SchemeSnapshot
    {
        public string Name { get; set; }
        public int GroupId { get; set; }
        public int Level { get; set; }
        public bool ClubWorkout { get; set; }
        public int? Weeks { get; set; }
        public string Progression { get; set; }
        public string Note { get; set; }
        public int DurationMinutes { get; set; }
        public List<DayDomain> Days { get; set; } = new List<DayDomain>();
    }
}
