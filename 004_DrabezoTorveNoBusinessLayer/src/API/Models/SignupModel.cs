/*
 * Value type with a Disabled flag, a message and signup HTML.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct SignupModel
    {
        public bool Disabled { get; set; }
        public string Message { get; set; }
        public string SignupHtml { get; set; }
    }
}
