/*
 * Builds the message body in the Cloud API's own snake_case JSON names, set through JsonProperty.
 * The fixed fields default to "whatsapp" and "individual". Text and Template are left out when
 * null, so only the one that matches Type appears. A template has a language code and optional
 * components, each holding typed text parameters.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.WhatsApp
{
  /// <summary>
  /// Request body for the Meta WhatsApp Cloud API.
  /// </summary>
  /// <see cref="https://developers.facebook.com/docs/whatsapp/cloud-api/reference/messages"/>
  public class WhatsAppMessageRequest
  {
    [JsonProperty("messaging_product")]
    public string MessagingProduct { get; set; } = "whatsapp";

    [JsonProperty("recipient_type")]
    public string RecipientType { get; set; } = "individual";

    [JsonProperty("to")]
    public string To { get; set; }

    [JsonProperty("type")]
    public string Type { get; set; }

    /// <summary>
    /// For a "text" message, leaving Template null keeps the "template" key out of the JSON.
    /// </summary>
    [JsonProperty("text", NullValueHandling = NullValueHandling.Ignore)]
    public WhatsAppTextContent Text { get; set; }

    [JsonProperty("template", NullValueHandling = NullValueHandling.Ignore)]
    public WhatsAppTemplateContent Template { get; set; }
  }

  public class WhatsAppTextContent
  {
    /// <summary>
    /// Not nullable, so it is always written, as false unless set.
    /// </summary>
    [JsonProperty("preview_url")]
    public bool PreviewUrl { get; set; }

    [JsonProperty("body")]
    public string Body { get; set; }
  }

  public class WhatsAppTemplateContent
  {
    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("language")]
    public WhatsAppTemplateLanguage Language { get; set; }

    /// <summary>
    /// Left out when null, for templates that have no placeholders.
    /// </summary>
    [JsonProperty("components", NullValueHandling = NullValueHandling.Ignore)]
    public List<WhatsAppTemplateComponent> Components { get; set; }
  }

  public class WhatsAppTemplateLanguage
  {
    [JsonProperty("code")]
    public string Code { get; set; }
  }

  public class WhatsAppTemplateComponent
  {
    [JsonProperty("type")]
    public string Type { get; set; } = "body";

    [JsonProperty("parameters")]
    public List<WhatsAppTemplateParameter> Parameters { get; set; }
  }

  public class WhatsAppTemplateParameter
  {
    /// <summary>
    /// Each parameter is text by default; the list order follows the placeholder order.
    /// </summary>
    [JsonProperty("type")]
    public string Type { get; set; } = "text";

    [JsonProperty("text")]
    public string Text { get; set; }
  }
}
