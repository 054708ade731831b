/*
 * Constant translation resource keys grouped per subject; Exercise holds the label keys for
 * exercise fields.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public static class TranslateResourceKeys
    {
        public static class Exercise
        {
            /// <summary>
            /// This key is upper case while its siblings are lower case; keep each key exactly as
            /// written.
            /// </summary>
            public const string Duration = "LBLDURATION";
            public const string Level = "lbllevel";
            public const string Sets = "lblsets";
            public const string Weight = "lblweight";
            public const string Repeats = "lblrepeats";
            public const string RestTime = "lblrest";
        }
    }
}
