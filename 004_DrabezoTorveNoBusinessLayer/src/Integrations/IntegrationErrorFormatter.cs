using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Integrations
{
    /// <summary>
    /// Turns the error an outside service returned into a line for the user: the service name,
    /// then the service's own message when the body is JSON with a message, else the text as given.
    /// </summary>
    public static class IntegrationErrorFormatter
    {
        public static string Format(string aIntegration, string aMessage)
        {
            string lText = (aMessage ?? string.Empty).Trim();
            if (lText.StartsWith("{"))
            {
                try
                {
                    JObject lJson = JObject.Parse(lText);
                    string lMessage = (string)(lJson["message"] ?? lJson["errorMessage"] ?? lJson["error_description"] ?? lJson["detail"] ?? lJson["error"]);
                    if (!string.IsNullOrWhiteSpace(lMessage))
                        lText = lMessage;
                }
                catch (Newtonsoft.Json.JsonException)
                {
                }
            }
            return string.IsNullOrEmpty(lText) ? aIntegration : aIntegration + ": " + lText;
        }
    }
}
