/*
 * Turns a lead mail body into a LeadMailFields object in two passes that Parse runs in order.
 * ParseHeuristic rewrites the many label spellings into one lower-case form, reads the result line
 * by line with substring tests, and keeps that rewritten body as Remarks. ParseLabels and
 * ParsePhones then split the raw body into trimmed lines, match each "label: value" shape against
 * a dictionary of folded spellings, and Parse lays what they found over the heuristic values field
 * by field. Label lookups only work because FoldLabel produces the same form for the dictionary
 * keys and for labels read from the mail. Static fields are built in textual order, and the
 * inline-label pattern and the e-mail alias read fields declared above them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Drabezo.TorveNo.BusinessLayer.Interfaces
{
    /// <summary>
    /// Read a lead out of the mail body, by label rather than by position.
    ///
    /// Labels arrive in Dutch, French, English and German spellings, separated from
    /// their value by a colon, with optional markdown stars around the label.
    /// A heuristic pass reads the body first; labelled values are laid on top of it.
    /// </summary>
    public static class LeadMailParser
    {
        /// <summary>
        /// ParseLabels compares these values by order: the range First to Email marks the labels
        /// whose value may sit on the next line. Inserting a member inside that range, or moving
        /// None out of first place, changes which labels look ahead. None stands for a line that
        /// has a label shape but an unknown label.
        /// </summary>
        private enum Field
        {
            None,
            First,
            Last,
            Full,
            Email,
            Phone,
            Street,
            Zip,
            City,
            BirthDate,
            Language,
            Source,
            SubSource
        }

        /// <summary>
        /// Maps every folded spelling to its field. Keys pass through FoldLabel, so "Prénom",
        /// "PRENOM" and "prenom" share one key with the label TryLabel reads. A spelling listed
        /// twice keeps the field of the later Add call, because the indexer overwrites.
        /// </summary>
        private static Dictionary<string, Field> BuildLabels()
        {
            Dictionary<string, Field> lLabels = new Dictionary<string, Field>(StringComparer.Ordinal);

            void Add(Field aField, string[] aNames)
            {
                foreach (string lName in aNames)
                {
                    lLabels[FoldLabel(lName)] = aField;
                }
            }

            Add(Field.First, new[] { "voornaam", "first name", "firstname", "prenom", "vorname", "given name", "uw voornaam", "jouw voornaam", "your first name" });
            Add(Field.Last, new[] { "achternaam", "familienaam", "last name", "lastname", "surname", "nom de famille", "nachname", "family name", "uw achternaam", "jouw achternaam" });
            // A whole-name value goes into Name. When a first-name label is present, the whole
            // name is used there only if no last-name label was found.
            Add(Field.Full, new[] { "naam", "name", "nom", "volledige naam", "full name", "fullname", "voor- en achternaam", "voor-en achternaam", "voor en achternaam", "nom complet", "nom et prenom", "nom & prenom", "prenom et nom", "your name", "uw naam", "jouw naam", "lead name" });
            Add(Field.Email, new[] { "email", "e-mail", "mail", "e-mailadres", "emailadres", "e-mail adres", "email adres", "adresse e-mail", "adresse email", "email address", "e-mail address", "courriel", "uw e-mailadres", "jouw e-mailadres", "your email" });
            // Lookups match the whole folded label, so "adresse" reads as Street while "adresse
            // e-mail" is a separate Email key.
            Add(Field.Street, new[] { "straat", "adres", "address", "rue", "adresse", "street", "straat en nummer", "straat + nummer", "straat + huisnummer", "straat en huisnummer" });
            Add(Field.Zip, new[] { "postcode", "code postal", "zip", "zipcode", "zip code", "postal code", "postnummer" });
            Add(Field.City, new[] { "stad", "gemeente", "woonplaats", "plaats", "city", "ville", "localite", "commune", "town", "ort" });
            Add(Field.BirthDate, new[] { "geboortedatum", "date de naissance", "date of birth", "dob", "birthday", "birth date", "birthdate", "geburtsdatum" });
            Add(Field.Language, new[] { "taal", "language", "langue", "sprache", "voorkeurtaal" });
            Add(Field.Source, new[] { "bron", "source" });
            // "source2" is also the spelling ParseHeuristic rewrites every sub source label into
            // before its own read.
            Add(Field.SubSource, new[] { "subbron", "subsource", "sub bron", "sub source", "source2" });

            return lLabels;
        }

        /// <summary>
        /// This must stay above sInlineLabel: static initializers run in textual order, and
        /// sInlineLabel reads sLabels.Keys while it is being built. Placed below, the keys would be
        /// read from null and the type initializer would fail.
        /// </summary>
        private static readonly Dictionary<string, Field> sLabels = BuildLabels();

        // One label on the same line as the value of the other - HTML lost its line breaks.
        private static readonly Regex sInlineLabel = new Regex(
            @"\s(" + string.Join("|", sLabels.Keys.Where(x => x.Length >= 3).OrderByDescending(x => x.Length).Select(Regex.Escape)) + @")\s*:", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// Phone labels are not in sLabels; TryLabel tests each word of a folded label against this
        /// set instead. So "Telefoonnummer privé" (folded to "telefoonnummer prive") and
        /// "gsm/whatsapp" both read as Phone. Entries are lower case and unaccented because they
        /// are compared with folded words under ordinal comparison.
        /// </summary>
        private static readonly HashSet<string> sPhoneWords = new HashSet<string>(StringComparer.Ordinal) { "gsm", "tel", "telefoon", "telefoonnummer", "telefoonnr", "telephone", "phone", "phonenumber", "mobiel", "mobile", "mobilephone", "gsmnummer", "whatsapp", "portable", "handy", "telefon", "telefonnummer", "mobielnummer" };

        // Markdown bolding - stars in front of or around the label are allowed.
        private static readonly Regex sLabelLine = new Regex(
            @"^\s*\**\s*(?<label>\p{L}[\p{L}\p{N} .+/&_'\-]{0,40}?)\s*\**\s*[:：]\s*(?<value>.*)$", RegexOptions.Compiled);

        private static readonly Regex sEmailInText = new Regex(
            @"[^\s<>()\[\]""',;:·]+@[^\s<>()\[\]""',;:·]+\.[a-z]{2,}", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        // Phones are written with spaces, dots, slashes, dashes or brackets.
        private static readonly Regex sPhoneInText = new Regex(
            @"(?:\+|00|\()?\d[\d \t./()\-]{5,}\d", RegexOptions.Compiled);

        /// <summary>
        /// Removes the label from anywhere in a source line, ignoring case. The heuristic branch
        /// using it is reached only after sub source labels were rewritten to "source2:" and tested
        /// in an earlier branch.
        /// </summary>
        private static readonly Regex sSourceLabel = new Regex("bron:|source:", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        // Zero width bytes a bot sometimes adds - between label and colon they turn the label unmatchable.
        private static readonly Regex sInvisible = new Regex("[\u200B\u200C\u200D\u2060\uFEFF\u034F\u00AD]", RegexOptions.Compiled);
        /// <summary>
        /// The day comes before the month in every slashed, dashed or dotted form; only the two
        /// year-first forms read month first. Example: "3/4/1985" fails dd/MM/yyyy, which wants two
        /// digits, and gives 3 April 1985 through d/M/yyyy.
        /// </summary>
        private static readonly string[] sDateFormats = new[] { "dd/MM/yyyy", "d/M/yyyy", "dd-MM-yyyy", "d-M-yyyy", "dd.MM.yyyy", "d.M.yyyy", "yyyy-MM-dd", "yyyy/MM/dd" };

        /// <summary>
        /// A field bumped straight up against the next label - a Gsm value followed directly
        /// by "Telefoon:" came out as one number. A break in front of the label keeps them apart.
        /// Sub source is left alone - "Subbron" holds "Bron" and cutting it in two read as a second source.
        /// </summary>
        private static readonly Regex sGluedLabel = new Regex(
            @"(?<=[\p{L}\p{N}])(?<!Sub)(?=(Gsm|GSM|Telefoon|e-mail|E-mail|Email|bericht|Bron|Straat|Stad|Postcode|taal|Taal):)", RegexOptions.Compiled);

        /// <summary>
        /// This is the same Regex instance under a second name. It must stay below sEmailInText, or
        /// its static initializer would copy a null.
        /// </summary>
        private static readonly Regex EmailInLine = sEmailInText;

        /// <summary>
        /// Read the lead fields out of a mail body: the heuristic read first, the labelled values on top.
        /// </summary>
        /// <param name="aSubject">the mail subject</param>
        /// <param name="aSubjectAsName">use the subject as name when no name was found</param>
        public static LeadMailFields Parse(string aBody, string aDefaultLanguage, string aSubject, bool aSubjectAsName)
        {
            // The heuristic read runs first so that every field starts with a value. Below, the
            // labelled pass overrides a field only where it found something. The name fields are
            // the exception: they are replaced together as one choice.
            LeadMailFields lFields = ParseHeuristic(aBody ?? string.Empty, aDefaultLanguage ?? string.Empty);

            // The labelled pass reads the raw body, not the heuristic read's rewritten copy.
            Dictionary<Field, string> lLabeled = ParseLabels(aBody ?? string.Empty);

            lLabeled.TryGetValue(Field.First, out string lFirst);
            lLabeled.TryGetValue(Field.Last, out string lLast);
            lLabeled.TryGetValue(Field.Full, out string lFull);
            // Example: "Voornaam: Jan" with "Naam: Jan Peeters" gives FirstName "Jan" and Name
            // "Jan Peeters". Adding "Achternaam: Peeters" gives Name "Peeters". A first-name label
            // alone sets Name to empty, dropping the heuristic surname.
            if (!string.IsNullOrEmpty(lFirst))
            {
                lFields.FirstName = lFirst;
                lFields.Name = !string.IsNullOrEmpty(lLast) ? lLast : !string.IsNullOrEmpty(lFull) ? lFull : string.Empty;
            }
            else if (!string.IsNullOrEmpty(lLast))
            {
                // A labelled surname or whole name without a first name empties FirstName, so a
                // heuristic first name is not paired with a labelled surname.
                lFields.Name = lLast;
                lFields.FirstName = string.Empty;
            }
            else if (!string.IsNullOrEmpty(lFull))
            {
                lFields.Name = lFull;
                lFields.FirstName = string.Empty;
            }

            string lAddress = lLabeled.TryGetValue(Field.Email, out string lEmail) ? CleanEmail(lEmail) : null;
            if (lAddress != null && lAddress.Length > 0)
            {
                lFields.Email = lAddress;
            }
            else
            {
                // Without a usable labelled address the heuristic read is cleaned instead.
                lFields.Email = CleanEmail(lFields.Email);
            }

            // Labelled phones replace both heuristic numbers at once. The first becomes Mobile,
            // the second Telephone, and further ones are dropped. A single labelled phone leaves
            // Telephone empty even when the heuristic read found a second number.
            List<string> lPhones = ParsePhones(aBody ?? string.Empty);
            if (lPhones.Count > 0)
            {
                lFields.Mobile = lPhones[0];
                lFields.Telephone = lPhones.Count > 1 ? lPhones[1] : string.Empty;
            }
            else
            {
                // Without any labelled phone, each heuristic value survives only if CleanPhone
                // finds in it a run holding at least eight digits.
                lFields.Mobile = CleanPhone(lFields.Mobile);
                lFields.Telephone = CleanPhone(lFields.Telephone);
            }
            if (lLabeled.TryGetValue(Field.Street, out string lStreet)) lFields.Street = lStreet;
            // Upper-casing matches the heuristic read, which also upper-cases the postcode.
            if (lLabeled.TryGetValue(Field.Zip, out string lZip)) lFields.Zip = lZip.ToUpperInvariant();
            if (lLabeled.TryGetValue(Field.City, out string lCity)) lFields.City = lCity;
            if (lLabeled.TryGetValue(Field.BirthDate, out string lBirth))
            {
                // Only an accepted date replaces the value, so an unreadable labelled date keeps
                // whatever dd/MM/yyyy date the heuristic read produced.
                DateTime? lDate = ParseDate(lBirth);
                if (lDate != null) lFields.BirthDate = lDate.Value;
            }
            // A labelled language that matches no known spelling returns aDefaultLanguage, which
            // replaces any language the heuristic read found.
            if (lLabeled.TryGetValue(Field.Language, out string lLanguage)) lFields.Language = MapLanguage(lLanguage, aDefaultLanguage);
            // ParseLabels keeps the last source and sub source label in the mail, unlike the other
            // fields, which keep their first.
            if (lLabeled.TryGetValue(Field.Source, out string lSource)) lFields.Source = lSource;
            if (lLabeled.TryGetValue(Field.SubSource, out string lSubSource)) lFields.SubSource = lSubSource;

            // Only the surname is filled from the subject; a first name found earlier is left as
            // it is.
            if (string.IsNullOrEmpty(lFields.Name) && aSubjectAsName)
            {
                lFields.Name = aSubject ?? string.Empty;
            }

            return lFields;
        }

        /// <summary>
        /// label: value pairs. A value can continue on the next line or sit behind a
        /// label of its own on the same line - both are followed.
        /// </summary>
        // The first value per field wins; only source and sub source take a later one.
        private static Dictionary<Field, string> ParseLabels(string aBody)
        {
            Dictionary<Field, string> lLabeled = new Dictionary<Field, string>();
            // lLines is a working list that grows. An inline label split off a value is inserted
            // right after the current line, so the outer loop reads it on its next turn.
            List<string> lLines = SplitLines(aBody);

            for (int lLine = 0; lLine < lLines.Count; lLine++)
            {
                string lText = lLines[lLine];

                // Up to three hops per line. Each time a value is itself a known label line, the
                // text becomes that value and is read again: "Naam: Voornaam: Jan" stores First
                // "Jan". A line still nesting after three hops stores nothing.
                for (int lHop = 0; lHop < 3; lHop++)
                {
                    // TryLabel returns false for text without a label shape: no colon, a label
                    // starting with a digit, or a label longer than six words. Such a line holds
                    // nothing for this pass.
                    if (!TryLabel(lText, out Field lField, out string lValue, out _)) break;

                    // A value that is itself a label takes over, with its own value.
                    // A phone label that follows a known field's value on the same line only ends that
                    // value; the number is left to ParsePhones.
                    if (lValue.Length > 0 && TryLabel(lValue, out Field lInnerField, out _, out _) && lInnerField != Field.None)
                    {
                        // Trace for "Naam: Jan Peeters Gsm: 0475 12 34 56": the value reads as the
                        // Phone label "jan peeters gsm", PhoneLabelStart returns 12, and Full gets
                        // "Jan Peeters". With an unknown outer label, or a value starting with the
                        // phone word, lCut is 0. The value then takes over and stops at the Phone
                        // check below.
                        int lCut = lInnerField == Field.Phone && lField != Field.None ? PhoneLabelStart(lValue) : 0;
                        if (lCut <= 0)
                        {
                            lText = lValue;
                            continue;
                        }
                        lValue = lValue.Substring(0, lCut).Trim();
                    }

                    // A second label further on the same line goes to a line of its own.
                    Match lInline = sInlineLabel.Match(lValue);
                    if (lInline.Success && lInline.Index > 0)
                    {
                        lLines.Insert(lLine + 1, lValue.Substring(lInline.Index).Trim());
                        lValue = lValue.Substring(0, lInline.Index).Trim();
                    }

                    // Name and e-mail labels can have their value on the next line.
                    bool lNeedValue = lValue.Length == 0 && lField >= Field.First && lField <= Field.Email;

                    // The enum range limits this lookahead to First, Last, Full and Email.
                    // NextLineValue moves lLine past the line it took, so that line is not read
                    // again as its own entry.
                    if (lNeedValue) lValue = NextLineValue(lLines, ref lLine);
                    // Phone labels are left to ParsePhones. Unknown labels stop here, after any
                    // inline remainder has been split off.
                    if (lField == Field.None || lField == Field.Phone) break;
                    if (lValue.Length == 0) break;
                    // With two "E-mail:" lines the first is kept. Source and sub source are
                    // overwritten by each later label.
                    if (lLabeled.ContainsKey(lField) && lField != Field.Source && lField != Field.SubSource) break;
                    lLabeled[lField] = lValue;
                    break;
                }
            }

            return lLabeled;
        }

        /// <summary>
        /// Where the first phone word of the value's label starts, or 0 when the label starts with it.
        /// </summary>
        private static int PhoneLabelStart(string aValue)
        {
            // The label group index is relative to aValue and each word index is relative to the
            // label, so their sum is the word's position in aValue. A value without a label shape
            // gives an empty group, no words and 0.
            Group lLabel = sLabelLine.Match(aValue).Groups["label"];
            foreach (Match lWord in Regex.Matches(lLabel.Value, @"[\p{L}\p{N}]+"))
            {
                if (sPhoneWords.Contains(FoldLabel(lWord.Value))) return lLabel.Index + lWord.Index;
            }
            return 0;
        }

        /// <summary>
        /// Every labelled phone number, in the order of the mail.
        /// </summary>
        private static List<string> ParsePhones(string aBody)
        {
            List<string> lNumbers = new List<string>();
            // This is a fresh split of the body, so lines ParseLabels inserted are not seen here.
            // A phone label sitting behind a known field is reached by the take-over below
            // instead.
            List<string> lLines = SplitLines(aBody);

            for (int lLine = 0; lLine < lLines.Count; lLine++)
            {
                string lText = lLines[lLine];

                for (int lHop = 0; lHop < 3; lHop++)
                {
                    if (!TryLabel(lText, out Field lField, out string lValue, out string lWord)) break;

                    // Unlike ParseLabels, any known or phone label inside the value takes over,
                    // with no cut. "Naam: Jan Gsm: 0475 12 34 56" moves on to "Jan Gsm: 0475 12 34
                    // 56", whose label holds "gsm", and CleanPhone returns "0475 12 34 56".
                    if (lValue.Length > 0 && TryLabel(lValue, out Field lInnerField, out _, out _) && lInnerField != Field.None)
                    {
                        lText = lValue;
                        continue;
                    }
                    if (lField != Field.Phone) break;

                    // A phone label with an empty value takes the next line, within
                    // NextLineValue's limits. The number is kept only when CleanPhone finds eight
                    // or more digits.
                    if (lValue.Length == 0) lValue = NextLineValue(lLines, ref lLine);
                    string lNumber = CleanPhone(lValue);
                    if (lNumber.Length == 0) break;

                    lNumbers.Add(lNumber);
                    break;
                }
            }

            return lNumbers;
        }

        private static string NextLineValue(List<string> aLines, ref int aIndex)
        {
            // Skips blank lines, then refuses the first non-blank one if it has any label shape
            // (known or not), a question mark, or more than 60 characters. On refusal aIndex stays
            // unchanged, so the refused line is still read normally by the caller's loop.
            int lNext = aIndex + 1;
            while (lNext < aLines.Count && aLines[lNext].Length == 0) lNext++;
            if (lNext >= aLines.Count) return string.Empty;

            string lCandidate = aLines[lNext];
            if (TryLabel(lCandidate, out _, out _, out _) || lCandidate.Contains("?") || lCandidate.Length > 60) return string.Empty;

            aIndex = lNext;
            return lCandidate;
        }

        /// <summary>
        /// Read a "label:value" line. An unknown label gives Field.None; a label holding a
        /// phone word (and no "mail") gives Field.Phone.
        /// </summary>
        private static bool TryLabel(string aLine, out Field aField, out string aValue, out string aLabel)
        {
            // All outs are set before any return, so callers can read them even when the result is
            // false.
            aField = Field.None;
            aValue = string.Empty;
            aLabel = string.Empty;

            Match lMatch = sLabelLine.Match(aLine ?? string.Empty);
            if (!lMatch.Success) return false;

            // The out label is the folded form, the same form used for sLabels and sPhoneWords
            // lookups.
            aLabel = FoldLabel(lMatch.Groups["label"].Value);
            aValue = lMatch.Groups["value"].Value.Trim();

            // A label of more than six words is ordinary text that happens to end in a colon, so
            // such a sentence is not taken as a label.
            if (aLabel.Split(' ').Length > 6) return false;

            // Known spellings must match the whole folded label. Otherwise the label is split on
            // spaces and / - . + &, and any phone word makes it Phone unless "mail" appears, so
            // "gsm/e-mail" stays None. An unknown label still returns true with Field.None, which
            // NextLineValue relies on to refuse the line.
            if (sLabels.TryGetValue(aLabel, out Field lKnown)) aField = lKnown;
            else if (aLabel.Split(new[] { ' ', '/', '-', '.', '+', '&' }, StringSplitOptions.RemoveEmptyEntries).Any(sPhoneWords.Contains) && !aLabel.Contains("mail")) aField = Field.Phone;

            return true;
        }

        private static string FoldLabel(string aLabel)
        {
            // Example: "**Prénom.**" lower-cases, loses its accent, and has the stars and dot
            // trimmed, giving "prenom". Collapsing whitespace lets "first  name" match the "first
            // name" key.
            string lFolded = RemoveDiacritics((aLabel ?? string.Empty).ToLowerInvariant()).Replace('_', ' ').Trim(' ', '*', '.');
            return Regex.Replace(lFolded, @"\s+", " ");
        }

        private static List<string> SplitLines(string aBody)
        {
            // A value glued to the next label is broken off onto a line of its own.
            string lClean = sGluedLabel.Replace(sInvisible.Replace(aBody, string.Empty), "\n");
            // Invisible characters are removed before the glued-label break goes in, so one
            // between "0475123456" and "Telefoon:" cannot block the letter-or-digit look-behind.
            // Non-breaking spaces become spaces before each line is trimmed. Blank lines stay as
            // empty strings for NextLineValue to skip.
            return lClean.Replace('\u00A0', ' ').Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None).Select(x => x.Trim()).ToList();
        }

        private static string RemoveDiacritics(string aText)
        {
            StringBuilder lResult = new StringBuilder(aText.Length);
            // FormD splits "é" into "e" plus a combining accent. Dropping the NonSpacingMark
            // characters and recomposing leaves "e".
            string lDecomposed = aText.Normalize(NormalizationForm.FormD);

            for (int pos = 0; pos < lDecomposed.Length; pos++)
            {
                char c = lDecomposed[pos];
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    lResult.Append(c);
                }
            }

            return lResult.ToString().Normalize(NormalizationForm.FormC);
        }

        private static string CleanPhone(string aValue)
        {
            if (string.IsNullOrWhiteSpace(aValue)) return string.Empty;

            // Takes the first run that starts with a digit, '+', "00" or '(', is at least seven
            // characters long and ends in a digit. It counts as a phone only with eight or more
            // digits: "123-4567" matches but holds seven, so it gives empty. Text after a number,
            // as in "0475 12 34 56 (privé)", is left out.
            Match lMatch = sPhoneInText.Match(aValue);
            if (!lMatch.Success) return string.Empty;

            string lPhone = lMatch.Value.Trim();
            return lPhone.Count(char.IsDigit) < 8 ? string.Empty : lPhone;
        }

        /// <summary>
        /// The address inside the value. "John &lt;person@domain.example&gt;" and
        /// "email: person@domain.example." both give the address alone.
        /// </summary>
        private static string CleanEmail(string aValue)
        {
            if (string.IsNullOrWhiteSpace(aValue)) return string.Empty;

            // The result is lower-cased. Without a pattern match, a single token with "@" and no
            // space or colon is still accepted: "jan@localhost" has no dot-letters ending yet
            // returns "jan@localhost", while "jan @ x.be" gives empty.
            Match lMatch = sEmailInText.Match(aValue);
            if (lMatch.Success) return lMatch.Value.ToLowerInvariant();

            // Spaces and colons do not occur in a real address.
            string lTrimmed = aValue.Trim();
            return lTrimmed.Contains("@") && !lTrimmed.Contains(" ") && !lTrimmed.Contains(":") ? lTrimmed.ToLowerInvariant() : string.Empty;
        }

        private static DateTime? ParseDate(string aValue)
        {
            string lRaw = (aValue ?? string.Empty).Trim();
            // Only the first ten characters are tried, so "03/04/1985 00:00" reads as 3 April
            // 1985. Dates before 1900, or later than today on the local clock, give null.
            if (lRaw.Length > 10) lRaw = lRaw.Substring(0, 10).Trim();
            if (DateTime.TryParseExact(lRaw, sDateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime lDate) && lDate.Year >= 1900 && lDate <= DateTime.Today)
            {
                return lDate;
            }

            return null;
        }

        private static string MapLanguage(string aValue, string aDefaultLanguage)
        {
            string lValue = (aValue ?? string.Empty).ToLowerInvariant();
            // Order matters: "french" also contains "en", so FR is tested before EN. NL is tested
            // first and any "nl" substring wins. "Deutsch" reaches GE through "deu".
            if (lValue.Contains("dutch") || lValue.Contains("neder") || lValue.Contains("nl")) return "NL";
            if (lValue.Contains("french") || lValue.Contains("fra") || lValue.Contains("fr")) return "FR";
            if (lValue.Contains("german") || lValue.Contains("dui") || lValue.Contains("deu")) return "GE";
            // Tested last, so it catches "English" and "Engels" only after the other languages had
            // their chance.
            if (lValue.Contains("en")) return "EN";
            return aDefaultLanguage;
        }

        /// <summary>
        /// The heuristic read - line by line on a body whose labels were brought to one spelling.
        /// The labelled values fill the same object on top of it.
        /// </summary>
        private static LeadMailFields ParseHeuristic(string aBody, string aDefaultLanguage)
        {
            // Works on a rewritten copy of the body. Every label spelling the loop below looks for
            // must first be produced by the Replace chains, so a new spelling needs both a rewrite
            // and a test.
            string lBody = aBody;
            string lFirstName = string.Empty, lName = string.Empty, lEmail = string.Empty, lMobile = string.Empty, lTel = string.Empty;
            string lStreet = string.Empty, lCity = string.Empty, lZip = string.Empty, lSource = string.Empty, lSubSource = string.Empty;
            string lDob = string.Empty;
            // Stays the default unless a "taal:" line maps to something else.
            string lLanguage = aDefaultLanguage;

            // Table and paragraph tags and non-breaking spaces are stripped.
            lBody = lBody.Replace("<td>", "").Replace("</td>", "").Replace("<b>", "").Replace("</b>", "").Replace("<br>", "").Replace("<p>", "").Replace("</p>", "").Replace("</tr>", "").Replace("<tr>", "").Replace("&nbsp;", "").Trim();

            // Labels written as " :" are closed up.
            lBody = lBody.Replace(" :", ":");

            // A line break between a label and its value is no good to the read.
            lBody = lBody
                .Replace("Naam:" + Environment.NewLine, "Naam:")
                .Replace("first name:" + Environment.NewLine, "first name:")
                .Replace("First Name:" + Environment.NewLine, "First Name:")
                .Replace("name:" + Environment.NewLine, "name:")
                .Replace("Voor-en achternaam:" + Environment.NewLine, "Voor-en achternaam:")
                .Replace("Voor-en achternaam" + Environment.NewLine, "Voor-en achternaam:")
                .Replace("Nom :" + Environment.NewLine, "Nom:");
            // The same joins run twice because Replace scans once without overlap. "Naam:" + break
            // + break + "Jan" becomes "Naam:" + break + "Jan" on the first pass and "Naam:Jan" on
            // the second. Only breaks written as Environment.NewLine are matched, so other line
            // endings are kept.
            lBody = lBody
                .Replace("Naam:" + Environment.NewLine, "Naam:")
                .Replace("first name:" + Environment.NewLine, "first name:")
                .Replace("First Name:" + Environment.NewLine, "First Name:")
                .Replace("name:" + Environment.NewLine, "name:")
                .Replace("Voor-en achternaam:" + Environment.NewLine, "Voor-en achternaam:")
                .Replace("Voor-en achternaam" + Environment.NewLine, "Voor-en achternaam:")
                .Replace("Nom :" + Environment.NewLine, "Nom:");

            // Capitalised and foreign labels are brought to the lower-case spelling the reads below look for.
            lBody = lBody.Replace("Geboortedatum:", "dob:").Replace("Date de naissance:", "dob:").Replace("Date of birth:", "dob:");
            // This lets the loop's "telephone:" test find the French spelling.
            lBody = lBody.Replace("téléphone", "telephone").Replace("Téléphone", "telephone");

            lBody = lBody.Replace("Adresse e-mail:", "e-mail:").Replace("Adresse email:", "e-mail:");

            // Every language label becomes "taal:", which the loop passes through MapLanguage.
            lBody = lBody.Replace("Taal:", "taal:").Replace("langue:", "taal:").Replace("Langue:", "taal:").Replace("Language:", "taal:").Replace("language:", "taal:");
            lBody = lBody.Replace("Straat:", "straat:").Replace("rue:", "straat:").Replace("Rue:", "straat:").Replace("Street:", "straat:").Replace("street:", "straat:").Replace("address:", "straat:").Replace("Address:", "straat:").Replace("Adresse:", "straat:").Replace("adresse:", "straat:");
            lBody = lBody.Replace("Stad:", "stad:").Replace("ville:", "stad:").Replace("Ville:", "stad:").Replace("City:", "stad:").Replace("city:", "stad:");
            lBody = lBody.Replace("Postcode:", "postcode:").Replace("code postal:", "postcode:").Replace("Code postal:", "postcode:").Replace("Zip:", "postcode:").Replace("zip:", "postcode:").Replace("Zipcode:", "postcode:").Replace("zipcode:", "postcode:");
            // These joins run after the rewrites, so capitalised and foreign street, city,
            // postcode and language labels are joined with their value too.
            lBody = lBody.Replace("straat:" + Environment.NewLine, "straat:");
            lBody = lBody.Replace("stad:" + Environment.NewLine, "stad:");
            lBody = lBody.Replace("postcode:" + Environment.NewLine, "postcode:");
            lBody = lBody.Replace("taal:" + Environment.NewLine, "taal:");
            lBody = lBody.Replace("Dob:" + Environment.NewLine, "dob:");

            // Phone labels with their value on the next line.
            lBody = lBody.Replace("telefoon:" + Environment.NewLine, "telefoon:").Replace("phone number:" + Environment.NewLine, "phone number:").Replace("telefoonnummer:" + Environment.NewLine, "telefoonnummer:").Replace("gsm:" + Environment.NewLine, "gsm:").Replace("telefoon" + Environment.NewLine, "telefoon:").Replace("GSM:" + Environment.NewLine, "gsm:");
            lBody = lBody.Replace("Telefoon:" + Environment.NewLine, "telefoon:").Replace("Phone number:" + Environment.NewLine, "phone number:").Replace("Telefoonnummer:" + Environment.NewLine, "telefoonnummer:").Replace("Gsm:" + Environment.NewLine, "gsm:").Replace("Telefoon" + Environment.NewLine, "telefoon:").Replace("GSM:" + Environment.NewLine, "gsm:");
            // The phone joins repeat for the same non-overlap reason as the name joins, bridging
            // one blank line between label and value.
            lBody = lBody.Replace("telefoon:" + Environment.NewLine, "telefoon:").Replace("phone number:" + Environment.NewLine, "phone number:").Replace("telefoonnummer:" + Environment.NewLine, "telefoonnummer:").Replace("gsm:" + Environment.NewLine, "gsm:").Replace("telefoon" + Environment.NewLine, "telefoon:").Replace("GSM:" + Environment.NewLine, "gsm:");
            lBody = lBody.Replace("Telefoon:" + Environment.NewLine, "telefoon:").Replace("Phone number:" + Environment.NewLine, "phone number:").Replace("Telefoonnummer:" + Environment.NewLine, "telefoonnummer:").Replace("Gsm:" + Environment.NewLine, "gsm:").Replace("Telefoon" + Environment.NewLine, "telefoon:").Replace("GSM:" + Environment.NewLine, "gsm:");
            lBody = lBody.Replace("Email:" + Environment.NewLine, "e-mail:").Replace("E-mail:" + Environment.NewLine, "e-mail:").Replace("E-MAIL:" + Environment.NewLine, "e-mail:").Replace("EMAIL:" + Environment.NewLine, "e-mail:");
            lBody = lBody.Replace("Name:" + Environment.NewLine, "name:").Replace("name:" + Environment.NewLine, "name:");
            lBody = lBody.Replace("Phone Number:" + Environment.NewLine, "Phone Number:");
            // Each pass halves a run of breaks, so runs of up to eight become one (8, 4, 2, 1).
            // Longer runs keep more than one break.
            lBody = lBody.Replace(Environment.NewLine + Environment.NewLine, Environment.NewLine).Replace(Environment.NewLine + Environment.NewLine, Environment.NewLine).Replace(Environment.NewLine + Environment.NewLine, Environment.NewLine);

            // The loop tests "bron:" and "source:" by substring, and "subbron:" and "subsource:"
            // contain them. After this rewrite, "source2:" contains neither, so sub source lines
            // cannot be read as source.
            lBody = lBody.Replace("Subbron:", "source2:").Replace("SubBRON:", "source2:");
            lBody = lBody.Replace("SubBron:", "source2:").Replace("SubSource:", "source2:");
            lBody = lBody.Replace("subbron:", "source2:").Replace("subsource:", "source2:");
            lBody = lBody.Replace("source2:" + Environment.NewLine, "source2:");
            lBody = lBody.Replace("Subbron:" + Environment.NewLine, "source2:").Replace("SubBRON:" + Environment.NewLine, "source2:");
            lBody = lBody.Replace("SubBron:" + Environment.NewLine, "source2:").Replace("SubSource:" + Environment.NewLine, "source2:");
            lBody = lBody.Replace("subbron:" + Environment.NewLine, "source2:").Replace("subsource:" + Environment.NewLine, "source2:");
            // The source labels are lower-cased and joined with their value, matching the
            // "bron:"/"source:" test below.
            lBody = lBody.Replace("Bron:" + Environment.NewLine, "bron:").Replace("Source:" + Environment.NewLine, "source:");
            lBody = lBody.Replace("BRON:" + Environment.NewLine, "bron:").Replace("SOURCE:" + Environment.NewLine, "source:");
            lBody = lBody.Replace("bron:" + Environment.NewLine, "bron:").Replace("source:" + Environment.NewLine, "source:");

            string[] lLines = lBody.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);

            // When any first-name label appears anywhere in the body, name lines are read as a
            // first name plus a surname. Otherwise every name line feeds lName only.
            bool lFirstNameFirst = lBody.ToLower().Contains("voornaam")
                || lBody.ToLower().Contains("prenom") || lBody.ToLower().Contains("prénom")
                || lBody.ToLower().Contains("firstname") || lBody.ToLower().Contains("first name");

            foreach (string lLine in lLines)
            {
                // A line with "@" and "." takes this branch before every other test, but only
                // while no address is stored. The else-if chain below is then skipped for it,
                // though the name block after the chain still sees it.
                if (lLine.Contains("@") && lLine.Contains(".") && string.IsNullOrEmpty(lEmail))
                {
                    // Known label texts are stripped, and the pattern narrows the rest to the
                    // address. Without a match the stripped line stays, and Parse's CleanEmail
                    // judges it later.
                    lEmail = lLine.ToLower().Replace("email :", "").Replace("email:", "").Replace("e-mail:", "").Replace("mail:", "").Replace("emailadres:", "").Replace("e-mailadres:", "").Trim();
                    // A line that is not the address alone keeps only the address.
                    Match lAddress = EmailInLine.Match(lEmail);
                    if (lAddress.Success) lEmail = lAddress.Value;
                }

                else if (lLine.ToLower().Contains("telefoon:") || lLine.ToLower().Contains("telephone:") || lLine.ToLower().Contains("phone number:") || lLine.ToLower().Contains("telefoonnummer:") || lLine.ToLower().Contains("gsm:"))
                {
                    // The first phone line fills lMobile. Once it holds eight or more characters
                    // (not digits), each later phone line overwrites lTel, so the last one wins. A
                    // short first value such as "-" is replaced by the next phone line.
                    if (lMobile.Length < 8)
                        lMobile = lLine.ToLower().Replace("telefoon:", "").Replace("phone number:", "").Replace("telefoonnummer:", "").Replace("telephone:", "").Replace("gsm:", "").Trim();
                    else
                        lTel = lLine.ToLower().Replace("telefoon:", "").Replace("phone number:", "").Replace("telefoonnummer:", "").Replace("telephone:", "").Replace("gsm:", "").Trim();
                }
                // Message lines are not read as fields.
                else if (lLine.ToLower().Contains("bericht:") || lLine.ToLower().Contains("message:"))
                {
                }
                else if (lLine.ToLower().Contains("source2:"))
                {
                    // Tested before the source branch, although "source2:" does not contain
                    // "source:".
                    lSubSource = Regex.Replace(lLine, "source2:", "", RegexOptions.IgnoreCase).Trim();
                }
                else
                {
                    if (lLine.ToLower().Contains("bron:") || lLine.ToLower().Contains("source:"))
                    {
                        lSource = sSourceLabel.Replace(lLine, "").Trim();
                    }
                    else if (lLine.ToLower().Contains("stad:"))
                    {
                        lCity = lLine.Replace("stad:", "").Replace("Stad:", "").Trim();
                    }
                    else if (lLine.ToLower().Contains("straat:"))
                    {
                        lStreet = lLine.Replace("straat:", "").Replace("Straat:", "").Trim();
                    }
                    else if (lLine.Contains("postcode:"))
                    {
                        // This test is case-sensitive, relying on every postcode spelling having
                        // been rewritten to "postcode:". The value is upper-cased.
                        lZip = lLine.ToLower().Replace("postcode:", "").ToUpper().Trim();
                    }
                    else if (lLine.ToLower().Contains("dob:"))
                    {
                        // Kept as text; it is parsed after the loop.
                        lDob = lLine.ToLower().Replace("dob:", "").Trim();
                    }
                    else if (lLine.ToLower().Contains("taal:"))
                    {
                        lLanguage = MapLanguage(lLine.ToLower().Replace("taal:", "").Trim(), aDefaultLanguage);
                    }
                }

                // This block runs for every line, independently of the chain above, so an e-mail
                // or source line can also be read as a name.
                if (lLine.ToLower().Contains("naam:") ||
                    lLine.ToLower().Contains("first name:") ||
                    lLine.ToLower().Contains("Voor-en achternaam") ||
                    lLine.ToLower().Contains("prenom") ||
                    lLine.ToLower().Contains("prénom") ||
                    lLine.ToLower().Contains("firstname") ||
                    lLine.ToLower().Contains("nom:") ||
                    lLine.ToLower().Contains("name:"))
                {
                    if (lFirstNameFirst)
                    {
                        if (string.IsNullOrEmpty(lFirstName))
                        {
                            if (lLine.ToLower().Contains("voornaam") || lLine.ToLower().Contains("prenom") || lLine.ToLower().Contains("prénom") || lLine.ToLower().Contains("firstname") || lLine.ToLower().Contains("first name"))
                            {
                                // Both label case forms and the colon are stripped. The continue
                                // keeps this line from also being read as a surname.
                                lFirstName = lLine.Replace("Voornaam", "").Replace("voornaam", "").Replace("prenom", "").Replace("prénom", "").Replace("Prenom", "").Replace("Prénom", "").Replace("firstname", "").Replace("Firstname", "").Replace(":", "").Replace("First name", "").Replace("first name", "").Replace("First Name", "").Replace(":", "").Trim();
                                continue;
                            }
                        }

                        // The surname is taken from a line holding "Naam" or "Nom" with a capital,
                        // or starting with "naam:", "name:" or "nom:". The first such line wins.
                        if (string.IsNullOrEmpty(lName) && (lLine.Contains("Naam") || lLine.Contains("Nom") || lLine.ToLower().Trim().StartsWith("naam:") || lLine.ToLower().Trim().StartsWith("name:") || lLine.ToLower().Trim().StartsWith("nom:")))
                        {
                            if (lLine.ToLower().Trim().StartsWith("naam:") || lLine.ToLower().Trim().StartsWith("name:") || lLine.ToLower().Trim().StartsWith("nom:"))
                            {
                                lName = lLine.Replace("naam:", "").Replace("name:", "").Replace("nom:", "").Replace("Naam:", "").Replace("Name:", "").Replace("Nom:", "").Trim();
                            }
                            else
                            {
                                lName = lLine.Replace("Naam", "").Replace("Nom", "").Replace(":", "").Trim();
                            }
                        }
                    }

                    else
                    {
                        // Without first-name labels, each matching name line overwrites lName, so
                        // the last one counts and lFirstName stays empty.
                        if (lLine.ToLower().Contains("naam:") ||
                            lLine.ToLower().Contains("first name:") ||
                            lLine.ToLower().Contains("Voor-en achternaam") ||
                            lLine.ToLower().Contains("prenom") ||
                            lLine.ToLower().Contains("prénom") ||
                            lLine.ToLower().Contains("firstname"))
                        {
                            lName = lLine.Replace("First Name:", "").Replace("Naam:", "")
                            .Replace("Voor-en achternaam:", "")
                            .Replace("naam:", "").Replace("Voornaam", "")
                            .Replace("voornaam", "")
                            .Replace("prenom", "")
                            .Replace("prénom", "")
                            .Replace("Prenom", "")
                            .Replace("Prénom", "")
                            .Replace("firstname", "")
                            .Replace("Firstname", "").Replace(":", "").Trim();
                        }
                        else if (lLine.ToLower().Contains("voornaam:") || lLine.ToLower().Contains("first name:") || lLine.ToLower().Contains("voor-en achternaam") || lLine.ToLower().Contains("nom"))
                        {
                            lName = lLine.Replace("First Name:", "").Replace("Naam:", "")
                                .Replace("Voor-en achternaam:", "")
                                .Replace("Naam:", "").Replace("naam:", "")
                                .Replace("Nom:", "").Replace("nom:", "").Trim();
                        }
                        else if (lLine.ToLower().Contains("name:"))
                        {
                            lName = lLine.Replace("name:", "").Replace("Name:", "").Trim();
                        }
                    }
                }
            }

            DateTime? lParsedDob = null;
            // Only dd/MM/yyyy is accepted here. Parse may still set a date from a labelled value
            // using the wider sDateFormats list.
            if (DateTime.TryParseExact(lDob, "dd/MM/yyyy", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out DateTime lDob2))
            {
                lParsedDob = lDob2;
            }

            // Remarks holds the rewritten body: tags are gone, blank lines are collapsed, and
            // labels carry their rewritten spelling, so "Date of birth:" appears as "dob:".
            return new LeadMailFields
            {
                FirstName = lFirstName,
                Name = lName,
                Email = lEmail,
                Mobile = lMobile,
                Telephone = lTel,
                Street = lStreet,
                Zip = lZip,
                City = lCity,
                BirthDate = lParsedDob,
                Language = lLanguage,
                Source = lSource,
                SubSource = lSubSource,
                Remarks = lBody.Trim()
            };
        }
    }
}
