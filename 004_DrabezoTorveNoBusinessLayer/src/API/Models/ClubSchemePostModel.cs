/*
 * Posted club scheme data: token, scheme id, title, duration, note, and group, level and template
 * ids.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class ClubSchemePostModel
    {
        public string Token { get; set; }
        public int SchemeId { get; set; }
        public string Title { get; set; }
        public int Duration { get; set; }
        public string Note { get; set; } = "";

        public int GroupId { get; set; }
        public int Level { get; set; }
        public int TemplateId { get; set; }

        /// <summary>
        /// Nullable, so an omitted value stays null rather than becoming false.
        /// </summary>
        public bool? ClubWorkout { get; set; }
    }
}
