/*
 * Watches the smart-card readers and turns each inserted card into a KioskEidData for CardRead
 * subscribers. Connect lists the readers and attaches a CardNative to each one, keeping them in
 * _cards so Dispose can later unsubscribe and stop their events. On insertion the identity,
 * address and photo are read one after another. Only the identity with a national id is required;
 * the other two are best-effort. The event is raised through the WPF dispatcher so handlers can
 * touch the UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.Utilities.SmartCard;
using Drabezo.Utilities.Beid;

namespace Club_Kiosk.Services
{
    public class EidReaderService : IDisposable
    {
        private readonly ConnectedUser _connectedUser;
        private readonly List<CardNative> _cards = new List<CardNative>();

        public event Action<KioskEidData> CardRead;

        public EidReaderService(ConnectedUser connectedUser)
        {
            _connectedUser = connectedUser;
        }

        /// <summary>
        /// Returns true when at least one reader was attached; no readers, or any error while
        /// listing them, gives false. Each call attaches the readers again, adding to the cards
        /// already held.
        /// </summary>
        public bool Connect()
        {
            try
            {
                string[] readers = new CardNative().ListReaders();
                if (readers == null || readers.Length == 0)
                {
                    return false;
                }

                foreach (string readerName in readers)
                {
                    // The check ignores case, because the name is upper-cased first.
                    if (readerName.ToUpper().Contains("HELLO"))
                    {
                        continue;
                    }

                    AttachReader(readerName);
                }

                return _cards.Count > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A failed initial connect is ignored and the reader is still watched; if starting card
        /// events fails, the card is not kept.
        /// </summary>
        private void AttachReader(string readerName)
        {
            CardNative card = new CardNative();

            try
            {
                try
                {
                    card.Connect(readerName, SHARE.Shared, PROTOCOL.T0orT1);
                }
                catch (Exception)
                {
                }

                card.StartCardEvents(readerName, _connectedUser);
                card.OnCardInserted += OnCardInserted;

                _cards.Add(card);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The sender is not used: the data comes from new ReadData instances, not from the reader
        /// that fired.
        /// </summary>
        void OnCardInserted(object sender)
        {
            EidInfo baseInfo;
            try
            {
                baseInfo = new ReadData().GetInfo();
            }
            catch (Exception)
            {
                return;
            }

            // A card that yields no national id produces no event.
            if (baseInfo == null || string.IsNullOrWhiteSpace(baseInfo.NationalId))
            {
                return;
            }

            KioskEidData data = new KioskEidData
            {
                NationalId = baseInfo.NationalId,
                FirstName = FirstWord(baseInfo.Firstnames),
                LastName = baseInfo.Surname,
                Gender = baseInfo.Gender,
                BirthDate = BirthDateFromNationalId(baseInfo.NationalId)
            };

            try
            {
                EidAddress address = new ReadData().GetAddress();
                if (address != null)
                {
                    data.Street = address.Address?.Trim();
                    data.Zip = address.Zip;
                    data.City = address.City;
                }
            }
            catch (Exception)
            {
            }

            try
            {
                data.PhotoBytes = new ReadData().GetPhotoFile();
            }
            catch (Exception)
            {
            }

            // BeginInvoke queues the event on the UI thread without waiting; without an
            // Application it is raised directly on the current thread.
            Dispatcher dispatcher = Application.Current?.Dispatcher;
            if (dispatcher != null)
            {
                dispatcher.BeginInvoke(new Action(() => CardRead?.Invoke(data)));
            }
            else
            {
                CardRead?.Invoke(data);
            }
        }

        /// <summary>
        /// Returns the text before the first space, so "Ab Cd" gives "Ab". A value starting with a
        /// space is returned whole, since index 0 fails the space &gt; 0 test.
        /// </summary>
        private static string FirstWord(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return string.Empty;
            }

            int space = s.IndexOf(' ');
            return space > 0 ? s.Substring(0, space) : s;
        }

        /// <summary>
        /// Reads the first six characters as two-digit year, month and day. The century rule
        /// compares the year with the current year minus 2000. When that is 25, a prefix of 05
        /// gives 2000 + 5, 85 gives 1900 + 85, and 25 itself falls in the 1900s. Non-digits or an
        /// impossible month or day end in null.
        /// </summary>
        private static DateTime? BirthDateFromNationalId(string nationalId)
        {
            if (string.IsNullOrEmpty(nationalId) || nationalId.Length < 6)
            {
                return null;
            }

            try
            {
                int year = int.Parse(nationalId.Substring(0, 2));
                int month = int.Parse(nationalId.Substring(2, 2));
                int day = int.Parse(nationalId.Substring(4, 2));

                int century = year < DateTime.Today.Year - 2000 ? 2000 + year : 1900 + year;
                return new DateTime(century, month, day);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Unsubscribes and stops each card separately, so one failure does not keep the rest
        /// running; the list is then emptied.
        /// </summary>
        public void Dispose()
        {
            foreach (CardNative card in _cards)
            {
                try
                {
                    card.OnCardInserted -= OnCardInserted;
                    try
                    {
                        card.StopCardEvents();
                    }
                    catch
                    {
                    }
                }
                catch
                {
                }
            }

            _cards.Clear();
        }
    }
}
