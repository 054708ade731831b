/*
 * Plain property bags describing one exercise, with its description, cover image hash and level,
 * plus lists of linked groups, materials and muscles, each given as an id with its description.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ExerciseViewModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public bool HasCoverImage { get; set; }
        public string ImageHash { get; set; }
        public int Level { get; set; }
        /// <summary>
        /// The three list properties have no initializer, so they stay null until a caller assigns
        /// them; check before iterating.
        /// </summary>
        public List<ExerciseGroupViewModel> Groups { get; set; }
        public List<ExerciseMaterialViewModel> Materials { get; set; }
        public List<ExerciseMuscleViewModel> Muscles { get; set; }
    }

    public class ExerciseGroupViewModel
    {
        public int GroupId { get; set; }
        public string Description { get; set; }
    }

    public class ExerciseMaterialViewModel
    {
        public int MaterialId { get; set; }
        public string Description { get; set; }
    }

    public class ExerciseMuscleViewModel
    {
        public int MuscleId { get; set; }
        public string Description { get; set; }
    }
}
