/*
 * Keeps one shared registry of WPF popups so they can all be shown or hidden together. The single
 * instance is created lazily on the first read of Instance, and the private constructor blocks
 * other instances. The list is static, so it is shared in any case. Register adds a popup,
 * Unregister removes it, and the open and close methods set IsOpen on every registered popup.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;

namespace Club_BarTender_Wpf.Helpers
{
    public class PopupManagerService
    {
        private static readonly Lazy<PopupManagerService> _instance = new Lazy<PopupManagerService>(() => new PopupManagerService());
        public static PopupManagerService Instance
        {
            get
            {
                return _instance.Value;
            }
        }

        private PopupManagerService()
        {
        }

        /// <summary>
        /// on create of a new popup we register it in this list so we know witch popups need to be closed
        /// </summary>
        private static readonly List<Popup> _openPopups = new List<Popup>();

        public void RegisterPopup(Popup popup)
        {
            // The Contains check keeps each popup in the list at most once, so one unregister
            // undoes any number of registrations.
            if (!_openPopups.Contains(popup))
            {
                _openPopups.Add(popup);
            }
        }
        public void UnregisterPopup(Popup popup)
        {
            if (_openPopups.Contains(popup))
            {
                _openPopups.Remove(popup);

            }
        }

        public void CloseAllPopups()
        {
            if (_openPopups != null && _openPopups.Count > 0)
            {
                // This only sets IsOpen and leaves the popups registered, so OpenAllPopups can
                // reopen them later.
                foreach (var item in _openPopups)
                {
                    item.IsOpen = false;
                }
            }
        }

        public void OpenAllPopups()
        {
            if (_openPopups != null && _openPopups.Count > 0)
            {
                foreach (var item in _openPopups)
                {
                    item.IsOpen = true;
                }
            }
        }
    }
}
