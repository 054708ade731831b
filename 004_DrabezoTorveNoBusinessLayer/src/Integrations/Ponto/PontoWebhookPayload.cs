/*
 * Maps an incoming webhook body for Newtonsoft.Json. The top-level data object carries an id, a
 * type, a creation time and a synchronization subtype. It also holds relationship links to an
 * account, an organization and a synchronization. Each link wraps a data object with only an id
 * and a type, so the account id sits at Data.Relationships.Account.Data.Id. Any of these levels
 * stays null when the JSON omits it, and CreatedAt then keeps its default value.
 */
using Newtonsoft.Json;
using System;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Ponto
{
  using Newtonsoft.Json;
  using System;

  public class PontoWebhookPayload
  {
    [JsonProperty("data")]
    public WebhookData Data { get; set; }
  }

  public class WebhookData
  {
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("attributes")]
    public WebhookAttributes Attributes { get; set; }

    [JsonProperty("relationships")]
    public WebhookRelationships Relationships { get; set; }
  }

  public class WebhookAttributes
  {
    [JsonProperty("createdAt")]
    public DateTime CreatedAt { get; set; }

    [JsonProperty("synchronizationSubtype")]
    public string SynchronizationSubtype { get; set; }
  }

  public class WebhookRelationships
  {
    [JsonProperty("account")]
    public RelationshipWrapper Account { get; set; }

    [JsonProperty("organization")]
    public RelationshipWrapper Organization { get; set; }

    [JsonProperty("synchronization")]
    public RelationshipWrapper Synchronization { get; set; }
  }

  public class RelationshipWrapper
  {
    [JsonProperty("data")]
    public RelationshipData Data { get; set; }
  }

  public class RelationshipData
  {
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("type")]
    public string Type { get; set; }
  }
}
