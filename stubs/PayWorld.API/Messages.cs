// Stand-in for PayWorld.API's POS messages and their XML form.
using System.IO;
using System.Xml.Serialization;

namespace PayWorld.API.Helpers
{
    public enum TransactionType
    {
        Purchase
    }

    /// <summary>Messages to and from the terminal as XML.</summary>
    public static class XmlHelper
    {
        public static string PosXmlSerialize<T>(T aMessage)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, aMessage);
                return writer.ToString();
            }
        }

        public static T PosXmlDeserialize<T>(string aXml)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var reader = new StringReader(aXml))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}

namespace PayWorld.API.Messages.Pos
{
    public enum CurrencyType
    {
        EUR
    }

    /// <summary>Asks the terminal to take a payment.</summary>
    [XmlRoot("financialTrxRequest")]
    public class FinancialTrxRequest
    {
        public string posId { get; set; }

        public TransactionData trxData { get; set; }
    }

    public class TransactionData
    {
        /// <summary>In cents.</summary>
        public ulong amount { get; set; }

        public CurrencyType currency { get; set; }

        public Helpers.TransactionType transactionType { get; set; }
    }

    [XmlRoot("errorNotification")]
    public class ErrorNotification
    {
        public string errorText { get; set; }
    }
}
