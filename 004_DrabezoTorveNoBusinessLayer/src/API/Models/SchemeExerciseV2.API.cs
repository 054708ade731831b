/*
 * Bundles a scheme id, its day names, a report flag and its exercise models.
 */
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class SchemeDaysModelDT
    {
        public bool HasReport { get; set; }
        public List<string> DayName { get; set; }
        public int SchemeId  { get; set; }
        public List<SchemeExerciseV1> Exercises { get; set; }
    }
}
