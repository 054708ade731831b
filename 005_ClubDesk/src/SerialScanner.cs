using System;
using System.Text;
using System.IO.Ports;
using Drabezo.TorveNo.Logon;

namespace Club_Desk
{
    /// <summary>
    /// Barcodescanner / MiFare-reader op een seriële (COM) poort.
    ///
    /// - COM-poort, baudrate en de scanner-instellingen (einde-regelteken,
    ///   te negeren tekst, MiFare omgekeerd, decimaal kaartnummer) komen uit
    ///   ClientSettings.
    /// - Barcode: de tekens tot het einde-regelteken vormen de code; de te
    ///   negeren tekst wordt eruit gefilterd en de code getrimd.
    /// - MiFare: de tekens tot CR vormen de kaart; '?' wordt verwijderd. Na
    ///   een STX (2) worden enkel hex-tekens gehouden en wordt de byte-reeks
    ///   omgedraaid.
    /// </summary>
    internal sealed class SerialScanner
    {
        /// <summary>
        /// Default end-of-line is CR (13); used when the setting cannot be read.
        /// </summary>
        private int _eol = 13;
        private string _ignore = string.Empty;
        /// <summary>
        /// Barcode characters accumulate here across DataReceived events, because one scan may
        /// arrive in several chunks.
        /// </summary>
        private string _ongoing = string.Empty;

        private SerialPort _port;
        private Action<string> _onCode;
        private bool _mifare;
        private bool _forceReverse;
        private bool _decimalUid;

        /// <summary>
        /// Open de geconfigureerde COM-poort. Geeft false als er geen
        /// (bruikbare) COM-poort geconfigureerd is of niet geopend kan worden.
        /// </summary>
        public bool Start(ClientSettings cs, bool mifareMode, Action<string> onCode)
        {
            DebugLog.Method("port '" + cs?.ComPortBar + "' · mifare " + mifareMode);
            if (cs == null || onCode == null)
            {
                return false;
            }
            string portName = (cs.ComPortBar ?? string.Empty).Trim();
            // Any name containing "COM" anywhere is accepted; an empty or non-COM value means no
            // serial scanner.
            if (portName.Length == 0 || portName.IndexOf("COM", StringComparison.OrdinalIgnoreCase) < 0)
            {
                DebugLog.Info("seriële scanner: geen COM-poort geconfigureerd (ComPortBar='" + portName + "')", "Scanner");
                return false;
            }

            _onCode = onCode;
            _mifare = mifareMode;
            try
            {
                _eol = cs.BarcodeEndLineChar;
            }
            catch
            {
                _eol = 13;
            }
            try
            {
                _ignore = cs.BarcodeIgnoreChar ?? string.Empty;
            }
            catch
            {
                _ignore = string.Empty;
            }
            try
            {
                _forceReverse = cs.MifareReverse;
            }
            catch
            {
                _forceReverse = false;
            }
            try
            {
                _decimalUid = cs.SerialDecimalUid;
            }
            catch
            {
                _decimalUid = false;
            }
            int baud = 9600;
            try
            {
                // A zero or negative baud rate falls back to 9600.
                baud = cs.ComPortBaudrate > 0 ? cs.ComPortBaudrate : 9600;
            }
            catch
            {
                baud = 9600;
            }

            try
            {
                _port = new SerialPort(portName) { BaudRate = baud };
                // Only one handler is attached, chosen by mode; Stop detaches both because it does
                // not track which.
                _port.DataReceived += mifareMode ? new SerialDataReceivedEventHandler(this.OnMifare) : new SerialDataReceivedEventHandler(this.OnBarcode);
                _port.Open();
                DebugLog.Info("seriële scanner open op " + portName + " · " + baud + " baud · mode " + (mifareMode ? "mifare" : "barcode") + " · eol " + _eol + " · reverse " + _forceReverse + " · decimaal " + _decimalUid, "Scanner");
                return true;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("seriële scanner openen mislukt op " + portName + ": " + ex.Message, "Scanner");
                // Stop releases the half-built port and clears _port, so a failed Start leaves
                // nothing open.
                Stop();
                return false;
            }
        }

        public void Stop()
        {
            DebugLog.Method();
            // _port is cleared first, so a second Stop call returns immediately.
            SerialPort port = _port;
            _port = null;
            if (port == null)
            {
                return;
            }
            try
            {
                port.DataReceived -= new SerialDataReceivedEventHandler(this.OnBarcode);
            }
            catch
            {
                // niets om af te koppelen
            }
            try
            {
                port.DataReceived -= new SerialDataReceivedEventHandler(this.OnMifare);
            }
            catch
            {
                // niets om af te koppelen
            }
            try
            {
                if (port.IsOpen)
                {
                    port.Close();
                }
            }
            catch
            {
                // bij afsluiten...
            }
            try
            {
                port.Dispose();
            }
            catch
            {
                // niets op te ruimen
            }
        }

        /// <summary>
        /// Barcodemodus: de tekens tot het einde-regelteken worden de code.
        /// Is dat teken zelf ETX (3), dan wordt de code omgedraaid.
        /// </summary>
        private void OnBarcode(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                string received = ((SerialPort)sender).ReadExisting();
                bool mf7 = false;
                foreach (char ch in received)
                {
                    // The end-of-line check comes before the control-character filter, so an
                    // end-of-line value of 13 or below still ends the code.
                    if (ch == _eol)
                    {
                        if (_ignore.Length > 0)
                        {
                            _ongoing = _ongoing.Replace(_ignore, string.Empty);
                        }
                        // mf7 is only ever set when the configured end-of-line is ETX (3), since
                        // ch equals _eol here.
                        if (ch == (char)0x03)
                        {
                            mf7 = true;
                        }
                        // Order matters: decimal-to-hex conversion first, then byte reversal, on
                        // the trimmed text.
                        string code = MaybeReverse(FromDecimal(_ongoing.Trim()), mf7);
                        _ongoing = string.Empty;
                        Emit(code);
                    }
                    else if (ch > (char)13)
                    {
                        // stuurtekens worden niet bewaard
                        _ongoing += ch.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("seriële scanner (barcode) leesfout: " + ex.Message, "Scanner");
            }
        }

        /// <summary>
        /// MiFare-reader modus: de kaart = de tekens tot CR; LF wordt
        /// overgeslagen, STX (2) zet de hex-filter en het omdraaien aan.
        /// ReadChar stopt bij een time-out of gesloten poort.
        /// </summary>
        private void OnMifare(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                SerialPort port = (SerialPort)sender;
                string card = string.Empty;
                bool mf7 = false;
                while (true)
                {
                    int read;
                    try
                    {
                        read = port.ReadChar();
                    }
                    catch
                    {
                        // Any read exception ends this card silently; the partial card is
                        // discarded, not carried into the next event.
                        return; // poort dicht of time-out
                    }
                    // A NUL byte also abandons the card in progress.
                    if (read == 0)
                    {
                        return;
                    }
                    // STX itself is not stored; it only switches on hex filtering and reversal for
                    // this card.
                    if (read == 0x02)
                    {
                        mf7 = true;
                    }
                    else if (read == 0x0A)
                    {
                        // LF overslaan: de kaart eindigt op CR
                    }
                    else if (read == 0x0D)
                    {
                        string stripped = card.Replace("?", string.Empty);
                        if (mf7)
                        {
                            stripped = KeepHex(stripped);
                        }
                        string code = MaybeReverse(FromDecimal(stripped.Trim()), mf7);
                        Emit(code.Trim());
                        return;
                    }
                    else if (read > 10)
                    {
                        card += ((char)read).ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("seriële scanner (mifare) leesfout: " + ex.Message, "Scanner");
            }
        }

        private static string KeepHex(string s)
        {
            const string hex = "0123456789ABCDEF";
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                // The hex test is case-insensitive but the original case is kept, so "ab" passes
                // unchanged.
                if (hex.IndexOf(char.ToUpperInvariant(c)) >= 0)
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Een decimaal kaartnummer van 10 cijfers (32-bit) wordt omgezet naar
        /// 8 hex-tekens, laagste byte eerst. Enkel als dat ingesteld is.
        /// </summary>
        private string FromDecimal(string s)
        {
            // Only an exact 10-digit all-numeric string is converted; anything else passes through
            // unchanged.
            if (!_decimalUid || s.Length != 10)
            {
                return s;
            }
            foreach (char ch in s)
            {
                if (ch < '0' || ch > '9')
                {
                    return s;
                }
            }
            ulong value;
            // Values above 4294967295 are left as decimal text.
            if (!ulong.TryParse(s, out value) || value > 0xFFFFFFFFUL)
            {
                return s;
            }
            // Little-endian hex: 305419896 (0x12345678) becomes "78563412".
            string hex = ((byte)value).ToString("X2") + ((byte)(value >> 8)).ToString("X2") + ((byte)(value >> 16)).ToString("X2") + ((byte)(value >> 24)).ToString("X2");
            DebugLog.Info("decimaal kaartnummer " + s + " → " + hex, "Scanner");
            return hex;
        }

        /// <summary>
        /// De byte-reeks omdraaien: 8 of 14 hex-tekens, telkens per paar.
        /// </summary>
        private string MaybeReverse(string s, bool mf7)
        {
            if (!mf7 && !_forceReverse)
            {
                return s;
            }
            if (s.Length == 8)
            {
                // Four bytes, pair by pair: "A1B2C3D4" becomes "D4C3B2A1".
                return s.Substring(6, 2) + s.Substring(4, 2) + s.Substring(2, 2) + s.Substring(0, 2);
            }
            if (s.Length == 14)
            {
                return s.Substring(12, 2) + s.Substring(10, 2) + s.Substring(8, 2) + s.Substring(6, 2) + s.Substring(4, 2) + s.Substring(2, 2) + s.Substring(0, 2);
            }
            // Lengths other than 8 or 14 are returned unreversed even when reversal is requested.
            return s;
        }

        private void Emit(string code)
        {
            // Empty or whitespace codes, e.g. a bare end-of-line, are never reported.
            if (string.IsNullOrWhiteSpace(code))
            {
                return;
            }
            DebugLog.Info("seriële scan: '" + code + "'", "Scanner");
            try
            {
                // Called on the serial port's event thread, not the UI thread.
                _onCode?.Invoke(code);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("scan dispatchen mislukt: " + ex.Message, "Scanner");
            }
        }
    }
}
