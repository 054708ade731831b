/*
 * Static helpers with no shared state. They build or change loosely typed objects, convert values
 * to and from JSON with one fixed dd/MM/yyyy date format, and copy a stream into a byte array.
 * GetExpandoObject passes a fresh ExpandoObject to bindExpandoPropertyByType. RemoveObjectProperty
 * and AddNewPropertyInObject work on a JObject copy of the model and return that copy, so the
 * model passed in keeps its properties.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;

using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class CommonHelper
    {
        /// <summary>
        /// Creates a new expando object with the given property name and value.
		///  </summary>
		/// <param name="propertyName">Property Name</param>
        /// <param name="propertyValue">Property Object value</param>
        /// <returns>
        /// Dynamic Object - new Expando Object
        /// </returns>
        public static dynamic GetExpandoObject(string propertyName, dynamic propertyValue)
        {
            return bindExpandoPropertyByType(new ExpandoObject(), propertyName, propertyValue);
        }

        /// <summary>
        /// obj must expose IDictionary&lt;string, object&gt;, as ExpandoObject does; otherwise the
        /// cast gives null and ContainsKey throws. An existing key is overwritten, so the last
        /// value set under a name wins. The same object is returned.
        /// </summary>
        public static dynamic bindExpandoPropertyByType(dynamic obj, string propertyName, dynamic propertyValue)
        {
            var expandoDict = obj as IDictionary<String, object>;
            if (expandoDict.ContainsKey(propertyName))
                expandoDict[propertyName] = propertyValue;
            else
                expandoDict.Add(propertyName, propertyValue);
            return obj;
        }
		/// <summary>
        /// speceific property wern't shown
        /// </summary>
        /// <param name="model"></param>
        /// <param name="properties" example=new string[] { "Id", "Name" }></param>
        /// <returns></returns>
        public static dynamic RemoveObjectProperty(dynamic model, string[] properties)
        {
            JObject jObject = JObject.FromObject(model);
            // ToList takes a snapshot before removing, because removing a JProperty while
            // Properties() is being enumerated would break the enumeration. Only top-level names
            // are matched, exactly and case-sensitively. Names that are not present are ignored.
            jObject.Properties().Where(attr => properties.Contains(attr.Name)).ToList()
                  .ForEach(attr => attr.Remove());
            return jObject;
        }
        /// <summary>
        /// Allows adding dynamic properties to an object
        /// </summary>
        /// <param name="model"></param>
        /// <param name="property"></param>
        /// <param name="value"></param>
        /// <returns></returns>

        public static dynamic AddNewPropertyInObject(dynamic model, string property, dynamic value)
        {
            JObject jObject = JObject.FromObject(model);
            // The property is added only when no top-level property has that name and value is not
            // null. An existing property keeps its old value, and a null value is dropped without
            // notice.
            if (jObject.Properties().Where(attr => attr.Name == property).Count() == 0 && value != null)
            {
                JToken jData = JToken.FromObject(value);
                jObject.Add(property, jData);
            }
            return jObject;
        }

        public static string SerializeObject(dynamic value, bool addNullValueHandling = false)
        {
            // With the flag set, properties whose value is null are left out. Both branches write
            // dates as day/month/year, so the time of day is lost.
            if (addNullValueHandling)
            {
                return JsonConvert.SerializeObject(value, Formatting.None,
            new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                DateFormatString = "dd/MM/yyyy"
            });
            }
            else
            {
            return JsonConvert.SerializeObject(value, Formatting.None,
            new JsonSerializerSettings
            {
                DateFormatString = "dd/MM/yyyy"
                });

            }
            
        }
           
        public static T DeserializeObject<T>(string value)
        {
            // Null, empty or whitespace text gives default(T), which is null for reference types
            // and zero for numbers. Dates are parsed in the same dd/MM/yyyy form SerializeObject
            // writes, under the invariant culture.
            if (string.IsNullOrWhiteSpace(value))
                return default;
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                DateFormatString = "dd/MM/yyyy",
                DateParseHandling = DateParseHandling.DateTime,
                Culture = CultureInfo.InvariantCulture
            };
            return JsonConvert.DeserializeObject<T>(value, settings);
        }
        public static byte[] ToByteArray(System.IO.Stream stream)
        {
            long initialPosition = 0;
            // A seekable stream is rewound so its whole content is read, and finally restores the
            // old position. A non-seekable stream is read from its current point and is left at
            // its end.
            if (stream.CanSeek)
            {
                initialPosition = stream.Position;
                stream.Position = 0;
            }

            try
            {
                byte[] readBuffer = new byte[4096];

                int totalBytesRead = 0;
                int bytesRead;

                // Each read fills the unused tail of the buffer. When the buffer is exactly full,
                // one probe byte tells end of stream from more data. If there is more, the buffer
                // doubles and the probe byte fills the next slot. For example, 5000 bytes fill
                // 4096, the probe makes 4097 in an 8192 buffer, and the next read adds 903. If the
                // probe finds the end, the following Read asks for zero bytes, returns 0 and ends
                // the loop.
                while ((bytesRead = stream.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead)) > 0)
                {
                    totalBytesRead += bytesRead;

                    if (totalBytesRead == readBuffer.Length)
                    {
                        int nextByte = stream.ReadByte();
                        if (nextByte != -1)
                        {
                            byte[] temp = new byte[readBuffer.Length * 2];
                            Buffer.BlockCopy(readBuffer, 0, temp, 0, readBuffer.Length);
                            Buffer.SetByte(temp, totalBytesRead, (byte)nextByte);
                            readBuffer = temp;
                            totalBytesRead++;
                        }
                    }
                }

                byte[] buffer = readBuffer;
                // The result is trimmed to the bytes actually read. 5000 bytes are copied into a
                // new 5000-byte array, while a stream of exactly 4096 bytes returns the working
                // buffer itself.
                if (readBuffer.Length != totalBytesRead)
                {
                    buffer = new byte[totalBytesRead];
                    Buffer.BlockCopy(readBuffer, 0, buffer, 0, totalBytesRead);
                }
                return buffer;
            }
            finally
            {
                if (stream.CanSeek)
                {
                    stream.Position = initialPosition;
                }
            }
        }
    }
}
