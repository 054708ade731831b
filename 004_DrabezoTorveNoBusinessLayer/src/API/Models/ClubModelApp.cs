/*
 * Value type with a club's app-facing settings: name, logo, exercise and progress flags, culture,
 * progress label, currency with its decimal count, and a debug flag.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct ClubModelApp
    {
        public string Name { get; set; }
        public ImageInfo Logo { get; set; }
        public bool IsExercisesEnabled { get; set; }
        public bool IsProgressEnabled { get; set; }
        public string Culture { get; set; }
        public string ProgressLabel { get; set; }
        public string Currency { get; set; }   
        public int Decimals { get; set; }
        public bool DebugMode { get; set; }

    }
}
