/*
 * Holds the outcome of one send; Invalid is created empty and cannot be replaced, only added to.
 */
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
  /// <summary>
  /// What one send actually produced.
  /// </summary>
  public sealed class ComposedSendResult
  {
    public int Queued { get; set; }
    public List<string> Invalid { get; } = new List<string>();
    public int DailyLimited { get; set; }
    public bool ListRejected { get; set; }
  }
}
