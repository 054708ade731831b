/*
 * A message paired with a Failed flag, which defaults to false.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class ConfirmModel
    {
        public string Message { get; set; }

        public bool Failed { get; set; }
    }
}
