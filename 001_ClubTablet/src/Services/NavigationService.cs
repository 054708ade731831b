using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace ClubTablet.Services
{
    /// <summary>
    /// Keeps its own back and forward stacks beside the frame's journal. Back and forward entries
    /// are either a Uri or a Page.
    /// </summary>
    public class NavigationService
    {
        private readonly Frame _frame;
        private readonly Stack<object> _backStack = new Stack<object>();
        private readonly Stack<object> _forwardStack = new Stack<object>();

        public NavigationService(Frame frame)
        {
            _frame = frame ?? throw new ArgumentNullException(nameof(frame));
            _frame.Navigated += Frame_Navigated;
        }

        /// <summary>
        /// These reflect only this service's stacks, not Frame.CanGoBack or Frame.CanGoForward.
        /// </summary>
        public bool CanGoBack => _backStack.Count > 0;
        public bool CanGoForward => _forwardStack.Count > 0;

        // Overload for URI
        public void Navigate(Uri pageUri)
        {
            // Nothing is pushed on the first navigation or when re-navigating to the current
            // source.
            if (_frame.Content != null && _frame.Source != pageUri)
            {
                _backStack.Push(_frame.Source ?? _frame.Content);
            }
            _frame.Navigate(pageUri);
        }

        // Overload for object
        public void Navigate(object target)
        {
            if (target is Uri pageUri)
            {
                Navigate(pageUri);
            }
            else if (target is Page page)
            {
                if (_frame.Content != null && _frame.Content != page)
                {
                    // Pages are pushed as instances, so going back shows the same object with its
                    // state intact.
                    _backStack.Push(_frame.Content as Page);
                }
                _frame.Navigate(page);
            }
        }

        public void GoBack()
        {
            if (CanGoBack)
            {
                var previous = _backStack.Pop();
                // The current Source, or the page itself when it has none, is saved for GoForward
                // before navigating back.
                _forwardStack.Push(_frame.Source ?? _frame.Content);
                _frame.Navigate(previous);
            }
        }

        public void GoForward()
        {
            if (CanGoForward)
            {
                var next = _forwardStack.Pop();
                _backStack.Push(_frame.Source ?? _frame.Content);
                _frame.Navigate(next);
            }
        }

        /// <summary>
        /// Clears only these stacks. The frame's own journal is left as it is.
        /// </summary>
        public void ClearHistory()
        {
            _backStack.Clear();
            _forwardStack.Clear();
        }

        // Remove the Back entry (the last one added to the back stack) and return it
        public JournalEntry RemoveBackEntry()
        {
            if (_backStack.Count > 0)
            {
                // Remove and return the back entry silently
                return _backStack.Pop() as JournalEntry;
            }
            return null; // No back history to remove
        }

        private void Frame_Navigated(object sender, NavigationEventArgs e)
        {
        }
    }
}
