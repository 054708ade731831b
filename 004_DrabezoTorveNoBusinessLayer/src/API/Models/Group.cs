/*
 * Turns exercise groups and scheme groups into one flat API object with id, name, icon and long
 * description. For exercise groups, a recognised name prefix switches both texts to fixed
 * translated labels. A per-group translation then replaces the name whenever it differs from the
 * stored one. Scheme groups only get a translated name and their image URL as icon.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{    
    public class Group
    {
        public int Id { get; set; }

        public string Description { get; set; }

        public string Icon { get; set; }

        public string LongDescription { get; set; }

        public Group()
        {
        }

        /// <summary>
        /// A null group leaves every property null or zero. langid must not be null, since its
        /// Length is read; an empty langid skips the label rules but still goes through
        /// DescriptionTranslation.
        /// </summary>
        public Group(ExerciseGroup group, string langid)
        {
            if (group != null)
            {
                Id = group.Id;
                Description = group.Description;
                Icon = group.Note;
                LongDescription = group.LongDescription;
                // Prefixes are tested on the upper-cased name in this order, and the first match
                // wins. Example: "Krachttraining" becomes "KRACHTTRAINING", matches KRACHT and
                // takes the strength labels. A name with no listed prefix keeps its stored texts.
                if (langid.Length > 0 && group.Description.ToUpper().StartsWith("CARDIO"))
                {
                    Description = group.Translate("lblcardio", langid);
                    LongDescription = group.Translate("lblcardiodescription", langid);
                }
                else if (langid.Length > 0 && (group.Description.ToUpper().StartsWith("KRACHT") || group.Description.ToUpper().StartsWith("STRENG") || group.Description.ToUpper().StartsWith("PUIS")))
                {
                    Description = group.Translate("lblStrength", langid);
                    LongDescription = group.Translate("lblStrengthdescription", langid);
                }
                else if (langid.Length > 0 && (group.Description.ToUpper().StartsWith("TRADIT")))
                {
                    Description = group.Translate("lbltraditional", langid);
                    LongDescription = group.Translate("lbltraditionaldescription", langid);
                }
                else if (langid.Length > 0 && (group.Description.ToUpper().StartsWith("FUNCT") || group.Description.ToUpper().StartsWith("FONCT")))
                {
                    Description = group.Translate("lblfunctional", langid);
                    LongDescription = group.Translate("lblfunctionaldescription", langid);
                }
                else if (langid.Length > 0 && (group.Description.ToUpper().StartsWith("STABIL")))
                {
                    Description = group.Translate("lblstabilisation", langid);
                    LongDescription = group.Translate("lblstabilisationdescription", langid);
                }
                else if (langid.Length > 0 && (group.Description.ToUpper().StartsWith("MOBIL")))
                {
                    Description = group.Translate("lblmobilisation", langid);
                    LongDescription = group.Translate("lblmobilisationdescription", langid);
                }
                else if (langid.Length > 0 && (group.Description.ToUpper().StartsWith("STRETCH")))
                {
                    Description = group.Translate("lblstretching", langid);
                    LongDescription = group.Translate("lblstretchingdescription", langid);
                }
                // Runs after the label rules, so a group-specific translation overrides the label
                // name while the label's LongDescription stays.
                var d = group.DescriptionTranslation(langid);
                if (d!=group.Description)
                {
                    Description = d;
                }
            }
        }

        /// <summary>
        /// LongDescription is never set here and stays null; the default empty langid is passed
        /// straight to DescriptionTranslation.
        /// </summary>
        public Group(SchemeGroup group, string langid="")
        {
            if (group != null)
            {
                Id = group.Id;
                Description = group.DescriptionTranslation(langid);
                Icon = group.ImageUrl;
            }
        }
    }    
}
