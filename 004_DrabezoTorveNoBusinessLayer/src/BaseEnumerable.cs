/*
 * Base for business objects that hold a list of items, with one lock guarding counting and
 * enumeration. Screen titles are translated from keys derived from the runtime class name.
 * Enumeration hands out a copy of Items taken under the lock, so a caller can loop while another
 * thread changes the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Defines a <see cref="BusinessObject"/> with <see cref="IEnumerable"/>.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    public abstract class BaseEnumerable<T> : BusinessObject, IEnumerable<T>, IScreenInfo
        where T : BusinessObject
    {
        protected readonly object Lock = new object();

        public BaseEnumerable(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        public int Count
        {
            get
            {
                lock (Lock) { return Items.Count; }
            }
        }

        public List<T> Items = new List<T>();

        protected virtual string ScreenKey => GetType().Name.ToLowerInvariant();
        /// <summary>
        /// For a subclass named Members, this gives the key lblscreenmemberstitle.
        /// </summary>
        protected virtual string TitleKey => "lblscreen" + ScreenKey + "title";
        protected virtual string SubtitleKey => "lblscreen" + ScreenKey + "subtitle";

        public string ScreenTitle(string aLanguageId = null) => GetScreenText(TitleKey, aLanguageId);
        public string ScreenSubtitle(string aLanguageId = null) => GetScreenText(SubtitleKey, aLanguageId);

        private string GetScreenText(string aKey, string aLanguageId)
        {
            string lText = aLanguageId is null ? Translate(aKey) : Translate(aKey, aLanguageId);
            // Ampersands are stripped, and a null translation becomes an empty string.
            return lText?.Replace("&", string.Empty) ?? string.Empty;
        }

        public IEnumerator<T> GetEnumerator()
        {
            // ToList copies under the lock; the enumerator then walks the copy outside it.
            lock (Lock) { return Items.ToList().GetEnumerator(); }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
