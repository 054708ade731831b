using System;
using System.IO;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.API.Helpers
{
    /// <summary>
    /// Turns provider request and response models into text and back.
    /// </summary>
    public static class Tools
    {
        /// <summary>The model as "xml" or, for any other format, as JSON.</summary>
        public static string ReturnObjectToString(string aFormat, object aObject)
        {
            if (string.Equals(aFormat, "xml", StringComparison.OrdinalIgnoreCase))
            {
                using (var lWriter = new StringWriter())
                {
                    new XmlSerializer(aObject.GetType()).Serialize(lWriter, aObject);
                    return lWriter.ToString();
                }
            }
            return JsonConvert.SerializeObject(aObject);
        }

        public static T ConvertToObject<T>(string aJson)
        {
            return JsonConvert.DeserializeObject<T>(aJson);
        }
    }
}
