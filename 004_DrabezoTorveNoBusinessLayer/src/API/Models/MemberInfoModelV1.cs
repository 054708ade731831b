/*
 * One extra member field with its label, layout and value, plus access and mandatory flags.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class MemberInfoModelV1
    {
        public string Info { get; set; }

        public string LabelText { get; set; }

        public MemberFieldLayout Layout { get; set; }

        /// <summary>
        /// Typed as object, so its shape varies by field.
        /// </summary>
        public object Data { get; set; }

        public bool NoAccess { get; set; }

        public bool IsMandatory { get; set; }
    }
}
