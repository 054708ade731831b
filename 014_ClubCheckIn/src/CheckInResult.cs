/*
 * Holds check-in result data as independent read-write properties. Every getter returns its
 * backing field, and every setter stores the incoming value as is, with no validation, defaults or
 * checks between properties.
 */
using System;

namespace ClubCheckIn
{
    public class CheckInResult
    {

        /// <summary>
        /// Backing fields start at their type defaults until set: null for the strings and the byte
        /// array, 0 for the ints, and false for the bool.
        /// </summary>
        private string _Name;

        public string Name
        {
            get
            {
                return _Name;
            }

            set
            {
                _Name = value;
            }
        }

        private string _FullName;

        public string FullName
        {
            get
            {
                return _FullName;
            }

            set
            {
                _FullName = value;
            }
        }

        /// <summary>
        /// The setter stores the array reference itself, so later changes to that array by any
        /// holder are seen through Image.
        /// </summary>
        private byte[] _Image;

        public byte[] Image
        {
            get
            {
                return _Image;
            }

            set
            {
                _Image = value;
            }
        }

        /// <summary>
        /// Stays false unless a caller sets it, because nothing here derives it from the other
        /// properties.
        /// </summary>
        private bool _OpenGate;

        public bool OpenGate
        {
            get
            {
                return _OpenGate;
            }

            set
            {
                _OpenGate = value;
            }
        }

        private string _CheckInMessage;

        public string CheckInMessage
        {
            get
            {
                return _CheckInMessage;
            }

            set
            {
                _CheckInMessage = value;
            }
        }

        /// <summary>
        /// CheckInColor and CheckInColorHex are stored separately, and setting one does not update
        /// the other, so callers that set both must keep them consistent.
        /// </summary>
        private int _CheckInColor;

        public int CheckInColor
        {
            get
            {
                return _CheckInColor;
            }

            set
            {
                _CheckInColor = value;
            }
        }

        private string _CheckInColorHex;

        public string CheckInColorHex
        {
            get
            {
                return _CheckInColorHex;
            }

            set
            {
                _CheckInColorHex = value;
            }
        }

        /// <summary>
        /// Id, SequenceNo, CheckInResultId and CheckInPointId are separate ints with no uniqueness
        /// or range checks, and each reads 0 until assigned.
        /// </summary>
        private int _Id;

        public int Id
        {
            get
            {
                return _Id;
            }

            set
            {
                _Id = value;
            }
        }

        /// <summary>
        /// Not computed from Image here: it keeps whatever string was assigned, even after Image
        /// changes.
        /// </summary>
        private string _ImageHash;

        public string ImageHash
        {
            get
            {
                return _ImageHash;
            }

            set
            {
                _ImageHash = value;
            }
        }

        /// <summary>
        /// Stays null unless assigned, so a null value only means nothing was written, not that the
        /// check-in succeeded.
        /// </summary>
        private string _ErrorMessage;

        public string ErrorMessage
        {
            get
            {
                return _ErrorMessage;
            }

            set
            {
                _ErrorMessage = value;
            }
        }

        private int _SequenceNo;

        public int SequenceNo
        {
            get
            {
                return _SequenceNo;
            }

            set
            {
                _SequenceNo = value;
            }
        }

        private int _CheckInResultId;

        public int CheckInResultId
        {
            get
            {
                return _CheckInResultId;
            }

            set
            {
                _CheckInResultId = value;
            }
        }

        private string _Type;

        public string Type
        {
            get
            {
                return _Type;
            }

            set
            {
                _Type = value;
            }
        }

        private string _WelcomeText;

        public string WelcomeText
        {
            get
            {
                return _WelcomeText;
            }

            set
            {
                _WelcomeText = value;
            }
        }

        private int _CheckInPointId;

        public int CheckInPointId
        {
            get
            {
                return _CheckInPointId;
            }

            set
            {
                _CheckInPointId = value;
            }
        }

        private string _ClubName;

        public string ClubName
        {
            get
            {
                return _ClubName;
            }

            set
            {
                _ClubName = value;
            }
        }
    }
}
