/*
 * Holds the values of one authorisation request: a code challenge, a state, a code verifier, a URL
 * and a sandbox flag.
 */
namespace Drabezo.TorveNo.BusinessLayer.Integrations.Ponto
{
  public class PontoAutorisationModel
  {
    public string code_challenge { get; set; }
    public string state { get; set; }
    public string codeVerifier { get; set; }
    public string url { get; set; }
    public bool sandbox { get; set; }
  }
}
