using System.Collections.Generic;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.WhatsApp
{
  /// <summary>
  /// Body posted to the TorveNo.Gateway at /api/whatsapp/send: a text, or a template with its body parameters.
  /// </summary>
  public class WhatsAppGatewayRequest
  {
    public string To { get; set; }
    public string Type { get; set; }
    public string Body { get; set; }
    public string TemplateName { get; set; }
    public string LanguageCode { get; set; }
    public List<string> BodyParameters { get; set; }
  }

  /// <summary>Data of a send reply: the message id on success, the error otherwise.</summary>
  public class WhatsAppGatewayResponseData
  {
    public string MessageId { get; set; }
    public int? ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
  }

  /// <summary>One recent message in the usage report.</summary>
  public class WhatsAppGatewayRecentMessage
  {
  }

  /// <summary>The error object of a rejected Cloud API request.</summary>
  public class WhatsAppResponseError
  {
    [JsonProperty("message")]
    public string Message { get; set; }

    [JsonProperty("code")]
    public int Code { get; set; }

    [JsonProperty("error_data")]
    public WhatsAppResponseErrorData ErrorData { get; set; }
  }
}
