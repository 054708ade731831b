using System;
using System.Net.Http;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static System.Environment;

namespace TorveNo
{
    /// <summary>Sein voor bestellingen.</summary>
    public static class SignalRService
    {
        /// <summary>Sein voor een nieuwe of gewijzigde bestelling.</summary>
        public static event Action<int> OrderSignal;
    }
}
