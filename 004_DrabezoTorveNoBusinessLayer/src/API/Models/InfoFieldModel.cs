/*
 * A Value and display Text pair, both null in a default instance.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct InfoFieldModel
    {
        public string Value { get; set; }
        public string Text { get; set; }
    }
}
