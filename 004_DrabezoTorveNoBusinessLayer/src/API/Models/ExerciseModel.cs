/*
 * Builds API view models for exercises and workout schemes from the domain objects. ExerciseModel
 * copies an Exercise's text fields, then resolves movement tags, image URLs, groups, muscles and
 * materials in separate try blocks. A failure in one part leaves that part's fields unset while
 * the rest are still filled, and only a movement-tag failure is reported, through the connected
 * user's club error call. Group and material lists come from filtering the connected user's full
 * catalogues against the exercise's links, with names translated for langid. ExerciseItemModel
 * flattens a scheme exercise into display fields and a repeats text, and MemberSchemeExerciseModel
 * copies a scheme's header.
 */
using Drabezo.TorveNo.BusinessLayer.API.Helpers;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class ExerciseModel
    {
        public ExerciseModel()
        {
        }

        /// <summary>
        /// Fills the fields from exercise, using _connectUser for lookups, translations and URLs
        /// and langid for the language of group, material and level names. CoverURL,
        /// UsedInWorkoutsCount and Muscles are never set here and stay at their defaults.
        /// </summary>
        public ExerciseModel(ConnectedUser _connectUser, Exercise exercise, string langid)
        {
            this.Id = exercise.Id;
            this.IsActive = exercise.Active;
            this.StartPosition = exercise.StartPosition;
            this.EndPosition = exercise.EndPosition;
            this.Note = exercise.Note;
            this.Description = exercise.Description;
            // Level is the localizer's text for the numeric level. ExerciseLevel further down is a
            // separate translation through LanguageResources, so the two strings can differ.
            this.Level = ExerciseLevelLocalizer.Localize(_connectUser, exercise.Level);
            this.Movement = exercise.Movement;

            // A failing tag lookup does not stop construction: the catch sets an empty list and
            // reports the exercise id and message, so Movements is never null after this block.
            try
            {
                this.Movements = new ExerciseMovements(_connectUser).Get(exercise.Id);
            }
            catch (System.Exception ex)
            {
                this.Movements = new List<string>();
                _connectUser.SendClubError(string.Format("ExerciseModel {0} movement tags: {1}", exercise.Id, ex.Message), "", null);
            }

            List<string> imagesUrl = new List<string>();
            try
            {
                if (exercise.Pictures != null)
                {
                    // Gives one URL per picture in collection order, with an empty string for a
                    // picture without an image, so ImagesUrl stays index-aligned with the
                    // pictures. Example: picture Id 7, SequenceNo 2 gives the GetBaseUrl(0) base
                    // followed by /Home/ShowImage?id=7&sequence=2&hash= and its ImageHash. OfType
                    // drops entries that are not ExercisePicture.
                    var picturesUrl = from p in exercise.Pictures.OfType<ExercisePicture>()
                                      select p.HasImage ? $"{_connectUser.GetBaseUrl(0)}/Home/ShowImage?id={p.Id}&sequence={p.SequenceNo}&hash={p.ImageHash}" : "";
                    imagesUrl.AddRange(picturesUrl);
                    // When Pictures is null, ImagesUrl stays null rather than becoming an empty
                    // array.
                    this.ImagesUrl = imagesUrl.ToArray();
                }

                if (exercise.Pictures != null)
                {
                    this.Cover = exercise.CoverImageInfo;
                    // This query is deferred. ImageInfo is read when Images is enumerated, for
                    // example during serialization, not here, so errors from it are not caught by
                    // this try.
                    this.Images = from picture in exercise.Pictures.OfType<ExercisePicture>() select picture.ImageInfo;
                }
                // Video and IsYoutubeVideo are set only if the picture steps above did not throw;
                // otherwise the empty catch leaves them at null and false.
                this.Video = exercise.Video;
                this.IsYoutubeVideo = exercise.IsYoutubeVideo;
            }
            catch { }

            this.AttentionPoints = exercise.AttentionPoints;
            try
            {
                this.Groups = new List<ExerciseGroupModel>();
                List<int> grupids = new List<int>();
                if (exercise.Groups != null && exercise.Groups.Count > 0)
                {
                    // Walks the connected user's whole group catalogue and keeps the groups linked
                    // to this exercise, so Groups follows the catalogue's order. When the exercise
                    // has no groups, Groups is an empty list and GroupIds stays null.
                    foreach (var grp in _connectUser.ExerciseGroups)
                    {
                        if (exercise.Groups.FindBygroup_idexercise_id(grp.Id, exercise.Id) != null)
                        {
                            grupids.Add(grp.Id);
                            // Group applies its translation rules for langid; only its Description
                            // is kept.
                            Group g = new Group(grp, langid);

                            this.Groups.Add(new ExerciseGroupModel() { Id = grp.Id, Description = g.Description });
                        }
                    }
                    this.GroupIds = grupids.ToArray();
                }
            }
            catch { }
            try
            {
                List<int> muscleids = new List<int>();
                if (exercise.Muscles != null && exercise.Muscles.Count > 0)
                {
                    // Muscle ids are taken straight from the exercise's link rows in their order;
                    // no MuscleModel objects are built.
                    foreach (var muscle in exercise.Muscles)
                    {
                        muscleids.Add(muscle.muscle_id);
                    }
                    this.MuscleIds = muscleids.ToArray();
                }
            }
            catch { }
            try
            {
                this.Materials = new List<MaterialModel>();
                List<int> grupids = new List<int>();
                if (exercise.Materials != null && exercise.Materials.Count > 0)
                {
                    // Uses the same filtering as for groups, this time against the user's material
                    // catalogue. Materials ends empty and MaterialIds null when the exercise has
                    // no materials.
                    foreach (var mat in _connectUser.Materials)
                    {
                        if (exercise.Materials.FindBymaterial_idexercise_id(mat.Id, exercise.Id) != null)
                        {
                            grupids.Add(mat.Id);
                            this.Materials.Add(new MaterialModel() { Id = mat.Id, Description = mat.DescriptionTranslation(langid) });
                        }
                    }
                    this.MaterialIds = grupids.ToArray();
                }
            }
            catch { }

            this.ExerciseLevelValue = exercise.Level;
            // Maps levels 1, 2 and 3 to their translated labels and any other value to an empty
            // string. Example: Level 2 gives Translate("lblMediumlevel", langid), and Level 0
            // gives "".
            this.ExerciseLevel = exercise.Level == 1 ? _connectUser.LanguageResources.Translate("lblbeginnerlevel", langid) :
                                 exercise.Level == 2 ? _connectUser.LanguageResources.Translate("lblMediumlevel", langid) :
                                 exercise.Level == 3 ? _connectUser.LanguageResources.Translate("lblHardLevel", langid) : "";
        }

        public bool IsActive { get; set; }
        public string Description { get; set; }
        public int Id { get; set; }
        public ImageInfo Cover { get; set; }
        public string CoverURL { get; set; }
        public string EndPosition { get; set; }
        public string StartPosition { get; set; }
        public string Note { get; set; }
        public IEnumerable<ImageInfo> Images { get; set; }
        public string Level { get; set; }
        public string Movement { get; set; }
        public List<string> Movements { get; set; }
        public string Video { get; set; }
        public bool IsYoutubeVideo { get; set; }
        public int? UsedInWorkoutsCount { get; set; }
        public string AttentionPoints { get; set; }
        public int[] GroupIds { get; set; }
        public int[] MuscleIds { get; set; }
        public int[] MaterialIds { get; set; }
        public List<ExerciseGroupModel> Groups { get; set; }
        public List<MaterialModel> Materials { get; set; }
        public List<MuscleModel> Muscles { get; set; }
        public int ExerciseLevelValue { get; set; }
        public string ExerciseLevel { get; set; }
        public string[] ImagesUrl { get; set; }
    }

    internal class ExerciseItemModel
    {
        /// <summary>
        /// Everything up to the pictures sits in one try. If a step throws, for example on a
        /// picture whose Image is not a Bitmap, later fields in the block stay unset and Pictures
        /// keeps the bitmaps added so far.
        /// </summary>
        public ExerciseItemModel(MemberSchemeExercise exerciseRaw)
        {
            try
            {
                Exercise exercise = exerciseRaw.Exercise;

                Title = exercise.Description;

                BeginPosition = exercise.StartPosition;

                Movement = exercise.Movement;

                EndPosition = exercise.EndPosition;

                MovieUrl = exercise.Video;

                Pictures = new List<Bitmap>();
                foreach (ExercisePicture picture in exercise.Pictures)
                {
                    {
                        Pictures.Add((Bitmap)picture.Image);
                    }
                }
            }
            catch { }

            // With both sets and repeats, the text reads sets x repeats, so 3 sets of 12 gives "3
            // x 12". With repeats only it is "12", and with no repeats it stays empty even when
            // sets exist. Every accessor here is read with argument 1.
            Repeats = "";
            if (exerciseRaw.get_HasRepeats(1) && exerciseRaw.get_HasRepeats(1))
            {
                if (exerciseRaw.get_HasSets(1) && exerciseRaw.get_HasSets(1))
                {
                    Repeats = string.Format("{0} x {1}", exerciseRaw.get_Sets(1), exerciseRaw.get_Repeats(1));
                }
                else
                {
                    Repeats = exerciseRaw.get_Repeats(1).ToString();
                }
            }
            if (exerciseRaw.get_HasSets(1) && exerciseRaw.get_HasSets(1))
            {
                Sets = exerciseRaw.get_Sets(1);
            }
            if (exerciseRaw.HasDuration && exerciseRaw.HasDuration)
            {
                // Truncates to whole minutes, so 90 seconds gives 1.
                Duration = (int)exerciseRaw.Duration.TotalMinutes;
            }
            if (exerciseRaw.get_HasWeight(1) && exerciseRaw.get_HasWeight(1))
            {
                Weight = exerciseRaw.get_Weight(1);
            }
        }
        public int Sets { get; set; }
        public int Duration { get; set; }
        public decimal Weight { get; set; }
        public List<Bitmap> Pictures { get; set; }
        public string Repeats { get; set; }
        public string MovieUrl { get; set; }
        public string Title { get; set; }
        public string BeginPosition { get; set; }
        public string Movement { get; set; }
        public string EndPosition { get; set; }
    }
    internal class MemberSchemeExerciseModel
    {
        public MemberSchemeExerciseModel(MemberScheme memberscheme)
        {
            Id = memberscheme.Id;
            Title = memberscheme.Description;
            TemplateId = memberscheme.TemplateId;
            LevelStr = memberscheme.Level;
            // A scheme without a ValidUntil gets DateTime.MaxValue, so date comparisons treat it
            // as never expiring without a null check.
            ValidTo = memberscheme.HasValidUntil ? memberscheme.ValidUntil : System.DateTime.MaxValue;
            Note = memberscheme.Note;
        }
        public MemberSchemeExerciseModel() { 
        }
        public string Title{ get; set; }
        public string Note { get; set; }
        public System.DateTime ValidTo { get; set; }
        public int LevelStr{ get; set; }
        public int TemplateId{ get; set; }
        public int Id{ get; set; }
    }
}
