/*
 * Carries the outcome of provisioning a trial: the phase reached, database, server and message,
 * plus SQL login details visible only inside this assembly.
 */
using Microsoft.Data.SqlClient;
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
  public class TrialProvisionResult
  {
    public TrialProvisionPhase Phase { get; internal set; }
    public string DatabaseName { get; internal set; } = String.Empty;
    public string Server { get; internal set; } = String.Empty;
    public string Message { get; internal set; } = String.Empty;
    internal string SqlUser { get; set; } = String.Empty;
    internal string SqlPassword { get; set; } = String.Empty;
  }
}
