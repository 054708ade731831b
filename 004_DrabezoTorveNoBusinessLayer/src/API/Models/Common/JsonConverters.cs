using System;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.Common
{
    // The request models travel as plain JSON values: an address list, a subject or a body is one
    // string, and an attachment's content is a base64 string.

    /// <summary>Reads and writes EmailAddresses as one string of addresses separated by ';'.</summary>
    public class EmailAddressesJsonConverter : JsonConverter<EmailAddresses>
    {
        public override EmailAddresses ReadJson(JsonReader reader, Type objectType, EmailAddresses existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            return reader.TokenType == JsonToken.Null ? null : (EmailAddresses)Convert.ToString(reader.Value);
        }

        public override void WriteJson(JsonWriter writer, EmailAddresses value, JsonSerializer serializer)
        {
            writer.WriteValue(value == null ? null : (string)value);
        }
    }

    /// <summary>Reads and writes EmailSubject as its text.</summary>
    public class EmailSubjectJsonConverter : JsonConverter<EmailSubject>
    {
        public override EmailSubject ReadJson(JsonReader reader, Type objectType, EmailSubject existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            return reader.TokenType == JsonToken.Null ? null : (EmailSubject)Convert.ToString(reader.Value);
        }

        public override void WriteJson(JsonWriter writer, EmailSubject value, JsonSerializer serializer)
        {
            writer.WriteValue(value?.Subject);
        }
    }

    /// <summary>Reads and writes EmailBody as its text.</summary>
    public class EmailBodyJsonConverter : JsonConverter<EmailBody>
    {
        public override EmailBody ReadJson(JsonReader reader, Type objectType, EmailBody existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            return reader.TokenType == JsonToken.Null ? null : (EmailBody)Convert.ToString(reader.Value);
        }

        public override void WriteJson(JsonWriter writer, EmailBody value, JsonSerializer serializer)
        {
            writer.WriteValue(value?.Content);
        }
    }

    /// <summary>Reads and writes SmsBody as its text.</summary>
    public class SmsBodyJsonConverter : JsonConverter<SmsBody>
    {
        public override SmsBody ReadJson(JsonReader reader, Type objectType, SmsBody existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            return reader.TokenType == JsonToken.Null ? null : (SmsBody)Convert.ToString(reader.Value);
        }

        public override void WriteJson(JsonWriter writer, SmsBody value, JsonSerializer serializer)
        {
            writer.WriteValue(value?.Content);
        }
    }

    /// <summary>Reads and writes a byte array as a base64 string.</summary>
    public class BytesToBase64JsonConverter : JsonConverter<byte[]>
    {
        public override byte[] ReadJson(JsonReader reader, Type objectType, byte[] existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            return Convert.FromBase64String(Convert.ToString(reader.Value));
        }

        public override void WriteJson(JsonWriter writer, byte[] value, JsonSerializer serializer)
        {
            writer.WriteValue(value == null ? null : Convert.ToBase64String(value));
        }
    }
}
