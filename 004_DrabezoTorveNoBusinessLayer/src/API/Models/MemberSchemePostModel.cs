/*
 * Posted member scheme data. It holds token, scheme and member ids, title, note, duration, group,
 * level, template, optional weeks and a progression string.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class MemberSchemePostModel
    {
        public string Token { get; set; }
        public int SchemeId { get; set; }
        public int MemberId { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Note starts empty, not null.
        /// </summary>
        public string Note { get; set; } = "";

        public int Duration { get; set; }
        public int GroupId { get; set; }
        public int Level { get; set; }
        public int TemplateId { get; set; }
        public int? Weeks { get; set; }
        public string Progression { get; set; }
    }
}
