using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Drabezo.TorveNo.DataLayer.DLGeneral;
using static Drabezo.TorveNo.DataLayer.DLMember;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPos;

namespace Drabezo.TorveNo.BusinessLayer
{
    // The dashboard shows a change-log value by its *type*: a switch becomes
    // "enabled"/"disabled", a picture hash becomes the thumbnail. The kind comes from
    // the data layer's table templates: a boolean column is a switch.
    public sealed class ChangeLogValueKinds : BusinessObject
    {
        /// <summary>
        /// Null means the entity has no picture cache, and PictureFile then always returns null.
        /// That is the case for POSPOINT, subscriptions and unknown entity types.
        /// </summary>
        private readonly string _pictureFolder;
        /// <summary>
        /// Both sets compare with the current culture and ignore case, unlike the ordinal
        /// comparison in ChangeLogLabels, so lookups may behave differently under a different
        /// thread culture.
        /// </summary>
        private readonly HashSet<string> _switches = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
        private readonly HashSet<string> _pictures = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);

        private ChangeLogValueKinds(ConnectedUser aConnectedUser, string aGroup, System.Data.DataTable aTemplate, string aPictureFolder)
        {
            ConnectedUser = aConnectedUser;
            _pictureFolder = aPictureFolder;

            // Registered under both the column name and its display label.
            foreach (string lColumnName in new[] { "picture", "picture_hash", "background_image" })
            {
                _pictures.Add(lColumnName);
                _pictures.Add(ChangeLogLabel(aGroup, lColumnName));
            }

            // Without a template no switches are known, but the fixed picture names registered
            // above still apply.
            if (aTemplate == null) return;

            // Labels of non-boolean columns are collected here so that shared labels can be taken
            // out of the switch set afterwards.
            var lLabels = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);

            foreach (System.Data.DataColumn lColumn in aTemplate.Columns)
            {
                string lLabel = ChangeLogLabel(aGroup, lColumn.ColumnName);

                // A switch is registered under its label and under its raw column name.
                if (lColumn.DataType == typeof(bool))
                {
                    _switches.Add(lLabel);
                    _switches.Add(lColumn.ColumnName);
                }
                else lLabels.Add(lLabel);
            }

            // A name that a non-boolean column also maps to is no switch.
            _switches.ExceptWith(lLabels);
        }

        /// <summary>
        /// Entity types are matched exactly and are case-sensitive, so "PosItem" falls to the
        /// default case. An unknown type gets no group and no template: IsSwitch is then always
        /// false, and only the fixed picture names are recognised.
        /// </summary>
        public static ChangeLogValueKinds ForEntity(ConnectedUser aConnectedUser, string aEntityType)
        {
            switch (aEntityType)
            {
                case "POSITEM":
                    return new ChangeLogValueKinds(aConnectedUser, ChangeLogLabels.PosItem, new STPOSITEMDataTable(), "PosItem");
                case "ACTIVITY":
                    return new ChangeLogValueKinds(aConnectedUser, ChangeLogLabels.Activity, new STSETDataTable(), "Activity");
                case "MULTIACTIVITY":
                    return new ChangeLogValueKinds(aConnectedUser, ChangeLogLabels.MultiActivity, new STMULTISETDataTable(), "MultiActivity");
                case "CLIENTDISPLAY":
                    return new ChangeLogValueKinds(aConnectedUser, ChangeLogLabels.ClientDisplay, new STCLIENTDISPLAYDataTable(), "ClientDisplay");
                case "POSPOINT":
                    return new ChangeLogValueKinds(aConnectedUser, ChangeLogLabels.PosPoint, new STPOSPOINTDataTable(), null);
                default:
                    return new ChangeLogValueKinds(aConnectedUser, null, null, null);
            }
        }

        public static ChangeLogValueKinds ForSubscription(ConnectedUser aConnectedUser)
        {
            return new ChangeLogValueKinds(aConnectedUser, ChangeLogLabels.Subscription, new STSUBDataTable(), null);
        }

        public static ChangeLogValueKinds ForCalendarGroup(ConnectedUser aConnectedUser)
        {
            return new ChangeLogValueKinds(aConnectedUser, ChangeLogLabels.CalendarGroup, new STCALENDARGROUPDataTable(), "CalendarGroup");
        }

        /// <summary>
        /// Accepts either a label or a raw column name. Null or empty is never a switch.
        /// </summary>
        public bool IsSwitch(string aValueType)
        {
            return !string.IsNullOrEmpty(aValueType) && _switches.Contains(aValueType);
        }

        public bool IsPicture(string aValueType)
        {
            return !string.IsNullOrEmpty(aValueType) && _pictures.Contains(aValueType);
        }

        // The cached picture file for a hash, whatever its extension.
        public string PictureFile(string aHash)
        {
            try
            {
                // Any exception in the whole lookup, including one from this call or from file
                // enumeration, yields null rather than propagating.
                string lFileName = ClubUtilities.RemoveReservedCharacters(aHash);
                if (string.IsNullOrWhiteSpace(lFileName)) return null;
                if (_pictureFolder == null) return null;

                string lFolder = ClientFolders.Data("Cache", _pictureFolder);
                // The file is searched in Cache/<folder> under the application folder by matching
                // the hash followed by any extension. When several extensions exist, the file
                // returned is whichever the enumeration yields first, which is not guaranteed to
                // be the same each time.
                return Directory.Exists(lFolder) ? Directory.EnumerateFiles(lFolder, lFileName + ".*").FirstOrDefault() : null;
            }
            catch
            {
                return null;
            }
        }
    }
}
