/*
 * Watches PC/SC card readers and turns each presented card into a UID hex string for onCode, an
 * eID record for onEid, or an operator hint for onHint. Start builds the reader list from an SCard
 * context, falling back to the CardNative list. It drops virtual readers, picks at most three and
 * attaches an insert handler per reader that calls CheckSmartCard. CheckSmartCard routes by reader
 * name to ReadMifareViaApdu, which retries with a fresh context and connection per attempt and
 * sends the Get UID APDU. Start appends to _watched without clearing it; only Stop empties the
 * list and detaches the handlers.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using Drabezo.Utilities.SmartCard;

namespace Club_Desk
{
    /// <summary>
    /// PC/SC-kaartlezers via Drabezo.Utilities.SmartCard.CardNative: contactloze
    /// lezers leveren de UID van de kaart (APDU FF CA), contactlezers lezen
    /// de eID via EidReader.
    /// </summary>
    internal sealed class SmartCardReader
    {
        /// <summary>
        /// The value 2 is passed both as the scope argument of SCardEstablishContext in
        /// AttachedReaders and as the share mode of SCardConnect.
        /// </summary>
        private const uint ShareShared = 2;
        /// <summary>
        /// Requested as the protocol in SCardConnect and written as dwProtocol into both
        /// SCARD_IO_REQUEST structures of TransmitGetUid.
        /// </summary>
        private const uint ProtocolT1 = 2;
        /// <summary>
        /// Passed to SCardDisconnect after every UID attempt, so the card is left as it is rather
        /// than reset or ejected.
        /// </summary>
        private const uint DispositionLeave = 0;
        // maximaal aantal bewaakte lezers: eerst een contactloze, dan (eID-modus)
        // een contactlezer, daarna aangevuld. Virtuele lezers tellen niet mee.
        private const int MaxReaders = 3;

        /// <summary>
        /// Receives the UID as uppercase hex; Start refuses to run without it.
        /// </summary>
        private Action<string> _onCode;
        /// <summary>
        /// Besides enabling eID reads in CheckSmartCard, a non-null value makes SelectReaders
        /// reserve a slot for a contact reader.
        /// </summary>
        private Action<EidData> _onEid; // gezet in eID-modus
        /// <summary>
        /// May be null; it is only invoked through ?. after all UID attempts fail with a code that
        /// OperatorHint maps.
        /// </summary>
        private Action<string> _onHint; // hint voor de bediener als de chip niet gelezen werd

        /// <summary>
        /// Lezing met herhaling: 24 pogingen. De eerste 8 met 25 ms rust, zodat
        /// een normale kaart snel gelezen wordt; daarna 90 ms rust.
        /// </summary>
        private const int ReadAttempts = 24;
        /// <summary>
        /// Attempts 1 to 8 sleep 25 ms and attempts 9 to 24 sleep 90 ms, so a card that never
        /// answers costs at least 8×25 + 16×90 = 1640 ms of sleeping, since Settle also runs after
        /// the last attempt.
        /// </summary>
        private const int ReadFastAttempts = 8;
        private const int ReadFastMs = 25;
        private const int ReadRetryMs = 90;

        /// <summary>
        /// One entry per reader whose events started and whose handler was attached; filled by
        /// Start and emptied by Stop.
        /// </summary>
        private readonly List<Watched> _watched = new List<Watched>();

        /// <summary>
        /// Bewaak de geselecteerde lezers; per lezer een eigen CardNative met
        /// een insert-handler die CheckSmartCard aanroept.
        /// </summary>
        public bool Start(Action<string> onCode, Action<EidData> onEid = null, Action<string> onHint = null)
        {
            DebugLog.Method();
            // Returns before any field is set, so a failed call leaves earlier callbacks in place.
            if (onCode == null)
            {
                return false;
            }
            _onCode = onCode;
            _onEid = onEid;
            _onHint = onHint;
            try
            {
                // eID mode is derived solely from whether onEid was supplied.
                List<string> selected = SelectReaders(wantEid: onEid != null);
                if (selected.Count == 0)
                {
                    DebugLog.Info("PC/SC: geen bruikbare kaartlezer aangesloten", "Scanner");
                    return false;
                }
                foreach (string name in selected)
                {
                    // Contactless is stored for the log line below; CheckSmartCard works it out
                    // again from the name.
                    Watched w = new Watched { Card = new CardNative(), Name = name, Contactless = IsContactless(name) };
                    try
                    {
                        // The second argument is the 1-based position this reader will take in
                        // _watched; a reader that throws here is skipped and does not use up a
                        // number.
                        w.Card.StartCardEvents(name, _watched.Count + 1);
                        // The lambda captures w, so each reader's handler reads its own name;
                        // exceptions are logged so a failed read does not escape from the insert
                        // event.
                        w.Inserted = _ =>
                        {
                            try
                            {
                                this.CheckSmartCard(w.Name);
                            }
                            catch (Exception ex)
                            {
                                DebugLog.Warn("PC/SC insert '" + w.Name + "': " + ex.Message, "Scanner");
                            }
                        };
                        // The delegate is kept in w.Inserted so Stop can detach the very same
                        // instance.
                        w.Card.OnCardInserted += w.Inserted;
                        // The reader is only recorded after events started and the handler was
                        // attached; a failure for one reader does not stop the others.
                        _watched.Add(w);
                        DebugLog.Info("PC/SC lezer actief: " + name + (w.Contactless ? " (contactloos)" : " (contact)"), "Scanner");
                    }
                    catch (Exception ex)
                    {
                        DebugLog.Warn("PC/SC lezer starten mislukt (" + name + "): " + ex.Message, "Scanner");
                    }
                }
                // Succeeds when at least one selected reader could be started.
                return _watched.Count > 0;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("PC/SC init mislukt: " + ex.Message, "Scanner");
                // Detaches any readers already added before the outer failure.
                Stop();
                return false;
            }
        }

        public void Stop()
        {
            DebugLog.Method();
            // Each step has its own try so a failing reader does not block cleanup of the rest.
            foreach (Watched w in _watched)
            {
                try
                {
                    if (w.Inserted != null)
                    {
                        w.Card.OnCardInserted -= w.Inserted;
                    }
                }
                catch
                {
                    // niets af te koppelen
                }
                try
                {
                    w.Card.StopCardEvents();
                }
                catch
                {
                    // stoppen best-effort
                }
            }
            // Cleared after the loop, so a later Start begins numbering readers from 1 again.
            _watched.Clear();
        }
        /// <summary>
        /// De aangesloten contactlezers (geen virtuele, geen contactloze).
        /// </summary>
        internal static List<string> AttachedContactReaders()
        {
            List<string> output = new List<string>();
            foreach (string raw in AttachedReaders())
            {
                // Same filters as SelectReaders, plus exclusion of every reader that IsContactless
                // accepts.
                if (string.IsNullOrWhiteSpace(raw) || IsVirtual(raw) || IsContactless(raw))
                {
                    continue;
                }
                output.Add(raw);
            }
            return output;
        }

        // Keuze in de volgorde van de lezerlijst: eerst de eerste contactloze,
        // dan (eID-modus) de eerste contactlezer, daarna aanvullen tot
        // MaxReaders. Virtuele lezers (o.a. Windows Hello) tellen niet mee.
        private static List<string> SelectReaders(bool wantEid)
        {
            List<string> found = new List<string>();
            foreach (string name in AttachedReaders())
            {
                // Blank names and virtual readers never reach selection, so they never count
                // toward MaxReaders.
                if (string.IsNullOrWhiteSpace(name) || IsVirtual(name))
                {
                    continue;
                }
                found.Add(name);
            }
            if (found.Count == 0)
            {
                return found;
            }
            DebugLog.Info("PC/SC aangesloten lezers: " + string.Join(", ", found.ToArray()), "Scanner");
            // Example: found = ["ACR122 0", "X ICC 0", "Y PICC 1", "Z ICC 1"] with wantEid true
            // gives "ACR122 0" (contactless via 122), then "X ICC 0", then fills with "Y PICC 1";
            // "Z ICC 1" is dropped at three.
            List<string> chosen = new List<string>();
            foreach (string name in found)
            {
                if (IsContactless(name))
                {
                    chosen.Add(name); // contactloze eerst
                    break;
                }
            }
            if (wantEid)
            {
                foreach (string name in found)
                {
                    if (!IsContactless(name))
                    {
                        chosen.Add(name); // dan de contactlezer
                        break;
                    }
                }
            }
            foreach (string name in found)
            {
                // Checked before each add, so chosen never exceeds MaxReaders; the two steps above
                // add at most two names.
                if (chosen.Count >= MaxReaders)
                {
                    break;
                }
                if (!chosen.Contains(name))
                {
                    chosen.Add(name);
                }
            }
            return chosen;
        }

        // SCardListReaders als multi-string (namen gescheiden door nul,
        // dubbele nul op het einde); zonder context de CardNative-lijst.
        internal static string[] AttachedReaders()
        {
            uint ctx = 0;
            bool contextOpen = false;
            try
            {
                // Without a context the reader list cannot be queried here, so the CardNative list
                // is used instead.
                if (ValvozoSCardI2C.SCardEstablishContext(ShareShared, 0, 0, ref ctx) != 0)
                {
                    return FallbackReaders();
                }
                // met een context is de lezerlijst van SCard bepalend
                contextOpen = true;
                uint len = 0;
                // The first call passes no buffer and only learns the required byte length in len.
                uint rc = ValvozoSCardI2C.SCardListReaders(ctx, null, null, ref len);
                // A context that reports no readers is taken as final, so no fallback list is
                // consulted.
                if (rc == 0x8010002E) // SCARD_E_NO_READERS_AVAILABLE
                {
                    return new string[0];
                }
                if (rc != 0 || len == 0)
                {
                    return FallbackReaders();
                }
                // The second call fills a buffer of exactly the size reported by the first.
                byte[] buf = new byte[(int)len];
                rc = ValvozoSCardI2C.SCardListReaders(ctx, null, buf, ref len);
                if (rc == 0x8010002E) // SCARD_E_NO_READERS_AVAILABLE
                {
                    return new string[0];
                }
                if (rc != 0)
                {
                    return FallbackReaders();
                }
                return SplitMultiSz(buf);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("PC/SC lezerlijst opvragen mislukt: " + ex.Message, "Scanner");
                return FallbackReaders();
            }
            finally
            {
                // Only a context that was actually established is released, including on the early
                // returns above.
                if (contextOpen)
                {
                    try
                    {
                        ValvozoSCardI2C.SCardReleaseContext(ctx);
                    }
                    catch
                    {
                        // context niet terug te geven: nog niets te doen
                    }
                }
            }
        }

        private static string[] FallbackReaders()
        {
            try
            {
                // A null list from CardNative is turned into an empty array, so callers can always
                // iterate.
                return new CardNative().ListReaders() ?? new string[0];
            }
            catch (Exception ex)
            {
                DebugLog.Warn("PC/SC ListReaders mislukt: " + ex.Message, "Scanner");
                return new string[0];
            }
        }

        /// <summary>
        /// Example: bytes "A\0B\0\0" give ["A", "B"]; the i &gt; start check skips empty entries
        /// from consecutive zeros, and bytes after the last zero are dropped.
        /// </summary>
        private static string[] SplitMultiSz(byte[] buf)
        {
            List<string> output = new List<string>();
            int start = 0;
            for (int i = 0; i < buf.Length; i++)
            {
                if (buf[i] != 0)
                {
                    continue;
                }
                if (i > start)
                {
                    output.Add(Encoding.ASCII.GetString(buf, start, i - start));
                }
                start = i + 1;
            }
            return output.ToArray();
        }

        private static bool IsVirtual(string readerName)
        {
            // Case-insensitive substring match on the reader name.
            string name = (readerName ?? string.Empty).ToUpperInvariant();
            return name.Contains("WINDOWS HELLO")
                || name.Contains("VIRTUAL SMART CARD")
                || name.Contains("MICROSOFT VIRTUAL")
                || name.Contains("MICROSOFT UICC");
        }

        /// <summary>
        /// Contactloos als de naam PICC of CONTACTLESS bevat; ICC of SAM
        /// betekent contact; anders gelden de 122/125-lezers als contactloos.
        /// </summary>
        private static bool IsContactless(string readerName)
        {
            string name = (readerName ?? string.Empty).ToUpperInvariant();
            // PICC is tested first because "PICC" also contains "ICC", which would otherwise
            // classify it as a contact reader.
            if (name.Contains("PICC") || name.Contains("CONTACTLESS"))
            {
                return true; // driver says so outright, e.g. "ACS ACR1281U-C PICC"
            }
            if (name.Contains("ICC") || name.Contains("SAM"))
            {
                return false; // contact-interface
            }
            // Names without any of these markers count as contactless only if they contain 122 or
            // 125.
            return name.Contains("122") || name.Contains("125");
        }

        /// <summary>
        /// Bij een aangeboden kaart: contactloos → UID via APDU; contact → eID
        /// (in eID-modus), anders UID bij een 128-lezer.
        /// </summary>
        private void CheckSmartCard(string readerName)
        {
            DebugLog.Method("reader '" + readerName + "'");
            if (string.IsNullOrEmpty(readerName))
            {
                return;
            }
            // Contactless readers never attempt an eID read.
            if (IsContactless(readerName))
            {
                this.ReadMifareViaApdu(readerName);
                return;
            }
            // The eID read is called without the reader name and is tried only in eID mode;
            // success ends the handling.
            if (_onEid != null && EidReader.TryRead(out EidData eid))
            {
                DebugLog.Info("eID gelezen: " + eid.FullName + " (#" + eid.NationalId + ") op " + readerName, "Scanner");
                try
                {
                    _onEid.Invoke(eid);
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("eID dispatchen mislukt: " + ex.Message, "Scanner");
                }
                return;
            }
            // A contact reader whose name contains 128 still gets a UID read when eID is off or
            // fails.
            if (readerName.Contains("128"))
            {
                this.ReadMifareViaApdu(readerName);
                return;
            }
            DebugLog.Info("PC/SC lezer '" + readerName + "' gaf geen UID/eID", "Scanner");
        }

        /// <summary>
        /// Lees de UID van de kaart: per poging eigen context en verbinding,
        /// status opvragen en "Get UID" sturen. Lukt het niet, dan volgt een
        /// hint voor de bediener.
        /// </summary>
        private void ReadMifareViaApdu(string readerName)
        {
            // lastRc holds the code of the latest failing PC/SC call, so the final log and hint
            // reflect the last attempt only.
            uint lastRc = 0;
            int attempt = 0;
            try
            {
                for (int attempt2 = 1; attempt2 <= ReadAttempts; attempt2++)
                {
                    attempt = attempt2;
                    uint ctx = 0;
                    uint handle = 0;
                    bool contextOpen = false;
                    try
                    {
                        // Every attempt gets its own context and connection, so a card removed and
                        // re-presented between attempts starts clean.
                        uint rc = ValvozoSCardI2C.SCardEstablishContext(0, 0, 0, ref ctx);
                        if (rc != 0)
                        {
                            lastRc = rc;
                            Settle(attempt);
                            continue;
                        }
                        contextOpen = true;
                        uint active = 0;
                        rc = ValvozoSCardI2C.SCardConnect(ctx, readerName, ShareShared, ProtocolT1, ref handle, ref active);
                        if (rc != 0)
                        {
                            lastRc = rc;
                            Settle(attempt);
                            continue;
                        }
                        // controleren of de kaart nog op de lezer ligt
                        uint statusLen = (uint)readerName.Length;
                        uint sstate = 0;
                        uint sprot = active;
                        // The ATR buffer is one byte larger than the 33 bytes announced in atrLen.
                        uint atrLen = 33u;
                        byte[] atr = new byte[(int)atrLen + 1];
                        rc = ValvozoSCardI2C.SCardStatus(handle, null, ref statusLen, ref sstate, ref sprot, ref atr[0], ref atrLen);
                        if (rc != 0)
                        {
                            lastRc = rc;
                            Settle(attempt);
                            continue;
                        }
                        string reply = TransmitGetUid(handle);
                        // An empty reply or the exact string "6300" counts as no UID and leads to
                        // another attempt.
                        if (reply.Length > 0 && reply.Trim() != "6300")
                        {
                            DebugLog.Info("PC/SC UID: '" + reply + "' op " + readerName + (attempt > 1 ? " (poging " + attempt + ")" : string.Empty), "Scanner");
                            try
                            {
                                _onCode?.Invoke(reply);
                            }
                            catch (Exception ex)
                            {
                                DebugLog.Warn("PC/SC UID dispatchen mislukt: " + ex.Message, "Scanner");
                            }
                            // Returning inside the try still runs the finally block, so the handle
                            // and context are released after a successful read.
                            return;
                        }
                        // geen UID: opnieuw proberen
                        lastRc = 0;
                        Settle(attempt);
                    }
                    finally
                    {
                        // eigen handle/context loslaten
                        if (handle != 0)
                        {
                            // The finally block also runs on continue, so each attempt releases
                            // its own handle and context whatever the outcome.
                            try { ValvozoSCardI2C.SCardDisconnect(handle, DispositionLeave); } catch { }
                        }
                        if (contextOpen)
                        {
                            try { ValvozoSCardI2C.SCardReleaseContext(ctx); } catch { }
                        }
                    }
                }
                // attempt equals the number of the last try, 24 when the loop ran out.
                DebugLog.Warn("PC/SC geen UID na " + attempt + " pogingen op " + readerName + (lastRc != 0 ? " — " + ScardError(lastRc) : " (kaart gaf geen UID)"), "Scanner");
                // Only codes listed in OperatorHint produce a hint; lastRc 0 yields null and
                // nothing is shown.
                string hint = OperatorHint(lastRc);
                if (hint != null)
                {
                    try
                    {
                        _onHint?.Invoke(hint);
                    }
                    catch (Exception ex)
                    {
                        DebugLog.Warn("scan-hint tonen mislukt: " + ex.Message, "Scanner");
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("PC/SC UID-lezen mislukt: " + ex.Message, "Scanner");
            }
        }

        /// <summary>Rust tussen twee pogingen: eerst kort, daarna langer.</summary>
        private static void Settle(int attempt)
        {
            // Example: attempt 8 sleeps 25 ms and attempt 9 sleeps 90 ms.
            System.Threading.Thread.Sleep(attempt <= ReadFastAttempts ? ReadFastMs : ReadRetryMs);
        }

        /// <summary>Hint voor de bediener bij een kaart die niet gelezen werd.</summary>
        private static string OperatorHint(uint rc)
        {
            // Absent, reset or removed cards ask the operator to hold the chip longer; an
            // unresponsive card asks for a retry while holding still.
            switch (rc)
            {
                case 0x8010000C: // SCARD_E_NO_SMARTCARD
                case 0x80100068: // SCARD_W_RESET_CARD
                case 0x80100069: // SCARD_W_REMOVED_CARD
                    return "Hou de chip iets langer voor de lezer";
                case 0x80100066: // SCARD_W_UNRESPONSIVE_CARD
                    return "Chip niet gelezen — probeer opnieuw en hou hem stil op de lezer";
                default:
                    return null;
            }
        }

        /// <summary>Nederlandse omschrijving van de belangrijkste PC/SC-codes.</summary>
        private static string ScardError(uint rc)
        {
            // Unlisted codes fall back to eight uppercase hex digits, so 0x8010001E becomes
            // "PC/SC-fout 0x8010001E".
            switch (rc)
            {
                case 0x80100069: // SCARD_W_REMOVED_CARD
                    return "kaart te snel weggehaald (SCARD_W_REMOVED_CARD) — hou het bandje iets langer voor de lezer";
                case 0x8010000C: // SCARD_E_NO_SMARTCARD
                    return "geen kaart aangeboden (SCARD_E_NO_SMARTCARD)";
                case 0x8010000B: // SCARD_E_SHARING_VIOLATION
                    return "kaart in gebruik door een ander programma (SCARD_E_SHARING_VIOLATION)";
                case 0x8010000F: // SCARD_E_PROTO_MISMATCH
                    return "protocol komt niet overeen (SCARD_E_PROTO_MISMATCH)";
                case 0x80100017: // SCARD_E_READER_UNAVAILABLE
                    return "lezer niet beschikbaar (SCARD_E_READER_UNAVAILABLE)";
                case 0x80100066: // SCARD_W_UNRESPONSIVE_CARD
                    return "kaart reageert niet (SCARD_W_UNRESPONSIVE_CARD)";
                case 0x80100067: // SCARD_W_UNPOWERED_CARD
                    return "kaart krijgt geen voeding (SCARD_W_UNPOWERED_CARD)";
                case 0x80100068: // SCARD_W_RESET_CARD
                    return "kaart is gereset (SCARD_W_RESET_CARD)";
                case 0x8010001D: // SCARD_E_NO_SERVICE
                    return "lezerservice niet bereikbaar (SCARD_E_NO_SERVICE)";
                case 0x8010002E: // SCARD_E_NO_READERS_AVAILABLE
                    return "geen kaartlezer aangesloten (SCARD_E_NO_READERS_AVAILABLE)";
                default:
                    return "PC/SC-fout 0x" + rc.ToString("X8");
            }
        }

        // APDU FF CA 00 00 00 ("Get UID") voor contactloze kaarten.
        // Antwoord = UID + SW1 SW2; alleen de UID-bytes gaan terug als hex
        // ("" bij fout/geen kaart).
        private static string TransmitGetUid(uint hCard)
        {
            // cbPciLength 8 is the size of the two 4-byte fields of SCARD_IO_REQUEST.
            SCARD_IO_REQUEST pioSend = new SCARD_IO_REQUEST { dwProtocol = (int)ProtocolT1, cbPciLength = 8 };
            SCARD_IO_REQUEST pioRecv = new SCARD_IO_REQUEST { dwProtocol = (int)ProtocolT1, cbPciLength = 8 };
            byte[] apdu = new byte[] { 0xFF, 0xCA, 0x00, 0x00, 0x00 };
            // The buffer holds 258 bytes, but only 255 are offered to SCardTransmit through
            // replyLen.
            byte[] reply = new byte[256 + 2];
            uint replyLen = 255;
            uint rc = ValvozoSCardI2C.SCardTransmit(hCard, ref pioSend, ref apdu[0], (uint)apdu.Length, ref pioRecv, ref reply[0], ref replyLen);
            if (rc != 0)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            // replyLen is the length SCardTransmit returned; the loop is bounded by the buffer
            // too.
            for (int i = 0; i < (int)replyLen && i < reply.Length; i++)
            {
                sb.Append(reply[i].ToString("X2"));
            }
            // Example: reply bytes 04 A1 B2 C3 90 00 give "04A1B2C39000", and removing the last
            // four characters returns "04A1B2C3".
            string whole = sb.ToString();
            // SW1 SW2 achteraan strippen (2 bytes = 4 hex-tekens).
            return whole.Length >= 4 ? whole.Substring(0, whole.Length - 4) : whole;
        }

        /// <summary>
        /// Per-reader state kept between Start and Stop, including the delegate Stop must detach.
        /// </summary>
        private sealed class Watched
        {
            public CardNative Card;
            public string Name;
            public bool Contactless;
            public CardInsertedEventHandler Inserted;
        }
    }
}
