using System;

namespace TorveNo
{
    /// <summary>One line of a lead call script; directions are shown apart from spoken text.</summary>
    public class LeadScriptLine
    {
        public string Text { get; set; }
        public bool IsDirection { get; set; }
    }

    /// <summary>One referral entered for a lead: first name, last name and contact.</summary>
    public class LeadReferralEntry : ObservableObject
    {
        private bool _firstRed;
        private string _first = "";
        private string _last = "";
        private string _contact = "";

        /// <summary>
        /// Raised after any change of first name, last name or contact.
        /// </summary>
        public event Action Changed;

        public string FirstName
        {
            get => _first;
            set
            {
                if (Set(ref _first, value ?? string.Empty))
                {
                    // Typing a first name clears the missing marker; only a real change does this,
                    // as Set reports whether the value changed.
                    FirstRed = false;
                    Changed?.Invoke();
                }
            }
        }

        public string LastName
        {
            get => _last;
            set
            {
                if (Set(ref _last, value ?? string.Empty))
                {
                    Changed?.Invoke();
                }
            }
        }

        public string Contact
        {
            get => _contact;
            set
            {
                if (Set(ref _contact, value ?? string.Empty))
                {
                    Changed?.Invoke();
                }
            }
        }

        /// <summary>Marks the first name as missing.</summary>
        public bool FirstRed
        {
            get => _firstRed;
            set => Set(ref _firstRed, value);
        }

        /// <summary>
        /// Whitespace-only fields count as empty.
        /// </summary>
        public bool IsEmpty => (_first + _last + _contact).Trim().Length == 0;
    }
}
