/*
 * Holds an empty itsmeModel class and ItsmeUserResponse, an envelope with a status, a message and
 * user-info data.
 */
namespace Drabezo.TorveNo.BusinessLayer.Integrations.eIDeasy
{
    public class itsmeModel
    {
    }

    
    public class ItsmeUserResponse
    {
        public string Status { get; set; }
        public string Message { get; set; }
        public ItsmeUserInfo Data { get; set; }

    }
}
