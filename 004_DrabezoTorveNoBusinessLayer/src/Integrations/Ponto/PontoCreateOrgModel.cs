/*
 * Carries an organisation's id, its name and a refresh token, plus a response wrapper that adds
 * Ready and Failed flags and a message around that data.
 */
namespace Drabezo.TorveNo.BusinessLayer.Integrations.Ponto
{
  public class PontoCreateOrgModel
  {
    public string org_id { get; set; }
    public string org_name { get; set; }
    public string refresh_token { get; set; }
  }
  
  public class PontoCreateOrgModelResponse
  {
    public bool Ready { get; set; }
    public PontoCreateOrgModel Data { get; set; }
    public bool Failed { get; set; }
    public string Message { get; set; }
  }
}
