/*
 * Input for saving an exercise, with classification arrays, position and movement text, attention
 * point, images and video. Two helper types go with it. One places the exercise in a scheme
 * program. The other describes one image by sequence, delete flag and bytes.
 */
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class ExerciseSaveModel
    {
        /// <summary>
        /// Id starts at -1 instead of 0 when the sender omits it.
        /// </summary>
        public int Id { get; set; } = -1;

        public string Name { get; set; }

        public string[] Groups { get; set; }

        public string[] Muscles { get; set; }

        public string[] Materials { get; set; }

        public int Level { get; set; }

        public string BeginPosition { get; set; }

        public string EndPosition { get; set; }

        public string Movement { get; set; }
        /// <summary>
        /// A single Movement string and a Movements array are both carried, and both can be set at
        /// once.
        /// </summary>
        public string[] Movements { get; set; }

        public string AttentionPoint { get; set; }
        public List<ImageDataModel> ExerciseImages { get; set; }
        /// <summary>
        /// Video can come as raw bytes or as a link. A file name and deletion fields sit alongside
        /// it.
        /// </summary>
        public byte[] ExerciseVideo { get; set; }
        public string ExerciseVideoLink { get; set; }
        public string ExerciseVideoFileName { get; set; }
        public bool IsDeletedVideo { get; set; }
        public string DeleteVideoFileData { get; set; }
        public string token { get; set; }
        public SchemeExerciseOpenModel schemeExercise { get; set; }
    }


    public class SchemeExerciseOpenModel
    {
        public int SchemeId { get; set; }
        public int ExerciseId { get; set; }
        public int SequenceNo { get; set; }
        public int ProgramId { get; set; }
        public bool IsForClub { get; set; }
    }

    public class ImageDataModel
    {
        public int SequenceId { get; set; }
        public bool IsDeleted { get; set; }
        public byte[] ImageBytes { get; set; }
    }
}
