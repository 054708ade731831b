/*
 * Plain classes that Newtonsoft reads from and writes to the gateway's JSON. They have no
 * JsonProperty attributes, so property names are sent as written and matched without regard to
 * case when read. The three response envelopes share Success, Message and Data, with a different
 * Data type for send, usage and templates. The string envelope serves the number-setup actions.
 * The provision and verify classes are the bodies those actions send.
 */
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.WhatsApp
{
  /// <summary>
  /// JSON the TorveNo.Gateway returns from POST /api/whatsapp/send.
  /// </summary>
  public class WhatsAppGatewayResponse
  {
    public bool Success { get; set; }
    public string Message { get; set; }
    /// <summary>
    /// Send reads MessageId from this on success and an error code and message on failure; it may
    /// be absent in either case.
    /// </summary>
    public WhatsAppGatewayResponseData Data { get; set; }
  }

  /// <summary>
  /// JSON the TorveNo.Gateway returns from GET /api/whatsapp/usage.
  /// </summary>
  public class WhatsAppGatewayUsageResponse
  {
    public bool Success { get; set; }
    public string Message { get; set; }
    /// <summary>
    /// GetUsage returns only this part, and only when Success is true.
    /// </summary>
    public WhatsAppGatewayUsage Data { get; set; }
  }

  /// <summary>
  /// JSON the TorveNo.Gateway returns from GET /api/whatsapp/templates.
  /// </summary>
  public class WhatsAppGatewayTemplatesResponse
  {
    public bool Success { get; set; }
    public string Message { get; set; }
    /// <summary>
    /// A successful reply without this list is cached by GetTemplates as an empty list.
    /// </summary>
    public List<WhatsAppGatewayTemplate> Data { get; set; }
  }

  public class WhatsAppGatewayTemplate
  {
    public string Name { get; set; }
    public string Language { get; set; }
    public string Category { get; set; }
    public string Status { get; set; }
    public string RejectedReason { get; set; }
    /// <summary>
    /// The number of {{n}} placeholders the gateway reports for the body.
    /// </summary>
    public int BodyParameterCount { get; set; }
    /// <summary>The template body, its {{n}} placeholders unresolved.</summary>
    public string Body { get; set; } = "";
    /// <summary>A sample value for each {{n}} placeholder, in order.</summary>
    public List<string> BodyExamples { get; set; } = new List<string>();
    /// <summary>
    /// Nullable, so a reply without this field stays null instead of becoming false.
    /// </summary>
    public bool? VisibleForClubs { get; set; }
  }

  public class WhatsAppGatewayUsage
  {
    public string Club { get; set; }
    public string Number { get; set; }
    public string DisplayName { get; set; }
    public string NameStatus { get; set; }
    public bool Pending { get; set; }
    public string From { get; set; }
    public string To { get; set; }
    public List<WhatsAppGatewayUsageLine> Lines { get; set; }
    public int TotalMessages { get; set; }
    public decimal TotalSale { get; set; }
    public int Conversations { get; set; }
    public int BillableUnits { get; set; }
    /// <summary>
    /// Provided by the gateway; it is separate from the factory's own PricePerConversation
    /// constant.
    /// </summary>
    public decimal ConversationPrice { get; set; }
    public List<WhatsAppGatewayRecentMessage> Recent { get; set; }
  }

  public class WhatsAppGatewayUsageLine
  {
    public string Category { get; set; }
    public int MessageCount { get; set; }
    public int BillableCount { get; set; }
    public string Currency { get; set; }
    public decimal CostAmount { get; set; }
    public decimal SaleAmount { get; set; }
  }

  /// <summary>
  /// RequestCodeAgain also sends this class, with only Language and Method filled in.
  /// </summary>
  public class WhatsAppGatewayProvisionRequest
  {
    public string Cc { get; set; }
    public string Number { get; set; }
    public string DisplayName { get; set; }
    public string Language { get; set; }
    public string Method { get; set; }
  }

  /// <summary>
  /// DisconnectNumber sends this class with Code left null.
  /// </summary>
  public class WhatsAppGatewayVerifyRequest
  {
    public string Code { get; set; }
  }

  public class WhatsAppGatewayStringResponse
  {
    public bool Success { get; set; }
    public string Message { get; set; }
    /// <summary>
    /// PostToGateway ignores this value and keeps only Success and Message.
    /// </summary>
    public string Data { get; set; }
  }
}
