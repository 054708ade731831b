using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Drabezo.Utilities.SmartCard;

namespace Drabezo.Utilities.Beid
{
    /// <summary>
    /// Reads a Belgian eID card in the first reader that holds one, through CardNative: selects a
    /// file of the card by its path and reads it whole. Throws when no reader holds an eID card.
    /// </summary>
    public class ReadData
    {
        // File paths under the eID application (3F00 DF01).
        private static readonly byte[] IdentityFile = { 0x3F, 0x00, 0xDF, 0x01, 0x40, 0x31 };
        private static readonly byte[] AddressFile = { 0x3F, 0x00, 0xDF, 0x01, 0x40, 0x33 };
        private static readonly byte[] PhotoFile = { 0x3F, 0x00, 0xDF, 0x01, 0x40, 0x35 };

        public EidInfo GetInfo()
        {
            Dictionary<int, byte[]> fields = ParseFields(ReadFile(IdentityFile));
            return new EidInfo
            {
                NationalId = Text(fields, 0x06),
                Surname = Text(fields, 0x07),
                Firstnames = (Text(fields, 0x08) + " " + Text(fields, 0x09)).Trim(),
                Birthdate = ParseBirthDate(Text(fields, 0x0C)),
                Gender = Text(fields, 0x0D)
            };
        }

        public EidAddress GetAddress()
        {
            Dictionary<int, byte[]> fields = ParseFields(ReadFile(AddressFile));
            return new EidAddress
            {
                Address = Text(fields, 0x01),
                Zip = Text(fields, 0x02),
                City = Text(fields, 0x03)
            };
        }

        /// <summary>The holder's photo as JPEG bytes.</summary>
        public byte[] GetPhotoFile()
        {
            return ReadFile(PhotoFile);
        }

        private static byte[] ReadFile(byte[] aPath)
        {
            var card = new CardNative();
            try
            {
                foreach (string reader in card.ListReaders())
                {
                    try
                    {
                        card.Connect(reader, SHARE.Shared, PROTOCOL.T0orT1);
                    }
                    catch (InvalidOperationException)
                    {
                        continue; // no card in this reader
                    }
                    if (Select(card, aPath)) return ReadBinary(card);
                    card.Disconnect(DISCONNECT.Leave);
                }
            }
            finally
            {
                card.ReleaseContext();
            }
            throw new InvalidOperationException("No eID card found in the card readers.");
        }

        private static bool Select(CardNative aCard, byte[] aPath)
        {
            var apdu = new List<byte> { 0x00, 0xA4, 0x08, 0x0C, (byte)aPath.Length };
            apdu.AddRange(aPath);
            byte[] answer = aCard.Transmit(apdu.ToArray());
            return StatusWord(answer) == 0x9000;
        }

        private static byte[] ReadBinary(CardNative aCard)
        {
            var data = new MemoryStream();
            int offset = 0;
            byte length = 0xF8;
            while (true)
            {
                byte[] answer = aCard.Transmit(new byte[] { 0x00, 0xB0, (byte)(offset >> 8), (byte)offset, length });
                int sw = StatusWord(answer);
                if ((sw & 0xFF00) == 0x6C00)
                {
                    // wrong length: the card says how many bytes are left
                    length = (byte)(sw & 0xFF);
                    continue;
                }
                if (sw == 0x6B00 || sw == 0x6282 && answer.Length == 2) break; // past the end of the file
                if (sw != 0x9000 && sw != 0x6282) throw new InvalidOperationException(string.Format("eID read failed ({0:X4})", sw));
                int count = answer.Length - 2;
                data.Write(answer, 0, count);
                offset += count;
                if (count < length || sw == 0x6282) break;
            }
            return data.ToArray();
        }

        private static int StatusWord(byte[] aAnswer)
        {
            if (aAnswer == null || aAnswer.Length < 2) return 0;
            return aAnswer[aAnswer.Length - 2] << 8 | aAnswer[aAnswer.Length - 1];
        }

        /// <summary>The file is a list of tag, length, value; a length byte with its high bit set continues in the next byte.</summary>
        private static Dictionary<int, byte[]> ParseFields(byte[] aFile)
        {
            var fields = new Dictionary<int, byte[]>();
            int i = 0;
            while (i < aFile.Length)
            {
                int tag = aFile[i++];
                if (tag == 0) break; // padding after the last field
                int length = 0;
                byte b;
                do
                {
                    if (i >= aFile.Length) return fields;
                    b = aFile[i++];
                    length = length << 7 | b & 0x7F;
                } while ((b & 0x80) != 0);
                if (i + length > aFile.Length) break;
                var value = new byte[length];
                Array.Copy(aFile, i, value, 0, length);
                fields[tag] = value;
                i += length;
            }
            return fields;
        }

        private static string Text(Dictionary<int, byte[]> aFields, int aTag) =>
            aFields.TryGetValue(aTag, out byte[] value) ? Encoding.UTF8.GetString(value).Trim() : string.Empty;

        // Month abbreviations in the card's languages (Dutch, French, German).
        private static readonly string[][] Months =
        {
            new[] { "JAN" }, new[] { "FEB", "FEV" }, new[] { "MAA", "MAR", "MÄR" }, new[] { "APR", "AVR" },
            new[] { "MEI", "MAI" }, new[] { "JUN", "JUIN" }, new[] { "JUL", "JUIL" }, new[] { "AUG", "AOU" },
            new[] { "SEP" }, new[] { "OKT", "OCT" }, new[] { "NOV" }, new[] { "DEC", "DEZ" }
        };

        /// <summary>The birth date as the card writes it: day, month abbreviation and year, e.g. "01 MAA 1990" or "01.MAR.1990".</summary>
        private static DateTime ParseBirthDate(string aText)
        {
            string[] parts = aText.Split(new[] { ' ', '.', '-' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 3 || !int.TryParse(parts[0], out int day) || !int.TryParse(parts[parts.Length - 1], out int year))
                return DateTime.MinValue;
            string month = parts[1].ToUpperInvariant();
            // The longest matching abbreviation wins.
            int found = 0, foundLength = 0;
            for (int m = 0; m < Months.Length; m++)
                foreach (string name in Months[m])
                    if (month.StartsWith(name) && name.Length > foundLength) { found = m + 1; foundLength = name.Length; }
            if (found == 0 && !int.TryParse(month, out found)) return DateTime.MinValue;
            try { return new DateTime(year, found, day); }
            catch (ArgumentOutOfRangeException) { return DateTime.MinValue; }
        }
    }
}
