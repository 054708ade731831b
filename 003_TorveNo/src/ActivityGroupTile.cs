/*
 * Wraps an ActivityGroup as a bindable tile, holding editable copies of its description and
 * sequence along with a picture and an activity count, and raising PropertyChanged for each change
 * and for the properties derived from it. Edits through Description, SequenceText, SetSequence and
 * SetPicture set IsDirty, while MarkSaved clears it and drops the pending picture. The tile's
 * setters only change its own fields. Group is read just for the starting values and for IsNew.
 * ActivityGroupAddTile is an empty type that gives the add tile its own identity.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Drawing;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Every setter that changes state raises its own name, plus any dependent name such as
    /// HasPicture, CountText or SequenceNo, so bound views stay in step.
    /// </summary>
    public class ActivityGroupTile : INotifyPropertyChanged
    {
        // ====================================================================
        //  Only description is editable directly. SequenceNo is read-only and
        //  changes through SequenceText or SetSequence.
        // ====================================================================

        private string _description;
        private int _sequenceNo;
        private string _sequenceText;
        private ImageSource _picture;     // displayed image
        private int? _activityCount;      // number of activities; null = not loaded into this tile
        private bool _isDirty;
        private bool _descriptionError;

        public ActivityGroupTile(ActivityGroup aGroup)
        {
            Group = aGroup;
            _description = aGroup.Description;
            _sequenceNo = aGroup.SequenceNo;
            _sequenceText = _sequenceNo.ToString();
            _isDirty = aGroup.IsNew;   // new tiles are dirty by definition
        }

        // ------------------------------------------------------------------
        //  INotifyPropertyChanged
        // ------------------------------------------------------------------
        public event PropertyChangedEventHandler PropertyChanged;

        private void Raise([CallerMemberName] string aName = null)
        {
            // Copying the delegate to a local means a handler that unsubscribes between the null
            // check and the call cannot leave a null invocation.
            var h = PropertyChanged;
            if (h != null) h(this, new PropertyChangedEventArgs(aName));
        }

        // ------------------------------------------------------------------
        //  Data
        // ------------------------------------------------------------------
        public ActivityGroup Group { get; }

        public bool IsNew
        {
            get { return Group.IsNew; }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                // Returning on an equal value means a binding that writes back the same text
                // neither raises an event nor marks the tile dirty.
                if (_description == value) return;
                _description = value;
                Raise();
                // A flagged description error clears itself as soon as text that is not blank is
                // entered; whitespace alone keeps the flag.
                if (DescriptionError && !string.IsNullOrWhiteSpace(value)) DescriptionError = false;
                IsDirty = true;
            }
        }

        public int SequenceNo
        {
            get { return _sequenceNo; }
        }

        // Two-way sequence binding that still only allows valid ints.
        public string SequenceText
        {
            get { return _sequenceText; }
            set
            {
                if (_sequenceText == value) return;
                _sequenceText = value;
                Raise();
                int v;
                // Text that parses to a non-negative int after trimming becomes the number, and
                // anything else becomes 0: "  12 " gives 12, while "-3", "abc" and null give 0.
                // The text itself stays as typed.
                var newVal = int.TryParse((value ?? string.Empty).Trim(), out v) && v >= 0 ? v : 0;
                if (newVal != _sequenceNo)
                {
                    _sequenceNo = newVal;
                    Raise(nameof(SequenceNo));
                    IsDirty = true;
                }
            }
        }

        // Set from move-up/down; marks the tile dirty when the value changes.
        public void SetSequence(int aValue)
        {
            // For a non-negative value the text setter already updates _sequenceNo, so the check
            // below only acts on negatives. For example, -1 sets the text to "-1", which parses to
            // 0, and then the check stores -1.
            SequenceText = aValue.ToString();
            if (_sequenceNo != aValue)
            {
                _sequenceNo = aValue;
                Raise(nameof(SequenceNo));
                IsDirty = true;
            }
        }

        // ------------------------------------------------------------------
        //  Visual properties
        // ------------------------------------------------------------------
        public ImageSource Picture
        {
            get { return _picture; }
            set
            {
                // There is no equality check here, so every assignment raises both Picture and
                // HasPicture, even when the same source is assigned again.
                _picture = value;
                Raise();
                Raise(nameof(HasPicture));
            }
        }

        public bool HasPicture
        {
            get { return _picture != null; }
        }

        public bool PictureChanged { get; private set; }

        // The new picture (non-null only while PictureChanged). Cleared by MarkSaved.
        public System.Drawing.Image NewPicture { get; private set; }

        // Local upload: set the new image + preview immediately.
        public void SetPicture(System.Drawing.Image aImage, ImageSource aSource)
        {
            // NewPicture and PictureChanged raise no events of their own, so they are set before
            // Picture raises its notifications.
            NewPicture = aImage;
            PictureChanged = true;
            Picture = aSource;
            IsDirty = true;
        }

        public int? ActivityCount
        {
            get { return _activityCount; }
            set
            {
                _activityCount = value;
                Raise();
                Raise(nameof(CountText));
            }
        }

        public string CountText
        {
            get
            {
                // A null count means the tile has not been loaded, so it shows empty text instead
                // of "0".
                return _activityCount.HasValue ? ActivitiesText(_activityCount.Value) : string.Empty;
            }
        }

        public static string ActivitiesText(int aCount)
        {
            // A count of 1 uses its own label. Any other count, including 0, goes through
            // ClubUtilities.ResolvePlural with the count and is then formatted, so 3 fills {0}
            // with 3.
            return aCount == 1
                ? T.Or("lblOneActivity", "1 activiteit")
                : string.Format(ClubUtilities.ResolvePlural(
                    T.Or("lblNActivities", "{0} activiteiten"), aCount), aCount);
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            // The setter is private, so only the tile's own edits can set it and only MarkSaved
            // clears it.
            private set
            {
                if (_isDirty == value) return;
                _isDirty = value;
                Raise();
            }
        }

        public bool DescriptionError
        {
            get { return _descriptionError; }
            set
            {
                if (_descriptionError == value) return;
                _descriptionError = value;
                Raise();
            }
        }

        public void MarkSaved()
        {
            // Description and SequenceNo are kept as they are. IsNew is raised so that bindings
            // re-read Group.IsNew, which the tile does not track itself.
            PictureChanged = false;
            NewPicture = null;
            IsDirty = false;
            Raise(nameof(IsNew));
        }
    }

    // View-only add tile: carries no data, just a typed identity so the
    // wrap control / drop handlers can special-case it cleanly.
    public class ActivityGroupAddTile { }
}
