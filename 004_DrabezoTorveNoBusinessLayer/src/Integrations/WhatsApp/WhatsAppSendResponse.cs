/*
 * Reads the Cloud API's reply to a sent message. The reply holds the contacts it resolved, the ids
 * of the accepted messages and an error object, each under the API's snake_case names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.WhatsApp
{
  /// <summary>
  /// Response body returned by the Meta WhatsApp Cloud API for a sent message.
  /// </summary>
  public class WhatsAppSendResponse
  {
    [JsonProperty("messaging_product")]
    public string MessagingProduct { get; set; }

    [JsonProperty("contacts")]
    public List<WhatsAppResponseContact> Contacts { get; set; }

    [JsonProperty("messages")]
    public List<WhatsAppResponseMessage> Messages { get; set; }

    [JsonProperty("error")]
    public WhatsAppResponseError Error { get; set; }
  }

  public class WhatsAppResponseContact
  {
    [JsonProperty("input")]
    public string Input { get; set; }

    /// <summary>
    /// The WhatsApp id the API matched to the input number.
    /// </summary>
    [JsonProperty("wa_id")]
    public string WaId { get; set; }
  }

  public class WhatsAppResponseMessage
  {
    /// <summary>
    /// Id of the accepted message, taken from the messages list.
    /// </summary>
    [JsonProperty("id")]
    public string Id { get; set; }
  }

  public class WhatsAppResponseErrorData
  {
    [JsonProperty("details")]
    public string Details { get; set; }
  }
}
