/*
 * Pairs an AppStatusCode and a message with a PontoAutorisationModel result.
 */
namespace Drabezo.TorveNo.BusinessLayer.Integrations.Ponto

{
  public class GenPontoAutorisationModel
  {
    public AppStatusCode StatusCode { get; set; }
    public string Message { get; set; }
    public PontoAutorisationModel Result { get; set; }
  }
}
