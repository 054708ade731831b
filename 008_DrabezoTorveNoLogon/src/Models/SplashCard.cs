/*
 * Supplies the content for one splash-screen card, picked from a fixed table of seven card
 * definitions. Create selects a definition by index and chooses the text column for the current
 * culture's language. It turns the hex accent into a frozen brush and asks TryGetVideoPath for a
 * local copy of the card's looping video. The video is an embedded assembly resource copied into a
 * per-user folder, so the player gets an ordinary file path. The table is static, and each
 * returned card is a separate snapshot whose properties have private setters.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Media;

namespace Drabezo.TorveNo.Logon.Models
{
    /// <summary>
    /// Data for one splash "carousel" card. Each product has a looping MP4 and a
    /// per-language headline, tagline and connector pills.
    /// </summary>
    public class SplashCard
    {
        /// <summary>
        /// Raw, language-indexed definition for one card; only Create reads it, and it never leaves
        /// this class. Each array must hold one entry per language in the order NL, FR, DE, EN,
        /// because Create indexes them directly with 0 to 3.
        /// </summary>
        private class CardDef
        {
            /// <summary>
            /// Identifier copied to the card as is; the splash view model writes it to its debug
            /// log.
            /// </summary>
            public string Id;
            /// <summary>
            /// File name only, without folder. TryGetVideoPath prefixes it with the resource
            /// namespace to find the embedded stream and reuses it as the name of the extracted
            /// file, so it must match the embedded resource name exactly.
            /// </summary>
            public string Video;
            /// <summary>
            /// Shown unchanged in every language; only taglines and pills are translated.
            /// </summary>
            public string Title;
            /// <summary>
            /// Colour text in #RRGGBB form, parsed by ColorConverter in Create; a parse failure
            /// there is not caught in Create.
            /// </summary>
            public string Accent;
            /// <summary>[0]=NL, [1]=FR, [2]=DE, [3]=EN</summary>
            public string[] Taglines;
            /// <summary>index = language; '|'-separated pill chips</summary>
            public string[] Pills;
        }

        /// <summary>
        /// The order here defines the indexes that Create and Count work with: seven entries, so
        /// wrapped indexes run from 0 to 6. Several cards share the same accent, and nothing in
        /// this class requires accents or ids to be unique.
        /// </summary>
        private static readonly CardDef[] mCards = new[]
        {
            new CardDef
            {
                // Each pill string holds its chips separated by '|'; Create splits it, so
                // "Receptie|Bar|POS" becomes three chips, and a text without '|' becomes a single
                // chip.
                Id = "ClubDesk",
                Video = "TorveNo_splash_clubdesk_light.mp4",
                Title = "Club Desk",
                Accent = "#5768FF",
                Taglines = new[] {
                    "Club Desk is onze strakke, moderne kassa voor drukke barverkoop. Naadloos gekoppeld aan betaalterminals, ticketprinters en kassaladen: de ideale partner voor clubs die vooruit willen.",
                    "Club Desk est notre caisse moderne et épurée, conçue pour les bars à fort débit. Reliée aux terminaux de paiement, imprimantes de tickets et tiroirs-caisses : le partenaire idéal des clubs qui avancent vite.",
                    "Club Desk ist unsere schlanke, moderne Kasse für umsatzstarke Bars. Nahtlos verbunden mit Zahlterminals, Bondruckern und Kassenladen: der ideale Begleiter für Clubs, die schnell arbeiten.",
                    "Club Desk is our sleek, modern point-of-sale built for high-volume bar sales. It seamlessly connects to payment terminals, ticket printers and cash registers, making it the ultimate companion for clubs and venues that move fast."
                },
                Pills = new[] { "Receptie|Bar|POS", "Réception|Bar|POS", "Empfang|Bar|POS", "Reception|Bar|POS" }
            },
            new CardDef
            {
                Id = "Payments",
                Video = "TorveNo_splash_payments_light.mp4",
                Title = "Payments",
                Accent = "#FCB148",
                Taglines = new[] {
                    "De A920 Pro aanvaardt betalingen met elke kaart. Via API gekoppeld aan TorveNo komt elke betaling automatisch bij het juiste lid en op de juiste factuur terecht.",
                    "Le A920 Pro accepte les paiements de toute carte. Relié à TorveNo par API, chaque paiement arrive automatiquement chez le bon membre et sur la bonne facture.",
                    "Das A920 Pro akzeptiert Zahlungen mit jeder Karte. Über die API mit TorveNo verbunden, landet jede Zahlung automatisch beim richtigen Mitglied und auf der richtigen Rechnung.",
                    "The A920 Pro accepts payments from any type of card. Linked to TorveNo via API, every payment lands on the right member and the right invoice automatically."
                },
                Pills = new[] { "Elke kaart|API-gekoppeld", "Toute carte|Lié par API", "Jede Karte|API-gekoppelt", "Any card|API-linked" }
            },
            new CardDef
            {
                Id = "Domotics",
                Video = "TorveNo_splash_domotics_light.mp4",
                Title = "Domotics",
                Accent = "#83E569",
                Taglines = new[] {
                    "Automatisatie is de sleutel. De domotica van TorveNo is geïntegreerd met je toegangscontrole en maakt 24/7 toegang, automatische verlichting en veel meer mogelijk. Schakel verlichting en toegang per zone en volg het energieverbruik op vanuit hetzelfde dashboard.",
                    "L'automatisation est la clé. La domotique de TorveNo s'intègre à votre contrôle d'accès et permet l'accès 24h/24, l'éclairage automatique et bien plus. Commandez l'éclairage et l'accès par zone et suivez la consommation d'énergie depuis le même tableau de bord.",
                    "Automatisierung ist der Schlüssel. Die Domotik von TorveNo ist mit Ihrer Zutrittskontrolle integriert und ermöglicht 24/7-Zutritt, automatisches Licht und vieles mehr. Schalten Sie Licht und Zutritt pro Zone und verfolgen Sie den Energieverbrauch im selben Dashboard.",
                    "Automation is key. TorveNo's domotics is integrated with your access control and allows 24/7 access, automatic lighting and much more. Switch lighting and access per zone, and follow up energy use from the same dashboard."
                },
                Pills = new[] { "24/7 toegang|Automatische verlichting", "Accès 24h/24|Éclairage automatique", "24/7-Zutritt|Automatisches Licht", "24/7 access|Automatic lighting" }
            },
            new CardDef
            {
                Id = "Scanners",
                Video = "TorveNo_splash_scanners_light.mp4",
                Title = "Scanners",
                Accent = "#D1DBFF",
                Taglines = new[] {
                    "QR-code, MiFare (RFID), barcode: wat je maar wil. Scanners komen op je computer of rechtstreeks op je toegangspoort of automatische deur. TorveNo doet meteen een databankcheck en stuurt de data naar de software en de deur of poort: toegang of niet.",
                    "Code QR, MiFare (RFID), code-barres : tout ce que vous voulez. Les scanners s'installent sur votre ordinateur ou directement sur votre portique ou porte automatique. TorveNo vérifie instantanément la base de données et envoie les données au logiciel et à la porte ou au portique : accès ou non.",
                    "QR-Code, MiFare (RFID), Barcode: was immer Sie wollen. Scanner werden am Computer oder direkt am Drehkreuz oder an der automatischen Tür installiert. TorveNo prüft sofort die Datenbank und sendet die Daten an die Software und die Tür oder das Drehkreuz: Zutritt oder nicht.",
                    "QR-code, MiFare (RFID), barcode — anything you want. Scanners can be installed on your computer, or directly on your access gate or automated door. TorveNo does an instant database-check and sends data to the software and the door or gate, allowing access or not."
                },
                Pills = new[] { "QR-code|RFID|Barcode", "Code QR|RFID|Code-barres", "QR-Code|RFID|Barcode", "QR-code|RFID|Barcode" }
            },
            new CardDef
            {
                Id = "Mirorel",
                Video = "TorveNo_splash_mirorel_light.mp4",
                Title = "Mirorel",
                Accent = "#FF6E42",
                Taglines = new[] {
                    "De slimme drankoplossing voor je club. De Mirorel DSPNSR draait op TorveNo-software en laat je leden naar wens gezonde hypotone, isotone en hypertone dranken tappen. Verkoop het als optie, als lidmaatschap of per gebruik. Bezoek mirorel.eu",
                    "La solution boissons intelligente pour votre club. Fonctionnant sur le logiciel TorveNo, le Mirorel DSPNSR permet à vos membres de tirer à volonté des boissons saines hypotoniques, isotoniques et hypertoniques. Vendez-le en option, en abonnement ou à l'usage. Visitez mirorel.eu",
                    "Die smarte Getränkelösung für Ihren Club. Der Mirorel DSPNSR läuft auf TorveNo-Software und lässt Ihre Mitglieder nach Wunsch gesunde hypotone, isotone und hypertone Getränke zapfen. Verkaufen Sie ihn als Option, als Mitgliedschaft oder pro Nutzung. Besuchen Sie mirorel.eu",
                    "The smart drinks solution for your club. Running on TorveNo software, the Mirorel DSPNSR lets your members tap healthy hypotonic, isotonic and hypertonic drinks as they wish. You can sell it as an option, a membership or on pay-per-use base. Visit mirorel.eu"
                },
                Pills = new[] { "Dranken|Mirorel", "Boissons|Mirorel", "Getränke|Mirorel", "Drinks|Mirorel" }
            },
            new CardDef
            {
                Id = "Tasks",
                Video = "TorveNo_splash_tasks_light.mp4",
                Title = "Tasks",
                Accent = "#5768FF",
                Taglines = new[] {
                    "Plan personeelsroosters, wijs taken toe en werk ze af, beheer afwezigheidsaanvragen en delegeer leads en lessen automatisch naar andere coaches of medewerkers. Eén slimme werkplek die je team georganiseerd houdt en je club vooruit laat gaan.",
                    "Planifiez les horaires du personnel, attribuez et clôturez des tâches, gérez les demandes d'absence et déléguez automatiquement les leads et les cours à d'autres coachs ou employés. Un espace de travail intelligent qui garde votre équipe organisée et votre club en mouvement.",
                    "Planen Sie Dienstpläne, weisen Sie Aufgaben zu und schließen Sie sie ab, verwalten Sie Abwesenheitsanträge und delegieren Sie Leads und Stunden automatisch an andere Coaches oder Mitarbeiter. Ein smarter Arbeitsbereich, der Ihr Team organisiert und Ihren Club in Bewegung hält.",
                    "Plan staff schedules, assign and complete tasks, manage absence requests, and automatically delegate leads and lessons to other coaches or employees. One smart workspace to keep your team organised and your club moving."
                },
                Pills = new[] { "Personeel|Planning", "Personnel|Planning", "Personal|Planung", "Staff|Planning" }
            },
            new CardDef
            {
                Id = "Automations",
                Video = "TorveNo_splash_automations_light.mp4",
                Title = "Automations",
                Accent = "#5768FF",
                Taglines = new[] {
                    "Bouw slimme flows met triggers, acties en voorwaarden. Win risicoleden terug, volg leads op en laat TorveNo het repetitieve werk doen, dag en nacht.",
                    "Créez des flux intelligents avec déclencheurs, actions et conditions. Reconquérez les membres à risque, suivez les leads et laissez TorveNo faire le travail répétitif, jour et nuit.",
                    "Bauen Sie smarte Abläufe mit Triggern, Aktionen und Bedingungen. Gewinnen Sie gefährdete Mitglieder zurück, verfolgen Sie Leads und lassen Sie TorveNo die Routinearbeit erledigen, Tag und Nacht.",
                    "Build smart flows with triggers, actions and conditions. Win back at-risk members, follow up leads and let TorveNo do the repetitive work, day and night."
                },
                Pills = new[] { "Triggers|Flows", "Déclencheurs|Flux", "Trigger|Abläufe", "Triggers|Flows" }
            }
        };

        /// <summary>
        /// Copied from the definition; identifies which of the seven cards was chosen.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// The same title in every language.
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// Tagline in the language picked by Create; it never changes after creation.
        /// </summary>
        public string Tagline { get; private set; }

        /// <summary>
        /// Chips already split from the '|'-separated definition text, one array element per chip.
        /// </summary>
        public string[] Pills { get; private set; }

        /// <summary>
        /// Frozen in Create, so it cannot be changed afterwards and can be read from any thread.
        /// </summary>
        public Brush AccentBrush { get; private set; }

        /// <summary>
        /// Full path to the extracted MP4 in the user's local application data, or null when the
        /// resource is missing or extraction failed; whatever shows the video has to allow for
        /// null.
        /// </summary>
        public string VideoPath { get; private set; }

        /// <summary>
        /// Number of defined cards; callers use it as the exclusive upper bound when they pick a
        /// random index.
        /// </summary>
        public static int Count { get { return mCards.Length; } }

        /// <summary>
        /// Builds a display model for the current culture. The video is extracted from
        /// the assembly resource stream (see TryGetVideoPath); if extraction fails,
        /// VideoPath stays null.
        /// </summary>
        public static SplashCard Create(int index)
        {
            // The index wraps with modulo, so with seven cards an index of 9 gives 9 % 7 = 2 and
            // selects the third definition. The index must not be negative, because C# % keeps the
            // sign and a negative result is not a valid array index.
            CardDef lCard = mCards[index % mCards.Length];
            // Uses only the two-letter language of the current culture, so nl-NL and nl-BE both
            // map to NL.
            string lCulture = CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper();
            // Index into Taglines and Pills: NL gives 0, FR 1, DE 2, and any other language,
            // English included, falls back to 3.
            int lLang = lCulture == "NL" ? 0 : lCulture == "FR" ? 1 : lCulture == "DE" ? 2 : 3; // else EN

            // Converts the accent text to a Color and wraps it in a solid brush.
            SolidColorBrush lBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(lCard.Accent));
            // A frozen WPF brush is read-only and can be shared across threads; it also skips
            // change tracking.
            lBrush.Freeze();

            SplashCard lResult = new SplashCard();
            lResult.Id = lCard.Id;
            lResult.Title = lCard.Title;
            lResult.Tagline = lCard.Taglines[lLang];
            // Split returns a new array on every call, so no two cards share the same pill array.
            lResult.Pills = lCard.Pills[lLang].Split('|');
            lResult.AccentBrush = lBrush;
            // Extraction runs synchronously inside Create, so the first call for a card may copy
            // the whole video to disk before returning.
            lResult.VideoPath = TryGetVideoPath(lCard.Video);
            return lResult;
        }

        /// <summary>
        /// Extracts the embedded MP4 to %LOCALAPPDATA% when it is missing or differs in
        /// size, and returns its path, or null on failure.
        /// </summary>
        private static string TryGetVideoPath(string fileName)
        {
            // Every step inside this block, including folder creation and file writing, is covered
            // by the catch below.
            try
            {
                // Manifest resource names join the default namespace, the folder path and the file
                // name with dots, so the video must be embedded under Resources/Videos with
                // exactly this file name.
                string lResource = "Drabezo.TorveNo.Logon.Resources.Videos." + fileName;
                using (Stream lStream = typeof(SplashCard).Assembly.GetManifestResourceStream(lResource))
                {
                    // GetManifestResourceStream returns null for an unknown resource name rather
                    // than throwing, so this case is checked explicitly.
                    if (lStream == null)
                    {
                        return null;
                    }

                    // Extracted videos are kept per user in a TorveNo\Splash folder under local
                    // application data.
                    string lFolder = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "TorveNo",
                        "Splash");
                    // Creates the whole folder chain when it is missing and does nothing when it
                    // already exists.
                    Directory.CreateDirectory(lFolder);

                    // The target file keeps the resource's file name, so each card has its own
                    // extracted file.
                    string lPath = Path.Combine(lFolder, fileName);
                    // FileInfo reads the file's state for the existence and length checks below.
                    FileInfo lInfo = new FileInfo(lPath);
                    // Only size is compared, not content: an existing file with the same length as
                    // the resource is reused as is, and otherwise the file is written again.
                    if (!lInfo.Exists || lInfo.Length != lStream.Length)
                    {
                        // File.Create truncates an existing file before writing, so no trailing
                        // bytes remain from a longer old copy.
                        using (FileStream lOut = File.Create(lPath))
                        {
                            // Copies from the stream's current position, which is the start
                            // because the stream was just opened.
                            lStream.CopyTo(lOut);
                        }
                    }

                    // The path is returned both when the file was just written and when it was
                    // reused.
                    return lPath;
                }
            }
            catch
            {
                // Any exception, such as an access or I/O error, is swallowed and reported as
                // null, so the card is still created without its video.
                return null;
            }
        }
    }
}
