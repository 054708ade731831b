/*
 * Turns frames received from a remote screen into pixel blocks, and carries frames and commands
 * between a remote viewer and the machine it watches. RemoteFrameCodec.ReadFrame picks a byte
 * layout or a text answer by its leading marker, and every picture inside ends in Decode, which
 * sends QOI data to its own decoder and anything else first to WPF imaging, then to GDI+.
 * RemoteViewerRoute wraps one of two command senders chosen by its factory and hands frame posts
 * to RemoteViewerLinks. RemoteViewerLinks keeps one shared hub per key in static dictionaries
 * guarded by a single lock and counts leases on it. A caller acquires a key, sends on it, and
 * releases it once per acquire; the last release stops the hub.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TorveNo
{
    /// <summary>
    /// Reads one picture frame of the remote-screen links in whichever of the three forms it
    /// came in - a full picture, a tile per changed place, or the changed places with the places
    /// they moved from - and decodes a picture answer into pixels.
    /// </summary>
    internal static class RemoteFrameCodec
    {
        /// <summary>
        /// Reads a frame in its byte form: a full picture, the changed tiles, or the moved places.
        /// </summary>
        public static RemoteScreenFrame ReadFrame(byte[] aPayload)
        {
            RemoteScreenFrame lFrame = new RemoteScreenFrame();
            // A usable payload needs the kind byte plus at least one body byte; anything shorter
            // returns the new frame untouched, with no Error set here.
            if (aPayload == null || aPayload.Length < 2) return lFrame;
            try
            {
                // The first byte is the kind: 1 is a full picture, 4 is a list of moved places, 2
                // is a tile list, and any other value is reported as unreadable.
                if (aPayload[0] == 1)
                {
                    // A full picture came in as one picture.
                    byte[] lPicture = new byte[aPayload.Length - 1];
                    // Only the kind byte is stripped; the rest is handed to Decode as one picture
                    // in any format it accepts.
                    Buffer.BlockCopy(aPayload, 1, lPicture, 0, lPicture.Length);
                    lFrame.Full = Decode(lPicture);
                    if (lFrame.Full == null) { lFrame.Error = "Unreadable picture"; return lFrame; }
                    // This layout carries no size header, so the frame size is taken from the
                    // decoded picture.
                    lFrame.FrameWidth = lFrame.Full.Width;
                    lFrame.FrameHeight = lFrame.Full.Height;
                    return lFrame;
                }
                if (aPayload[0] == 4)
                {
                    // Layout after the kind byte: width, height and a move count, then six Int32
                    // values per move, all read little-endian by BinaryReader.
                    using (MemoryStream lMem = new MemoryStream(aPayload, 1, aPayload.Length - 1))
                    using (BinaryReader lReader = new BinaryReader(lMem))
                    {
                        lFrame.FrameWidth = lReader.ReadInt32();
                        lFrame.FrameHeight = lReader.ReadInt32();
                        int lMoves = lReader.ReadInt32();
                        // The starting capacity is clamped to 0..4096 so a large or negative count
                        // cannot force a big allocation up front; a negative count also makes the
                        // loop below run zero times.
                        lFrame.Moves = new List<RemoteScreenMove>(Math.Max(0, Math.Min(lMoves, 4096)));
                        for (int lIndex = 0; lIndex < lMoves; lIndex++)
                        {
                            RemoteScreenMove lMove = new RemoteScreenMove();
                            lMove.SourceX = lReader.ReadInt32();
                            lMove.SourceY = lReader.ReadInt32();
                            int lDestX = lReader.ReadInt32();
                            int lDestY = lReader.ReadInt32();
                            int lPlaceWidth = lReader.ReadInt32();
                            int lPlaceHeight = lReader.ReadInt32();
                            // The source is only a corner because a moved place keeps its size;
                            // width and height belong to the destination rectangle.
                            lMove.Destination = new Int32Rect(lDestX, lDestY, lPlaceWidth, lPlaceHeight);
                            lFrame.Moves.Add(lMove);
                        }
                    }
                    return lFrame;
                }
                if (aPayload[0] != 2)
                {
                    lFrame.Error = "Unreadable frame";
                    return lFrame;
                }
                // Layout after the kind byte: a column byte, a row byte, width, height and a tile
                // count, then per tile an Int32 index, an Int32 length and that many picture
                // bytes.
                using (MemoryStream lStream = new MemoryStream(aPayload, 1, aPayload.Length - 1))
                using (BinaryReader lReader = new BinaryReader(lStream))
                {
                    int lColumns = lReader.ReadByte();
                    int lRows = lReader.ReadByte();
                    lFrame.FrameWidth = lReader.ReadInt32();
                    lFrame.FrameHeight = lReader.ReadInt32();
                    int lCount = lReader.ReadInt32();
                    lFrame.Tiles = new List<RemoteScreenTile>();
                    for (int lIndex = 0; lIndex < lCount; lIndex++)
                    {
                        int lIdent = lReader.ReadInt32();
                        int lSize = lReader.ReadInt32();
                        // ReadBytes returns fewer than lSize bytes when the stream ends early, and
                        // that shorter array goes to Decode as it is.
                        byte[] lPicture = lReader.ReadBytes(lSize);
                        RemotePixels lPixels = Decode(lPicture);
                        // One unreadable tile fails the whole frame: the catch below drops every
                        // tile read before it.
                        if (lPixels == null) throw new InvalidDataException("Unreadable tile " + lIdent);
                        // Each tile's rectangle is worked out from its index on the grid, so the
                        // sender only sends the index, never coordinates.
                        lFrame.Tiles.Add(new RemoteScreenTile
                        {
                            Bounds = TileBounds(lFrame.FrameWidth, lFrame.FrameHeight, lColumns, lRows, lIdent),
                            Image = lPixels
                        });
                    }
                }
            }
            catch (Exception lException)
            {
                // On any failure the picture parts are all cleared, so a caller never gets a
                // partial frame next to an Error; FrameWidth and FrameHeight keep whatever was
                // read before the failure.
                lFrame.Full = null;
                lFrame.Tiles = null;
                lFrame.Moves = null;
                lFrame.Error = lException.Message;
            }
            return lFrame;
        }

        /// <summary>
        /// Text form of a frame: an empty string or "SAME" gives an empty frame with no error, a
        /// "TILES:" prefix goes to ReadTiles, and anything else is tried as a "JPEG:" answer.
        /// </summary>
        public static RemoteScreenFrame ReadFrame(string aPayload)
        {
            RemoteScreenFrame lFrame = new RemoteScreenFrame();
            string lPayload = aPayload ?? string.Empty;
            if (lPayload.Length == 0 || lPayload == "SAME") return lFrame;
            if (lPayload.StartsWith("TILES:", StringComparison.Ordinal))
            {
                ReadTiles(lPayload, lFrame);
                return lFrame;
            }
            lFrame.Full = FromAnswer(lPayload);
            // When the text is not a decodable picture, the whole answer is kept as Error, so a
            // message sent back in place of a picture reaches the caller.
            if (lFrame.Full == null) lFrame.Error = lPayload;
            else { lFrame.FrameWidth = lFrame.Full.Width; lFrame.FrameHeight = lFrame.Full.Height; }
            return lFrame;
        }

        private static void ReadTiles(string aAnswer, RemoteScreenFrame aFrame)
        {
            try
            {
                // Expected form is "TILES:3x2;1000x600;0:base64|4:base64"; the split limit of 3
                // keeps everything after the second semicolon together as the tile list.
                string[] lParts = aAnswer.Substring("TILES:".Length).Split(new char[] { ';' }, 3);
                if (lParts.Length < 3) { aFrame.Error = "Unreadable tile answer"; return; }
                string[] lGrid = lParts[0].Split('x');
                string[] lSize = lParts[1].Split('x');
                // A grid or size part without an 'x', or with a non-number, throws here, and the
                // catch turns that into Error.
                int lColumns = int.Parse(lGrid[0]);
                int lRows = int.Parse(lGrid[1]);
                aFrame.FrameWidth = int.Parse(lSize[0]);
                aFrame.FrameHeight = int.Parse(lSize[1]);
                aFrame.Tiles = new List<RemoteScreenTile>();
                foreach (string lTile in lParts[2].Split('|'))
                {
                    int lMark = lTile.IndexOf(':');
                    // Entries with no colon, or with the colon first, are skipped, so an empty
                    // list or a trailing '|' adds no tile and raises no error.
                    if (lMark <= 0) continue;
                    int lIdent = int.Parse(lTile.Substring(0, lMark));
                    RemotePixels lPixels = Decode(Convert.FromBase64String(lTile.Substring(lMark + 1)));
                    if (lPixels == null) throw new InvalidDataException("Unreadable tile " + lIdent);
                    aFrame.Tiles.Add(new RemoteScreenTile
                    {
                        Bounds = TileBounds(aFrame.FrameWidth, aFrame.FrameHeight, lColumns, lRows, lIdent),
                        Image = lPixels
                    });
                }
            }
            catch (Exception lException)
            {
                // Unlike the byte form, the width and height parsed before the failure stay set on
                // the frame.
                aFrame.Tiles = null;
                aFrame.Error = lException.Message;
            }
        }

        /// <summary>
        /// Tiles are numbered row by row; each cell gets the integer share of the size, and the
        /// last column and row take the remainder. Example: 1000x600 on 3x2, index 5 gives column
        /// 2, row 1, left 666, top 300, width 1000-666=334, height 300.
        /// </summary>
        private static Int32Rect TileBounds(int aWidth, int aHeight, int aColumns, int aRows, int aIndex)
        {
            // A zero grid gives Int32Rect.Empty instead of dividing by zero.
            if (aColumns <= 0 || aRows <= 0) return Int32Rect.Empty;
            int lColumn = aIndex % aColumns;
            int lRow = aIndex / aColumns;
            int lWidth = aWidth / aColumns;
            int lHeight = aHeight / aRows;
            int lLeft = lColumn * lWidth;
            int lTop = lRow * lHeight;
            return new Int32Rect(lLeft, lTop,
                lColumn == aColumns - 1 ? aWidth - lLeft : lWidth,
                lRow == aRows - 1 ? aHeight - lTop : lHeight);
        }

        public static RemotePixels FromAnswer(string aAnswer)
        {
            // Only text starting with "JPEG:" is accepted; the rest is base64 passed to Decode, so
            // any format Decode reads works despite the prefix, and bad base64 yields null.
            if (string.IsNullOrEmpty(aAnswer) || !aAnswer.StartsWith("JPEG:", StringComparison.Ordinal)) return null;
            try { return Decode(Convert.FromBase64String(aAnswer.Substring(5))); }
            catch { return null; }
        }

        /// <summary>
        /// Decodes a QOI, JPEG or PNG picture into a pixel block in B,G,R,A rows, top down.
        /// </summary>
        public static RemotePixels Decode(byte[] aBytes)
        {
            // QOI is recognised by its signature and decoded here; other data goes to WPF imaging,
            // and any exception there falls back to GDI+, whose own failure returns null.
            if (aBytes == null || aBytes.Length == 0) return null;
            if (IsQoi(aBytes)) return DecodeQoi(aBytes);
            try { return DecodeWithWic(aBytes); }
            catch { /* fall through to GDI+ */ }
            // GDI+ reads BMP, JPEG, PNG, GIF and TIFF, which covers anything WIC refused.
            try { return DecodeWithGdi(aBytes); }
            catch { return null; }
        }

        private static RemotePixels DecodeWithWic(byte[] aBytes)
        {
            using (MemoryStream lInput = new MemoryStream(aBytes))
            {
                // BitmapCacheOption.None decodes on demand, which is why CopyPixels below runs
                // inside the using block while the stream is still open.
                BitmapDecoder lDecoder = BitmapDecoder.Create(lInput, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.None);
                // Only the first frame is read; any further frames of a multi-frame picture are
                // ignored.
                BitmapSource lSource = lDecoder.Frames[0];
                // Bgr32 gives four bytes per pixel in B,G,R order with an unused fourth byte, the
                // layout every decoder here writes.
                if (lSource.Format != PixelFormats.Bgr32)
                    lSource = new FormatConvertedBitmap(lSource, PixelFormats.Bgr32, null, 0.0);
                RemotePixels lPixels = new RemotePixels { Width = lSource.PixelWidth, Height = lSource.PixelHeight };
                // The buffer is sized from Stride times Height, and CopyPixels uses that same
                // Stride as its row step.
                lPixels.Data = new byte[lPixels.Stride * lPixels.Height];
                lSource.CopyPixels(lPixels.Data, lPixels.Stride, 0);
                return lPixels;
            }
        }

        private static RemotePixels DecodeWithGdi(byte[] aBytes)
        {
            using (MemoryStream lInput = new MemoryStream(aBytes))
            using (System.Drawing.Image lImage = System.Drawing.Image.FromStream(lInput))
            using (Bitmap lBitmap = new Bitmap(lImage.Width, lImage.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb))
            {
                // The picture is redrawn whatever it came in as, so indexed and
                // other pixel formats end up as 32 bits per pixel.
                using (Graphics lGraphics = Graphics.FromImage(lBitmap))
                    lGraphics.DrawImage(lImage, 0, 0, lImage.Width, lImage.Height);
                // Locked read-only in the same 32-bit format the bitmap was drawn in; the finally
                // unlocks it even when the allocation or copy below throws.
                BitmapData lData = lBitmap.LockBits(new Rectangle(0, 0, lBitmap.Width, lBitmap.Height),
                    ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                try
                {
                    RemotePixels lPixels = new RemotePixels { Width = lBitmap.Width, Height = lBitmap.Height };
                    // The target keeps its own Stride, while each source row starts at Scan0 plus
                    // the row times the locked Stride.
                    lPixels.Data = new byte[lPixels.Stride * lPixels.Height];
                    // Copied a row at a time because Stride here is the padded row,
                    // not Width times four.
                    for (int lRow = 0; lRow < lPixels.Height; lRow++)
                        Marshal.Copy(lData.Scan0 + lRow * lData.Stride, lPixels.Data, lRow * lPixels.Stride, lPixels.Stride);
                    return lPixels;
                }
                finally { lBitmap.UnlockBits(lData); }
            }
        }

        public static bool IsQoi(byte[] aBytes)
        {
            // Needs more than four bytes and the QOI signature; the fourth byte may be either the
            // plain marker or the one for the deflated form that DecodeQoi unpacks.
            return aBytes != null && aBytes.Length > 4 && aBytes[0] == 0x71 && aBytes[1] == 0x6f && aBytes[2] == 0x69 && (aBytes[3] == 0x66 || aBytes[3] == 0x7a);
        }

        /// <summary>
        /// In QOI the top two bits of an op byte choose INDEX, DIFF, LUMA or RUN (11); the
        /// full-colour tags 0xfe and 0xff also start with 11 and must be tested first.
        /// </summary>
        private const byte QoiOpIndex = 0x00;
        private const byte QoiOpDiff = 0x40;
        private const byte QoiOpLuma = 0x80;
        private const byte QoiOpRgb = 0xfe;
        /// <summary>
        /// A QOI header is the signature, a big-endian width and height, a channel byte and a
        /// colourspace byte; the stream ends with an 8-byte marker.
        /// </summary>
        private const int QoiHeaderSize = 14;
        private const int QoiEndMarkerSize = 8;

        /// <summary>
        /// The QOI index hash with the alpha term fixed at 255, the alpha every output pixel gets.
        /// Example: black gives (0+0+0+2805) % 64 = 53; results always fall in 0..63.
        /// </summary>
        private static int QoiHash(byte aR, byte aG, byte aB)
        {
            // Uses int arithmetic so the multiplications can't overflow on byte values.
            return (aR * 3 + aG * 5 + aB * 7 + 255 * 11) % 64;
        }

        /// <summary>
        /// Decodes a QOI picture (or a "qoiz" picture, which is one raw QOI picture
        /// squeezed by deflate) into a B,G,R,A pixel block, top down.
        /// </summary>
        public static RemotePixels DecodeQoi(byte[] aBytes)
        {
            if (!IsQoi(aBytes)) return null;
            // "qoiz" is one raw QOI picture squeezed by deflate.
            if (aBytes[3] == 0x7a)
            {
                try
                {
                    using (MemoryStream lInput = new MemoryStream(aBytes, 4, aBytes.Length - 4))
                    using (System.IO.Compression.DeflateStream lDeflate = new System.IO.Compression.DeflateStream(lInput, System.IO.Compression.CompressionMode.Decompress))
                    using (MemoryStream lRaw = new MemoryStream())
                    {
                        // The whole picture is inflated into memory first; corrupt deflate data
                        // throws and ends in null.
                        lDeflate.CopyTo(lRaw);
                        return DecodeQoiBare(lRaw.ToArray());
                    }
                }
                catch
                {
                    return null;
                }
            }
            return DecodeQoiBare(aBytes);
        }

        private static RemotePixels DecodeQoiBare(byte[] aBytes)
        {
            // The plain marker is required here, so deflated data that inflates to another
            // deflated picture is rejected rather than unpacked again.
            if (aBytes == null || aBytes.Length <= QoiHeaderSize + QoiEndMarkerSize || aBytes[3] != 0x66) return null;
            // Width and height are stored big-endian, as in the QOI header.
            int lWidth = (aBytes[4] << 24) | (aBytes[5] << 16) | (aBytes[6] << 8) | aBytes[7];
            int lHeight = (aBytes[8] << 24) | (aBytes[9] << 16) | (aBytes[10] << 8) | aBytes[11];
            int lChannels = aBytes[12];
            // The 16384 cap keeps width times height times four at most 2^30, inside int range;
            // the colourspace byte is not read.
            if (lWidth <= 0 || lHeight <= 0 || lWidth > 16384 || lHeight > 16384 || (lChannels != 3 && lChannels != 4)) return null;

            // Output is always four bytes per pixel, whether the stream says three or four
            // channels.
            RemotePixels lPixels = new RemotePixels { Width = lWidth, Height = lHeight, Data = new byte[lWidth * lHeight * 4] };
            byte[] lOut = lPixels.Data;
            try
            {
                // The index holds 64 RGB triples, all zero at the start; the previous pixel also
                // starts at 0,0,0.
                byte[] lHash = new byte[64 * 3];
                byte lR = 0;
                byte lG = 0;
                byte lB = 0;
                int lRunLength = 0;
                int lPos = QoiHeaderSize;
                // Ops are read only up to the end marker, never from it.
                int lEnd = aBytes.Length - QoiEndMarkerSize;
                int lTotal = lWidth * lHeight;
                int lWritten = 0;
                int lOffset = 0;

                // Runs until every pixel is written; if the ops end first, neither branch runs and
                // the last colour is repeated for all remaining pixels.
                while (lWritten < lTotal)
                {
                    // A run pixel repeats the previous colour without reading a byte or touching
                    // the index.
                    if (lRunLength > 0)
                    {
                        lRunLength--;
                    }
                    else if (lPos < lEnd)
                    {
                        byte lMarker = aBytes[lPos++];
                        // The two full-colour tags are tested before the top-bit checks because
                        // they share the 11 prefix with RUN.
                        if (lMarker == QoiOpRgb)
                        {
                            lR = aBytes[lPos++];
                            lG = aBytes[lPos++];
                            lB = aBytes[lPos++];
                        }
                        else if (lMarker == 0xff) // RGBA - keep the stream in step, the alpha byte is dropped
                        {
                            lR = aBytes[lPos++];
                            lG = aBytes[lPos++];
                            lB = aBytes[lPos++];
                            lPos++;
                        }
                        else if ((lMarker & 0xc0) == QoiOpIndex)
                        {
                            // The low six bits pick one of the 64 index slots.
                            int lIdx = (lMarker & 0x3f) * 3;
                            lR = lHash[lIdx];
                            lG = lHash[lIdx + 1];
                            lB = lHash[lIdx + 2];
                        }
                        else if ((lMarker & 0xc0) == QoiOpDiff)
                        {
                            // Three 2-bit deltas each biased by 2, so -2..1, wrapping through the
                            // byte cast. Example: 0x7b gives +1, 0, +1 on R, G, B.
                            lR = (byte)(lR + ((lMarker >> 4) & 0x03) - 2);
                            lG = (byte)(lG + ((lMarker >> 2) & 0x03) - 2);
                            lB = (byte)(lB + (lMarker & 0x03) - 2);
                        }
                        else if ((lMarker & 0xc0) == QoiOpLuma)
                        {
                            // Green delta is six bits biased by 32; the second byte holds R-G and
                            // B-G deltas as four bits biased by 8. Example: 0xa5, 0x9a gives dg 5,
                            // dr 5-8+9=6, db 5-8+10=7.
                            byte lSecond = aBytes[lPos++];
                            int lDg = (lMarker & 0x3f) - 32;
                            lR = (byte)(lR + lDg - 8 + ((lSecond >> 4) & 0x0f));
                            lG = (byte)(lG + lDg);
                            lB = (byte)(lB + lDg - 8 + (lSecond & 0x0f));
                        }
                        else
                        {
                            // A run of n+1 pixels: one is written on this pass and the counter
                            // covers the other n; since 0xfe and 0xff are taken, n is at most 61.
                            lRunLength = lMarker & 0x3f;
                        }

                        // Every decoded colour is stored in its hash slot so a later INDEX op can
                        // refer to it.
                        int lH = QoiHash(lR, lG, lB) * 3;
                        lHash[lH] = lR;
                        lHash[lH + 1] = lG;
                        lHash[lH + 2] = lB;
                    }

                    lOut[lOffset] = lB;
                    lOut[lOffset + 1] = lG;
                    lOut[lOffset + 2] = lR;
                    lOut[lOffset + 3] = 255;
                    lWritten++;
                    lOffset += 4;
                }
            }
            catch
            {
                // A truncated stream reads past the array end and ends here as null.
                return null;
            }
            return lPixels;
        }
    }

    /// <summary>
    /// Where a remote viewer sends its commands and reads its screen frames: either down
    /// the relay's own hub, or straight to the workstation over its web link.
    /// </summary>
    internal sealed class RemoteViewerRoute
    {
        /// <summary>
        /// For a relay route this is the machine id, for a direct route the station name; frames
        /// are posted to it.
        /// </summary>
        public string Address { get; private set; }
        public string DisplayName { get; private set; }

        /// <summary>The token this side asks for - the relay viewer token on the hub, the computer name on the link.</summary>
        public string ViewerToken { get; private set; }

        /// <summary>True when frames travel through the relay.</summary>
        public bool ViaRelay { get; private set; }

        /// <summary>
        /// Key of the RemoteViewerLinks hub that frames go through; a frame goes nowhere unless
        /// this key is currently acquired there.
        /// </summary>
        public string LinkKey { get; private set; }

        /// <summary>
        /// The display name falls back to the machine id when no station is given; the command
        /// sender captures all four arguments for every later command.
        /// </summary>
        public static RemoteViewerRoute Relay(string aSupportKey, string aMachineId, string aStation, string aLinkKey)
        {
            RemoteViewerRoute lRoute = new RemoteViewerRoute();
            lRoute.ViaRelay = true;
            lRoute.Address = aMachineId ?? string.Empty;
            lRoute.DisplayName = string.IsNullOrEmpty(aStation) ? aMachineId : aStation;
            // The token names this machine and this viewing session.
            lRoute.ViewerToken = RemoteViewerLinks.RelayViewerToken;
            lRoute.LinkKey = aLinkKey;
            lRoute._sendCommand = (lType, lData, lTimeout, lKind) =>
                Drabezo.TorveNo.BusinessLayer.Integrations.Workstations.SupportRelay.SendCommand(aSupportKey, aMachineId, aStation, lType, lData, lTimeout, lKind);
            return lRoute;
        }

        public static RemoteViewerRoute Core(Drabezo.TorveNo.BusinessLayer.ConnectedUser aConnectedUser, string aStation, string aLinkKey)
        {
            RemoteViewerRoute lRoute = new RemoteViewerRoute();
            lRoute.ViaRelay = false;
            lRoute.Address = aStation ?? string.Empty;
            lRoute.DisplayName = aStation ?? string.Empty;
            // With no connected user the token falls back to this machine's name, but the sender
            // below still calls that user, so every command then fails through the catch in
            // SendCommand.
            lRoute.ViewerToken = aConnectedUser?.ComputerName ?? System.Environment.MachineName;
            lRoute.LinkKey = aLinkKey;
            lRoute._sendCommand = (lType, lData, lTimeout, lKind) => aConnectedUser.SendClientCommand(aStation, lType, lData, lTimeout, lKind);
            return lRoute;
        }
        private Func<string, string, int, string, Drabezo.TorveNo.BusinessLayer.BusinessModels.ClientCommandResult> _sendCommand;

        /// <summary>
        /// Exceptions from the sender and null answers both come back as a failed result with a
        /// message, so callers only need to check Success.
        /// </summary>
        public Drabezo.TorveNo.BusinessLayer.BusinessModels.ClientCommandResult SendCommand(string aType, string aData = "", int aTimeoutSeconds = 30, string aKind = "")
        {
            try
            {
                Drabezo.TorveNo.BusinessLayer.BusinessModels.ClientCommandResult lResult = _sendCommand(aType, aData ?? string.Empty, aTimeoutSeconds, aKind ?? string.Empty);
                return lResult ?? new Drabezo.TorveNo.BusinessLayer.BusinessModels.ClientCommandResult { Success = false, Message = "No answer" };
            }
            catch (Exception lException)
            {
                return new Drabezo.TorveNo.BusinessLayer.BusinessModels.ClientCommandResult { Success = false, Message = lException.Message };
            }
        }

        /// <summary>Posts one frame on this route.</summary>
        public bool SendFrame(string aKind, string aPayload)
        {
            // True only means a send was started on the hub under LinkKey; false means no such
            // hub.
            return RemoteViewerLinks.SendFrame(LinkKey, Address, aKind, aPayload);
        }

        /// <summary>Posts one frame on its raw bytes, or returns null where the link text route must be used.</summary>
        public System.Threading.Tasks.Task SendFrameBytesAsync(string aKind, byte[] aPayload)
        {
            // Null tells a direct route's caller to fall back to the text SendFrame;
            // RemoteViewerLinks refuses byte frames on any key but the relay as well.
            if (!ViaRelay) return null;
            return RemoteViewerLinks.SendFrameBytesAsync(LinkKey, Address, aKind, aPayload);
        }
    }

    /// <summary>
    /// The links the remote viewer sends its frames on: one workstation hub per place
    /// it watches and one to the relay, each shared and counted by its leases.
    /// </summary>
    internal static class RemoteViewerLinks
    {
        /// <summary>One token per viewing session.</summary>
        public static readonly string SessionId = System.Guid.NewGuid().ToString("N").Substring(0, 8);

        public static string RelayViewerToken
        {
            // Example: machine "NAME-DESK1" and session "1a2b3c4d" give "NAME-DESK1#1a2b3c4d".
            get { return MachineId + SessionSeparator + SessionId; }
        }

        private static string _machineId;

        /// <summary>The half of a viewer token naming the machine.</summary>
        public static string MachinePart(string aToken)
        {
            // Cuts at the first separator: "ABC#1234" gives "ABC", while a token with no
            // separator, or one starting with it, comes back whole.
            if (string.IsNullOrEmpty(aToken)) return string.Empty;
            int lAt = aToken.IndexOf(SessionSeparator);
            return lAt > 0 ? aToken.Substring(0, lAt) : aToken;
        }

        /// <summary>
        /// The remote viewer's own machine id, taken from the machine GUID in the registry,
        /// or made from the computer name where that cannot be read.
        /// </summary>
        public static string MachineId
        {
            get
            {
                // Worked out once and then cached for every later call.
                if (_machineId != null) { return _machineId; }
                string lId = string.Empty;
                try
                {
                    // The 64-bit view is asked for on a 64-bit system, so a 32-bit process reads
                    // the real key rather than its redirected copy.
                    using (Microsoft.Win32.RegistryKey lRoot = Microsoft.Win32.RegistryKey.OpenBaseKey(
                        Microsoft.Win32.RegistryHive.LocalMachine,
                        System.Environment.Is64BitOperatingSystem ? Microsoft.Win32.RegistryView.Registry64 : Microsoft.Win32.RegistryView.Registry32))
                    using (Microsoft.Win32.RegistryKey lKey = lRoot.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                    {
                        string lGuid = lKey?.GetValue("MachineGuid") as string;
                        lId = string.IsNullOrWhiteSpace(lGuid) ? string.Empty : lGuid.Trim().ToUpperInvariant();
                    }
                }
                catch { lId = string.Empty; }
                // The prefix marks an id built from the computer name rather than the registry
                // value.
                if (lId.Length == 0) { lId = "NAME-" + System.Environment.MachineName.ToUpperInvariant(); }
                _machineId = lId;
                return _machineId;
            }
        }

        public const char SessionSeparator = '#';

        public const string RelayKey = "relay";
        private const string HubTorveNo = "myHubTorveNo";
        private static readonly object _lock = new object();

        /// <summary>
        /// Both maps use case-insensitive keys and are changed only under _lock; Acquire adds a key
        /// to both and the last Release removes it from both.
        /// </summary>
        private static readonly Dictionary<string, RemoteViewerHub> _hubs =
            new Dictionary<string, RemoteViewerHub>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, int> _leases =
            new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        public static string AcquireRelay(string aStation, string aDbId)
        {
            // The address is built on every call but used only when no relay hub exists yet, so
            // later calls with another station or dbid share the first hub and its address.
            string lUrl = "https://relay.example/hub?machine=" + Uri.EscapeDataString(MachineId)
                + "&station=" + Uri.EscapeDataString(aStation ?? Environment.MachineName)
                + "&kind=" + Uri.EscapeDataString("viewer")
                + "&dbid=" + Uri.EscapeDataString(aDbId ?? string.Empty)
                + "&session=" + Uri.EscapeDataString(SessionId);
            return Acquire(RelayKey, () => new RemoteViewerHub(RelayKey, () => lUrl, -1, true));
        }

        public static string AcquireCore(Drabezo.TorveNo.BusinessLayer.ConnectedUser aCustomer, int aClubId)
        {
            if (aCustomer == null) { return null; }
            // One hub per database server and name, so every club on that database shares it, and
            // the club id captured is the first acquirer's.
            string lKey = "viewer:" + (aCustomer.DatabaseServer ?? string.Empty) + "/" + (aCustomer.DatabaseName ?? string.Empty);
            return Acquire(lKey, () => new RemoteViewerHub(lKey, () =>
            {
                // The club's own base address is tried first, then the one for club 0; with
                // neither set the delegate returns null.
                string lHub = (aCustomer.GetParameterValue("web_baseurl_core", aClubId) ?? string.Empty).TrimEnd('/');
                if (lHub.Length == 0) { lHub = (aCustomer.GetParameterValue("web_baseurl_core", 0) ?? string.Empty).TrimEnd('/'); }
                if (lHub.Length == 0) { return null; }
                return lHub + "/" + HubTorveNo + "?owner=" + Uri.EscapeDataString(aClubId.ToString())
                    + "&client=" + Uri.EscapeDataString(aCustomer.ComputerName ?? Environment.MachineName)
                    + "&kind=" + Uri.EscapeDataString("viewer");
            }, aClubId, false));
        }

        /// <summary>
        /// Every call adds one lease that must be matched by one Release; a new hub is started, and
        /// an existing one only when it is neither connected nor connecting.
        /// </summary>
        private static string Acquire(string aKey, Func<RemoteViewerHub> aMake)
        {
            RemoteViewerHub lHub;
            bool lStart;
            lock (_lock)
            {
                if (!_hubs.TryGetValue(aKey, out lHub))
                {
                    lHub = aMake();
                    _hubs[aKey] = lHub;
                    lStart = true;
                }
                else
                {
                    lStart = !lHub.IsConnected && !lHub.IsConnecting;
                }
                int lLeases;
                _leases.TryGetValue(aKey, out lLeases);
                _leases[aKey] = lLeases + 1;
            }
            // Start is called outside the lock, so starting one hub does not hold up callers using
            // other keys.
            if (lStart) { lHub.Start(); }
            return aKey;
        }
        public static void Release(string aKey)
        {
            if (string.IsNullOrEmpty(aKey)) { return; }
            RemoteViewerHub lHub = null;
            lock (_lock)
            {
                int lLeases;
                // An unknown key is ignored; only the last lease removes the hub, and it is
                // stopped outside the lock.
                if (!_leases.TryGetValue(aKey, out lLeases)) { return; }
                if (lLeases > 1) { _leases[aKey] = lLeases - 1; return; }
                _leases.Remove(aKey);
                if (_hubs.TryGetValue(aKey, out lHub)) { _hubs.Remove(aKey); }
            }
            lHub?.Stop();
        }

        public static bool IsConnected(string aKey)
        {
            if (string.IsNullOrEmpty(aKey)) { return false; }
            lock (_lock) { RemoteViewerHub lHub; return _hubs.TryGetValue(aKey, out lHub) && lHub.IsConnected; }
        }

        /// <summary>
        /// Blocks the calling thread, polling every 150 ms until connected or past the deadline,
        /// then reports the state once more; zero or negative seconds only checks.
        /// </summary>
        public static bool WaitConnected(string aKey, int aSeconds)
        {
            DateTime lUntil = DateTime.Now.AddSeconds(aSeconds);
            while (!IsConnected(aKey) && DateTime.Now < lUntil) { System.Threading.Thread.Sleep(150); }
            return IsConnected(aKey);
        }

        private static RemoteViewerHub HubFor(string aKey)
        {
            if (string.IsNullOrEmpty(aKey)) { return null; }
            lock (_lock) { RemoteViewerHub lHub; return _hubs.TryGetValue(aKey, out lHub) ? lHub : null; }
        }

        /// <summary>Posts one frame down the named link. The relay and each workstation have their own.</summary>
        public static bool SendFrame(string aKey, string aTo, string aKind, string aPayload)
        {
            RemoteViewerHub lHub = HubFor(aKey);
            // True means the hub accepted the send and returned a task, not that the frame
            // arrived.
            return lHub?.SendFrameAsync(aTo, aKind, aPayload) != null;
        }

        /// <summary>Posts a pixel block on its own bytes on the relay link.</summary>
        public static System.Threading.Tasks.Task SendFrameBytesAsync(string aKey, string aTo, string aKind, byte[] aPayload)
        {
            // Raw bytes go only over the relay link; any other key gets null so the caller uses
            // the text form.
            if (!string.Equals(aKey, RelayKey, System.StringComparison.OrdinalIgnoreCase)) { return null; }
            RemoteViewerHub lHub = HubFor(aKey);
            return lHub?.SendFrameBytesAsync(aTo, aKind, aPayload);
        }
    }
}
