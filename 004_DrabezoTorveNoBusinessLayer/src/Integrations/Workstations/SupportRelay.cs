using static Drabezo.TorveNo.BusinessLayer.BusinessModels;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Workstations
{
    /// <summary>
    /// Commands to a workstation through the relay broker, which knows it by its machine id (the
    /// link ClubAssist and the desktop open with CoreSignalRService.StartRelay).
    /// </summary>
    public static class SupportRelay
    {
        /// <summary>The relay broker's address; the same broker the clients link to.</summary>
        public static string BaseUrl { get; set; } = "https://relay-broker.example";

        /// <summary>Sends a command to the machine, signed with the support desk's key, and waits for its answer.</summary>
        public static ClientCommandResult SendCommand(string aSupportKey, string aMachineId, string aStation, string aType, string aData = "", int aTimeoutSeconds = 30, string aKind = "")
        {
            if (string.IsNullOrEmpty(aMachineId))
                return new ClientCommandResult { Success = false, ClientConnected = false, Message = "No machine id" };
            var lModel = new ClientCommandModel { Receiver = aMachineId, Type = aType, Data = aData ?? string.Empty, From = aStation ?? string.Empty, Kind = aKind ?? string.Empty, TimeoutSeconds = aTimeoutSeconds };
            return ClientCommandPost.Send(BaseUrl.TrimEnd('/') + "/command", lModel, aSupportKey, aTimeoutSeconds);
        }
    }
}
