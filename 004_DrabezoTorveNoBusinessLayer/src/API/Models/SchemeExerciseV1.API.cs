/*
 * Flattens one scheme exercise into an API model. The source is either a member's copy or a
 * template exercise. Each constructor copies the scalar settings, unrolls the eight numbered set
 * slots into parallel lists and builds readable repeat lines through translation lookups. It then
 * finds the exercise's materials, groups and muscles by scanning the full lookup tables held by
 * the connected user. Both constructors work in the same order and leave every property at its
 * default when the source exercise is null. Image data and URLs are filled only when images are
 * wanted and the exercise has pictures.
 */
using System;
using Drabezo.TorveNo.BusinessLayer.API.Helpers;
using Drabezo.TorveNo.DataLayer;
using System.Collections.Generic;
using System.Linq;
using System.Data;


namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    /// <summary>
    /// API view of one exercise inside a scheme. The Has* flags tell which paired values were
    /// filled; values that were not filled keep their type defaults (0, null, TimeSpan.Zero).
    /// </summary>
    public class SchemeExerciseV1
    {
        public bool HasEndPosition { get; set; }

        public string EndPosition { get; set; }

        public bool HasStartPosition { get; set; }

        public string StartPosition { get; set; }

        public bool HasMovement { get; set; }

        public string Movement { get; set; }

        /// <summary>
        /// Numeric level of the scheme entry, set only when HasLevel is true; Level holds its
        /// localized text.
        /// </summary>
        public int LevelRaw { get; set; }

        public string Description { get; set; }

        public int Id { get; set; }

        public int SequenceId { get; set; }

        public ImageInfo Cover { get; set; }

        public string Note { get; set; }

        public IEnumerable<ImageInfo> Images { get; set; }

        public IEnumerable<string> ImageUrls { get; set; }

        public bool HasDuration { get; set; }

        public bool HasLevel { get; set; }

        public bool HasSets { get; set; }

        public bool HasWeight { get; set; }

        public bool HasRepeats { get; set; }

        public bool HasRestTime { get; set; }

        public bool HasVideo { get; set; }

        public TimeSpan Duration { get; set; }

        public string Level { get; set; }

        public TimeSpan RestTime { get; set; }

        public string Video { get; set; }

        public int ProgramId { get; set; }

        public string DayName { get; set; }

        public int SchemeId { get; set; }

        /// <summary>
        /// Holds one readable line per slot that has repeats, so it can have fewer than eight
        /// entries. Its indexes do not line up with the per-slot lists; with repeats only in slots
        /// 2 and 5 it has two entries.
        /// </summary>
        public List<String> RepeatList { get; set; }

        public List<ExerciseGroupModel> Groups { get; set; }

        public List<MaterialModel> Materials { get; set; }

        public List<MuscleModel> Muscles { get;set; }

        /// <summary>
        /// Superset number of the entry. A value above zero makes the constructors read
        /// SupersetRounds and SupersetRestSeconds; at zero those keep 0 and null.
        /// </summary>
        public int Superset { get; set; }

        /// <summary>
        /// The per-slot lists below are filled slot by slot for slots 1 to 8, so index 0 holds slot
        /// 1. PerSide in the template constructor is the exception: it comes from the source and
        /// takes whatever length the source has.
        /// </summary>
        public List<string> Repeats { get; set; }
        public List<bool> HasRepeatsArray { get; set; }
        public List<decimal> Weight { get; set; }
        public List<bool> HasWeightArray { get; set; }
        public List<string> Types { get; set; }
        /// <summary>
        /// Rest per slot in whole seconds, or null when the slot has no rest time; the int cast
        /// truncates, so 45.9 s becomes 45.
        /// </summary>
        public List<int?> RestSeconds { get; set; }
        public List<string> RepUnit { get; set; }
        public List<string> WeightUnit { get; set; }
        public List<bool> PerSide { get; set; }
        public int SupersetRounds { get; set; }
        public int? SupersetRestSeconds { get; set; }
        public List<int> Sets { get; set; }
        public List<bool> HasSetsArray { get; set; }
        /// <summary>
        /// Level of the underlying exercise itself, read separately from LevelRaw, which comes from
        /// the scheme entry; ExerciseLevel is its label for 1, 2 or 3 and is empty for any other
        /// value.
        /// </summary>
        public int ExerciseLevelValue { get; set; }
        public string ExerciseLevel { get; set; }
        public string AttentionPoints { get; set; }
        /// <summary>
        /// Starts as an empty string, so it is never null when images are skipped or absent.
        /// </summary>
        public string CoverImageUrl { get; set; } = "";

        /// <summary>
        /// Leaves every list and string null except CoverImageUrl, which starts empty.
        /// </summary>
        public SchemeExerciseV1() { }

        /// <summary>
        /// Builds the model from a member's scheme exercise. Material and group descriptions use
        /// aLanguageId when it is given, else the logged-on member's language. Repeat lines are
        /// translated through loggedOnMember, and level texts through the connected user.
        /// </summary>
        public SchemeExerciseV1(ConnectedUser _connectUser, MemberSchemeExercise e, Member loggedOnMember, bool withoutImages = false, string aLanguageId = null)
        {
            // When both are null, languageId stays null and is passed that way to
            // TranslateOrDefault.
            var languageId = aLanguageId ?? loggedOnMember?.LanguageId;

            if (e != null)
            {
                Superset = e.Superset;

                if (e.Superset > 0)
                {
                    // Rounds become 0 when the flag is off or the stored count is null; for
                    // example, HasSupersetRounds true with null rounds gives 0.
                    SupersetRounds = e.HasSupersetRounds ? e.SupersetRounds ?? 0 : 0;
                    // Superset rest becomes whole seconds only when flagged; otherwise
                    // SupersetRestSeconds stays null.
                    SupersetRestSeconds = e.HasSupersetRest ? (int?)e.SupersetRest.Value.TotalSeconds : null;
                }

                ProgramId = e.Program;
                SchemeId = e.MemberSchemeId;
                HasDuration = e.HasDuration;
                HasLevel = e.HasLevel;
                if (HasLevel)
                {
                    LevelRaw = e.Level;
                    Level = ExerciseLevelLocalizer.Localize(_connectUser, e.Level);
                }
                // Fresh lists are created before the loop so each slot appends to all of them in
                // the same order, keeping index i-1 matched to slot i across the lists.
                HasSetsArray = new List<bool>();
                Sets = new List<int>();
                HasWeightArray = new List<bool>();
                Weight = new List<decimal>();
                HasRepeatsArray = new List<bool>();
                Repeats = new List<string>();
                RepeatList = new List<string>();
                Types = new List<string>();
                RestSeconds = new List<int?>();
                RepUnit = new List<string>();
                WeightUnit = new List<string>();
                PerSide = new List<bool>();

                // The source accessors number slots from 1 to 8. A slot without a flag still takes
                // its place (0 sets, 0.0 weight, empty repeats), so the lists stay aligned.
                for (int i = 1; i <= 8; i++)
                {
                    bool hasSets = e.get_HasSets(i);
                    HasSetsArray.Add(hasSets);
                    Sets.Add(hasSets ? e.get_Sets(i) : 0);
                    bool hasWeight = e.get_HasWeight(i);
                    HasWeightArray.Add(hasWeight);
                    Weight.Add(hasWeight ? e.get_Weight(i) : 0.0M);
                    bool hasRepeats = e.get_HasRepeats(i);
                    HasRepeatsArray.Add(hasRepeats);
                    Repeats.Add(hasRepeats ? e.get_Repeats(i) : string.Empty);
                    Types.Add(e.get_Type(i));
                    var restTime = e.get_RestTime(i);
                    // Seconds are truncated by the int cast; a slot without rest time adds null
                    // instead.
                    RestSeconds.Add(restTime.HasValue ? (int?)restTime.Value.TotalSeconds : null);
                    RepUnit.Add(e.get_RepUnit(i));
                    WeightUnit.Add(e.get_WeightUnit(i));
                    PerSide.Add(e.get_PerSide(i));

                    // Only slots with repeats add a line to RepeatList; all other slots add
                    // nothing there.
                    if (hasRepeats)
                    {
                        string s = "";

                        // Without sets the line starts empty, so a line with weight but no sets
                        // begins with a space.
                        if (e.get_HasSets(i))
                        {
                            // The translation gets the set and repeat counts. A "(s)" marker in
                            // the result is dropped for exactly one set and turned into "s" for
                            // any other count; for example, 3 sets turn "(s)" into "s".
                            if (e.get_Sets(i) == 1)
                            {
                                s = loggedOnMember.Translate("lblworkoutrepeats", e.get_Sets(i).ToString(), e.get_Repeats(i).ToString()).Replace("(s)", "");
                            }
                            else
                            {
                                s = loggedOnMember.Translate("lblworkoutrepeats", e.get_Sets(i).ToString(), e.get_Repeats(i).ToString()).Replace("(s)", "s");
                            }
                        }
                        // Weight text is added only for a positive weight, so a zero weight leaves
                        // only the sets-and-repeats part.
                        if (e.get_HasWeight(i) && e.get_Weight(i) > 0.0M)
                        {
                            s = s + " " + loggedOnMember.Translate("lblworkoutwithweight", e.get_Weight(i));
                        }
                        // Removes every ",00" and ".00" so whole weights lose their decimals; for
                        // example, "20,00" becomes "20".
                        s = s.Replace(",00", "").Replace(".00", "");
                        RepeatList.Add(s);
                    }
                }

                // Each summary flag is true when at least one of the eight slots has that value
                // set.
                HasSets = HasSetsArray.Any(b => b);
                HasWeight = HasWeightArray.Any(b => b);
                HasRepeats = HasRepeatsArray.Any(b => b);
                HasRestTime = e.HasRestTime;
                // Video is copied only for a non-blank string; otherwise Video stays null.
                HasVideo = e.Exercise != null && !string.IsNullOrWhiteSpace(e.Exercise.Video);
                if (HasVideo)
                {
                    Video = e.Exercise.Video;
                }
                if (HasDuration)
                {
                    Duration = e.Duration;
                }
                if (HasRestTime)
                {
                    RestTime = e.RestTime;
                }

                // Groups and Muscles are created for any non-null source, so they are empty rather
                // than null when the exercise has none. Materials is created only inside the
                // loaded-exercise branch.
                Id = e.ExerciseId;
                SequenceId = e.SequenceNo;
                Groups = new List<ExerciseGroupModel>();
                Muscles = new List<MuscleModel>();

                if (e.Exercise != null)
                {
                    var ex = e.Exercise;
                    Description = ex.Description;

                    Movement = ex.Movement;
                    HasMovement = !string.IsNullOrWhiteSpace(Movement);
                    StartPosition = ex.StartPosition;
                    HasStartPosition = !string.IsNullOrWhiteSpace(StartPosition);
                    EndPosition = ex.EndPosition;
                    HasEndPosition = !string.IsNullOrWhiteSpace(EndPosition);
                    AttentionPoints = ex.AttentionPoints;

                    Materials = new List<MaterialModel>();
                    // Scans every row of the connected user's material table and keeps a row when
                    // the exercise's own materials contain that material id paired with this
                    // exercise id. The output follows the lookup table's order, not the
                    // exercise's.
                    if (e.Exercise.Materials != null && e.Exercise.Materials.Count() > 0)
                    {
                        foreach (DLFitness.STMATERIALRow material in _connectUser.Materials.GetData(false).Rows)
                        {
                            if (e.Exercise.Materials.FindBymaterial_idexercise_id(material.material_id, e.Exercise.Id) != null)
                            {
                                // The table's stored description is passed as the default to
                                // TranslateOrDefault, alongside the id, translation type and
                                // languageId.
                                Materials.Add(new MaterialModel()
                                {
                                    Id = material.material_id,
                                    Description = _connectUser.Translations.TranslateOrDefault(material.material_id, TranslationType.MaterialDescription, languageId, material.description)
                                });
                            }
                        }
                    }
                    // Groups are resolved the same way, by scanning the whole group table and
                    // matching on group id and exercise id.
                    if (e.Exercise.Groups != null && e.Exercise.Groups.Count() > 0)
                    {
                        foreach (DLFitness.STGROUPRow group in _connectUser.ExerciseGroups.GetData(false).Rows)
                        {
                            if ((e.Exercise.Groups.FindBygroup_idexercise_id(group.group_id, e.Exercise.Id)) != null)
                            {
                                Groups.Add(new ExerciseGroupModel()
                                {
                                    Id = group.group_id,
                                    Description = _connectUser.Translations.TranslateOrDefault(group.group_id, TranslationType.ExerciseGroupDescription, languageId, group.description)
                                });
                            }
                        }
                    }
                    // Muscles match the same way but keep the stored description, with no
                    // translation step.
                    if (e.Exercise.Muscles != null && e.Exercise.Muscles.Count() > 0)
                    {
                        foreach (DLFitness.STMUSCLERow muscle in _connectUser.Muscles.GetData(false).Rows)
                        {
                            if ((e.Exercise.Muscles.FindBymuscle_idexercise_id(muscle.muscle_id, e.Exercise.Id)) != null)
                            {
                                Muscles.Add(new MuscleModel()
                                {
                                    Id = muscle.muscle_id,
                                    Description = muscle.description
                                });
                            }
                        }
                    }

                    ExerciseLevelValue = ex.Level;
                    // Maps levels 1, 2 and 3 to the beginner, medium and hard labels from the club
                    // translations; any other value gives an empty string.
                    ExerciseLevel = ex.Level == 1 ? _connectUser.Clubs.Translate("lblbeginnerlevel") : ex.Level == 2 ? _connectUser.Clubs.Translate("lblMediumlevel") : ex.Level == 3 ? _connectUser.Clubs.Translate("lblHardLevel") : "";
                }
                // Note is copied only when it is non-empty, so an empty note leaves Note null.
                if (e.Note.Length > 0)
                {
                    Note = e.Note;
                }

                // When withoutImages is set or there are no pictures, Cover, Images and ImageUrls
                // stay null and CoverImageUrl stays empty.
                if (!withoutImages && e.Exercise != null && e.Exercise.Pictures != null && e.Exercise.Pictures.Count > 0)
                {
                    Cover = e.Exercise.CoverImageInfo;
                    // Images and ImageUrls are deferred LINQ queries, so they are evaluated only
                    // when enumerated and read the picture list at that time.
                    Images = e.Exercise.Pictures.OfType<ExercisePicture>().Select(picture => picture.ImageInfo);
                    // Only pictures that have an image get a URL, built from the base URL,
                    // exercise id, picture sequence and hash; so ImageUrls can be shorter than
                    // Images.
                    ImageUrls = e.Exercise.Pictures.OfType<ExercisePicture>().Where(x => x.HasImage).Select(picture => $"{_connectUser.GetBaseUrl()}/Home/ShowImage?id={e.Exercise.Id}&sequence={picture.SequenceNo}&hash={picture.ImageHash}");
                    // The cover URL always uses sequence 1 with the exercise's hash, and is empty
                    // when the exercise has no cover image.
                    CoverImageUrl = e.Exercise.HasCoverImage ? $"{_connectUser.GetBaseUrl()}/Home/ShowImage?id={e.Exercise.Id}&sequence=1&hash={e.Exercise.ImageHash}" : "";
                }
            }
        }


        /// <summary>
        /// Builds the same model from a template scheme exercise with an explicit language id.
        /// Translations go through the connected user's language resources instead of a member. Rep
        /// and weight units are one value each for the whole exercise, and per-side flags come
        /// directly from the source.
        /// </summary>
        public SchemeExerciseV1(ConnectedUser _connectUser, SchemeExercise e, string languageid, bool withoutImages = false)
        {
            if (e != null)
            {
                Superset = e.Superset;

                if (e.Superset > 0)
                {
                    // Rounds are taken directly when flagged, else 0.
                    SupersetRounds = e.HasSupersetRounds ? e.SupersetRounds : 0;
                    // Superset rest becomes whole seconds only when flagged, else null.
                    SupersetRestSeconds = e.HasSupersetRest ? (int?)e.SupersetRest.TotalSeconds : null;
                }

                ProgramId = e.Program;
                SchemeId = e.SchemeId;
                HasDuration = e.HasDuration;
                HasLevel = e.HasLevel;

                HasSetsArray = new List<bool>();
                Sets = new List<int>();
                HasWeightArray = new List<bool>();
                Weight = new List<decimal>();
                HasRepeatsArray = new List<bool>();
                Repeats = new List<string>();
                RepeatList = new List<string>();
                Types = new List<string>();
                RestSeconds = new List<int?>();
                // The single unit is repeated eight times so that RepUnit and WeightUnit line up
                // with the eight per-slot lists.
                RepUnit = Enumerable.Repeat(e.RepUnit, 8).ToList();
                WeightUnit = Enumerable.Repeat(e.WeightUnit, 8).ToList();
                // Taken from the source as is, so its length is whatever the source list holds.
                PerSide = e.PerSideList;

                // Same slot loop as the member constructor, without the unit and per-side reads,
                // which are set above.
                for (int i = 1; i <= 8; i++)
                {
                    bool hasSets = e.get_HasSets(i);
                    HasSetsArray.Add(hasSets);
                    Sets.Add(hasSets ? e.get_Sets(i) : 0);
                    bool hasWeight = e.get_HasWeight(i);
                    HasWeightArray.Add(hasWeight);
                    Weight.Add(hasWeight ? e.get_Weight(i) : 0.0M);
                    bool hasRepeats = e.get_HasRepeats(i);
                    HasRepeatsArray.Add(hasRepeats);
                    Repeats.Add(hasRepeats ? e.get_Repeats(i) : string.Empty);
                    Types.Add(e.get_Type(i));
                    var restTime = e.get_RestTime(i);
                    RestSeconds.Add(restTime.HasValue ? (int?)restTime.Value.TotalSeconds : null);

                    if (hasRepeats)
                    {
                        string s = "";

                        if (e.get_HasSets(i))
                        {
                            if (e.get_Sets(i) == 1)
                            {
                                // Same "(s)" handling as the member constructor: removed for one
                                // set, turned into "s" otherwise.
                                s = _connectUser.LanguageResources.Translate("lblworkoutrepeats", languageid, e.get_Sets(i).ToString(), e.get_Repeats(i).ToString()).Replace("(s)", "");
                            }
                            else
                            {
                                s = _connectUser.LanguageResources.Translate("lblworkoutrepeats", languageid, e.get_Sets(i).ToString(), e.get_Repeats(i).ToString()).Replace("(s)", "s");
                            }
                        }
                        if (e.get_HasWeight(i) && e.get_Weight(i) > 0.0M)
                        {
                            // The weight goes in as decimal text and, unlike the member
                            // constructor, no ",00" or ".00" is removed from the line.
                            s = s + " " + _connectUser.LanguageResources.Translate("lblworkoutwithweight", languageid, e.get_Weight(i).ToString());
                        }
                        RepeatList.Add(s);
                    }
                }

                HasSets = HasSetsArray.Any(b => b);
                HasWeight = HasWeightArray.Any(b => b);
                HasRepeats = HasRepeatsArray.Any(b => b);
                HasRestTime = e.HasRestTime;
                // Note is copied only when it is non-empty.
                if (e.Note.Length > 0)
                {
                    Note = e.Note;
                }
                HasVideo = e.Exercise != null && !string.IsNullOrWhiteSpace(e.Exercise.Video);
                if (HasVideo)
                {
                    Video = e.Exercise.Video;
                }
                if (HasDuration)
                {
                    Duration = e.Duration;
                }
                // The level is read after the slot loop here; the result matches the member
                // constructor.
                if (HasLevel)
                {
                    LevelRaw = e.Level;
                    Level = ExerciseLevelLocalizer.Localize(_connectUser, e.Level);
                }
                if (HasRestTime)
                {
                    RestTime = e.RestTime;
                }

                Id = e.ExerciseId;
                SequenceId = e.SequenceNo;
                // Created for any non-null source, so they are empty rather than null when nothing
                // matches.
                Groups = new List<ExerciseGroupModel>();
                Muscles = new List<MuscleModel>();


                if (e.Exercise != null)
                {
                    var ex = e.Exercise;
                    Description = ex.Description;

                    Movement = ex.Movement;
                    HasMovement = !string.IsNullOrWhiteSpace(Movement);
                    StartPosition = ex.StartPosition;
                    HasStartPosition = !string.IsNullOrWhiteSpace(StartPosition);
                    EndPosition = ex.EndPosition;
                    HasEndPosition = !string.IsNullOrWhiteSpace(EndPosition);
                    AttentionPoints = ex.AttentionPoints;

                    Materials = new List<MaterialModel>();
                    // Materials, groups and muscles are resolved as in the member constructor,
                    // with languageid used for the translations.
                    if (e.Exercise.Materials != null && e.Exercise.Materials.Count() > 0)
                    {
                        foreach (DLFitness.STMATERIALRow material in _connectUser.Materials.GetData(false).Rows)
                        {
                            if ((e.Exercise.Materials.FindBymaterial_idexercise_id(material.material_id, e.Exercise.Id)) != null)
                            {
                                Materials.Add(new MaterialModel()
                                {
                                    Id = material.material_id,
                                    Description = _connectUser.Translations.TranslateOrDefault(material.material_id, TranslationType.MaterialDescription, languageid, material.description)
                                });
                            }
                        }
                    }
                    if (e.Exercise.Groups != null && e.Exercise.Groups.Count() > 0)
                    {
                        foreach (DLFitness.STGROUPRow group in _connectUser.ExerciseGroups.GetData(false).Rows)
                        {
                            if ((e.Exercise.Groups.FindBygroup_idexercise_id(group.group_id, e.Exercise.Id)) != null)
                            {
                                Groups.Add(new ExerciseGroupModel()
                                {
                                    Id = group.group_id,
                                    Description = _connectUser.Translations.TranslateOrDefault(group.group_id, TranslationType.ExerciseGroupDescription, languageid, group.description)
                                });
                            }
                        }
                    }
                    if (e.Exercise.Muscles != null && e.Exercise.Muscles.Count() > 0)
                    {
                        foreach (DLFitness.STMUSCLERow muscle in _connectUser.Muscles.GetData(false).Rows)
                        {
                            if ((e.Exercise.Muscles.FindBymuscle_idexercise_id(muscle.muscle_id, e.Exercise.Id)) != null)
                            {
                                Muscles.Add(new MuscleModel()
                                {
                                    Id = muscle.muscle_id,
                                    Description = muscle.description
                                });
                            }
                        }
                    }

                    ExerciseLevelValue = ex.Level;
                    // Levels 1, 2 and 3 map to the club-translated labels; any other value gives
                    // an empty string.
                    ExerciseLevel = ex.Level == 1 ? _connectUser.Clubs.Translate("lblbeginnerlevel") : ex.Level == 2 ? _connectUser.Clubs.Translate("lblMediumlevel") : ex.Level == 3 ? _connectUser.Clubs.Translate("lblHardLevel") : "";
                }

                // Skipped when withoutImages is set or there are no pictures, leaving the image
                // fields null and CoverImageUrl empty.
                if (!withoutImages && e.Exercise != null && e.Exercise.Pictures != null && e.Exercise.Pictures.Count > 0)
                {
                    Cover = e.Exercise.CoverImageInfo;
                    Images = e.Exercise.Pictures.OfType<ExercisePicture>().Select(picture => picture.ImageInfo);
                    ImageUrls = e.Exercise.Pictures.OfType<ExercisePicture>().Where(x => x.HasImage).Select(picture => $"{_connectUser.GetBaseUrl()}/Home/ShowImage?id={e.Exercise.Id}&sequence={picture.SequenceNo}&hash={picture.ImageHash}");
                    // Unlike the member constructor, the cover URL is built whenever pictures
                    // exist, with sequence 1 and the exercise's hash.
                    CoverImageUrl = $"{_connectUser.GetBaseUrl()}/Home/ShowImage?id={e.Exercise.Id}&sequence=1&hash={e.Exercise.ImageHash}";
                }
            }
        }
    }

    /// <summary>
    /// Id and translated description of a material linked to the exercise.
    /// </summary>
    public class MaterialModel
    {
        public int Id { get; set; }
        public string Description { get; set; }

        public MaterialModel() { }
    }

    /// <summary>
    /// Id and stored, untranslated description of a muscle linked to the exercise.
    /// </summary>
    public class MuscleModel
    {
        public int Id { get; set; }
        public string Description { get; set; }

        public MuscleModel() { }
    }

    /// <summary>
    /// Id and translated description of an exercise group linked to the exercise.
    /// </summary>
    public class ExerciseGroupModel
    {
        public int Id { get; set; }
        public string Description { get; set; }

        public ExerciseGroupModel() { }
    }
}
