/*
 * Turns a lookup key and a Language value into the text shown to users, through three static
 * lookups that share one shape: a switch on the language selects a block, and a switch on the key
 * inside that block returns a string literal. TranslateNow holds short control labels,
 * TranslateCodeBehind holds longer messages, prompts and unit words, and TranslateCustom returns
 * HTML fragments for seven upper-case keys. The methods keep no state, read nothing but
 * Environment.NewLine, and can be called in any order. A language outside NL, FR and EN gives
 * "Language not found". An unknown key gives "Entry not found", except in TranslateCustom's FR and
 * NL blocks, where it gives an empty string.
 */
using ClubTablet.Helpers;
using System;
using System.Windows;

namespace ClubTablet.Utilities
{
    /// <summary>
    /// The class has no fields, so the three lookups are independent static functions. Their tables
    /// are compiled into the method bodies as switch cases, so changing or adding a text means
    /// editing a case here and rebuilding.
    /// </summary>
    public static class Translate
    {
        /// <summary>
        /// Returns the display text for a control key in the given language. The outer switch picks
        /// one of three language blocks. Inside a block, string case labels are compared with from
        /// by exact, case-sensitive equality, so "backlabel", or "BackLabel" with a trailing space,
        /// finds nothing. A hit returns its literal at once. A miss leaves the inner switch through
        /// its break and reaches the final return. A null from matches no label and counts as a
        /// miss, giving "Entry not found" rather than an exception.
        /// </summary>
        public static string TranslateNow(string from, Language language)
        {
            // Constant case labels are used to switch on Language, so it is an enum. Any value
            // other than NL, FR or EN falls to the default branch and gets "Language not found"
            // before any key is looked at. This includes an integer cast to Language that has no
            // named member.
            switch (language)
            {
                // The NL block holds some keys that the FR and EN blocks lack, such as
                // "lbl_EmailSearch". A key that appears only here is found only when the language
                // is NL; every other language returns "Entry not found" for it.
                case Language.NL:
                    // C# rejects two identical case labels in one switch at compile time, so each
                    // key can appear at most once per language block. The same key may appear in
                    // the other blocks with different text.
                    switch (from)
                    {
                        // Case order has no effect on the result, because a string switch selects
                        // the one label equal to from. The FR and EN blocks can list their keys in
                        // a different order from this one without changing any lookup.
                        case "SignatureButton":
                            return "Onderteken";
                        case "PictureButton":
                            return "Neem foto";
                        case "BackLabel":
                            return "Vorige";
                        case "NextLabel":
                            return "Volgende";
                        case "DoctorsNoteLabel":
                            return "Doktersbriefje";
                        case "CalendarStartLabel":
                            return "Van";
                        case "CalendarEndLabel":
                            return "Tot";
                        case "NewMemberLabel":
                            return "Nieuw lid";
                        case "ExistingMemberLabel":
                            return "Bestaand lid";
                        case "LanguageLabel":
                            return "Taal";
                        case "FirstNameLabel":
                            // The asterisk is part of the returned text itself. The NL and FR
                            // field labels carry it and the matching EN labels do not, so whether
                            // a caller gets the marker depends only on the language.
                            return "Voornaam*";
                        case "LastNameLabel":
                            return "Achternaam*";
                        case "StreetNameLabel":
                            return "Straat + nr*";
                        case "ZipCodeLabel":
                            return "Postcode*";
                        case "CityLabel":
                            return "Stad*";
                        // "Country" and "CountryLabel" are separate keys that return the same text
                        // within each language block. Renaming or changing one does not affect
                        // lookups made with the other.
                        case "Country":
                            return "Land*";
                        case "CountryBelgium":
                            return "België";
                        case "CountryNetherlands":
                            return "Nederland";
                        case "CountryFrance":
                            return "Frankrijk";
                        case "PhoneLabel":
                            return "GSM-Nummer*";
                        case "LandlineLabel":
                            return "Vaste lijn";
                        case "EmailLabel":
                            return "E-mail*";
                        case "AccountNbrLabel":
                            return "Rekeningnummer";
                        case "ClubsLabel":
                            return "Clubs";
                        case "SubscriptionsLabel":
                            return "Abonnementen";
                        case "OptionsLabel":
                            return "Opties";
                        case "CashLabel":
                            return "Contant";
                        case "PayLaterLabel":
                            return "Betaal later";
                        case "OrLabel":
                            return "Of";
                        // Keys are not limited to label-style names. "cmbBox", "chkMale" and
                        // "lblEid" are matched as plain strings like any other key, and each must
                        // be passed exactly as written, including case.
                        case "cmbBox":
                            return "Zoeken...";
                        case "MemberIDLabel":
                            return "Lidnummer";
                        case "StartDateLabel":
                            return "Startdatum";
                        case "StopDateLabel":
                            return "Einddatum";
                        case "NoticeLabel":
                            return "Opzeggingstermijn";
                        case "EntryFeeLabel":
                            return "Instapkost";
                        case "SubscriptionPriceLabel":
                            return "Prijs abonemment";
                        case "DirectDebitLabel":
                            return "Domiciliëring";
                        case "PayAllLabel":
                            // Environment.NewLine is read at call time and is the platform line
                            // separator (CR LF on Windows). This label therefore comes back as two
                            // lines, the payment text and then the percentage line. The same
                            // two-line value is returned for NL, FR and EN.
                            return "Cash All-In" + Environment.NewLine + "-5%";
                        case "BirthDateLabel":
                            return "Geboortedatum*";
                        case "chkMale":
                            return "Man";
                        case "lblEid":
                            return "Identiteitskaart";
                        case "cmbSearchMember":
                            return "Zoeken";
                        case "CountryLabel":
                            return "Land*";
                        case "FeMaleLabel":
                            return "Vrouw";
                        case "MaleLabel":
                            return "Man";
                        case "LabelFreezeSubscription":
                            return "Abonnement bevriezen";
                        case "LabelNewSubscription":
                            return "Nieuw abonnement";
                        case "TotalMemberLabel":
                            return "Aantal member";
                        case "CurrentPromoLabel":
                            return "Huidige promo";
                        case "PeriodicCostLabel":
                            return "Periodieke betaling";
                        case "PayNowLabel":
                            return "Nu te betalen";
                        case "TotalDiscountLabel":
                            return "Korting";
                        case "TotalPriceLabel":
                            return "Totaal";
                        case "LabelBancontact":
                            return "Bancontact";
                        case "CofidisLabel":
                            return "Cofidis";
                        // "SaveButton" and "SaveLabel" are distinct keys. They return the same
                        // word in NL and in EN but different words in FR, so using one key rather
                        // than the other changes the shown text only for FR.
                        case "SaveButton":
                            return "Bewaren";
                        case "DoctorsNote":
                            return "Doktersbriefje";
                        case "DaysRemainingText":
                            return "dagen bevriezing over";
                        case "FamilyMemberLabel":
                            return "Invoegen van gekoppeld lid:";
                        case "SubTotalLabel":
                            return "Subtotaal";
                        case "SubOptionsLabel":
                            return "Opties";
                        case "OptionsPriceLabel":
                            return "Prijs van opties";
                        case "BasePriceLabel":
                            return "Basisprijs";
                        // "lblError" maps to a full sentence with a final period rather than a
                        // short label. The string has no embedded line break, unlike the entries
                        // that are built with Environment.NewLine.
                        case "lblError":
                            return "Gelieve uw Identiteitskaart in de kaartlezer te steken.";
                        case "InstapLabel":
                            return "Instapkost";
                        case "ExitLabel":
                            return "Stop";
                        case "SaveLabel":
                            return "Bewaren";
                        case "btnAddClub":
                            return "Club Toevoegen";
                        case "InfoLabel":
                            return "Info";
                        case "LabelUpgradeSubscription":
                            return "Upgrade abonnement";
                        case "CurrentOptionsLabel":
                            return "Huidige opties";
                        case "AvailableOptionsLabel":
                            return "Beschikbare opties";
                        case "btnOk":
                            return "OK";
                        case "btnCancel":
                            return "Annuleren";
                        case "CancelButton":
                            return "Annuleren";
                        case "SkipLabel":
                            return "Overslaan";
                        case "lbl_EmailSearch":
                            return "Zoek op Email";
                        // "NextLabelWithPromo" is a separate key from "NextLabel". A caller gets
                        // the promotional text by asking for this key; the method holds no flag or
                        // state that switches between the two texts.
                        case "NextLabelWithPromo":
                            return "Promo Gratis Maand + Gratis Instap";
                        case "SignContract":
                            return "Contract ondertekenen";
                        case "MembershipAgreement":
                            return "Lidmaatschapsovereenkomst en SEPA-mandaat";
                        case "ClubInformation":
                            return "Clubinformatie";
                        case "CreditorNumber":
                            return "Crediteurnummer";
                        case "Contact":
                            return "Contact";
                        case "Website":
                            return "Website (alleen website)";
                        case "SignMembershipAgreement":
                            return "Onderteken de lidmaatschapsovereenkomst";
                        case "AcceptConditions":
                            return "Ik accepteer de algemene voorwaarden.";
                        case "AddNewMember":
                            return "Voeg een nieuw lid toe";
                        case "SaveMember":
                            return "Lid opslaan";
                        case "SelectMembership":
                            return "Selecteer een nieuw lidmaatschap en de gewenste opties, indien beschikbaar.";
                        case "ConfigureMembership":
                            return "Configureer de details van het lidmaatschap";
                        case "PaymentPlan":
                            return "Betalingsplan";
                        case "StartCurrentPeriod":
                            return "Start huidige periode";
                        case "EndCurrentPeriod":
                            return "Eind huidige periode";
                        case "CurrentPromo":
                            return "Huidige promotie";
                        case "BasePrice":
                            return "Basisprijs";
                        case "OptionPrice":
                            return "Optieprijs";
                        // The key "Instapkost" returns the same word in NL, FR and EN, so its text
                        // never changes with the language. "InstapLabel" and "EntryFeeLabel" are
                        // the keys whose text differs across the language blocks.
                        case "Instapkost":
                            return "Instapkost";
                        case "ToBePaidNow":
                            return "Nu te betalen";
                        case "UpgradeMembership":
                            return "Upgrade lidmaatschap";
                        case "SelectOptionsUpgrade":
                            return "Selecteer de opties die u wilt upgraden.";
                        case "ScanEID":
                            return "Scan e-ID";
                        case "TakePhotoParent":
                            return "Neem een foto van de identiteitskaart van de ouder/voogd.";
                        case "UpgradeOrAddMembership":
                            return "Upgrade het bestaande lidmaatschap of voeg een nieuw lidmaatschap toe";
                        // This key exists only in the NL block, so for FR or EN the method returns
                        // "Entry not found" for it.
                        case "UpgradeExistingMembershipOrAddNewMembership":
                            return "Upgraden of lidmaatschap toevoegen";
                        case "AddFreeMonthToMember":
                            return "Voeg Gratis Maand aan Lid Toe";
                        case "SearchMember":
                            return "Zoek lid";
                        case "Exit":
                            return "Uitgang";
                        case "SearchByEmail":
                            return "Zoek op Email";
                        case "SearchByMemberNumber":
                            return "Zoek op LidNummer";

                    }
                    // Reached only when no case in the NL block matched from, which includes a
                    // null from. The break leaves the outer switch, so execution goes on to the
                    // final return and yields "Entry not found".
                    break;
                // The FR texts contain accented characters such as é and à, written directly in
                // the source. The file must stay in an encoding the compiler reads correctly, such
                // as UTF-8, or these characters come out garbled in every label.
                case Language.FR:
                    switch (from)
                    {
                        case "SignatureButton":
                            return "Signe";
                        case "PictureButton":
                            return "Prenez une photo";
                        case "BackLabel":
                            return "Retour";
                        case "NextLabel":
                            return "Suivante";
                        case "NextLabelWithPromo":
                            return "Promo Mois Gratuit + 0 Coût d'entrée";
                        case "DoctorsNoteLabel":
                            return "Certificat médical";
                        case "CalendarStartLabel":
                            return "Date de début";
                        case "CalendarEndLabel":
                            return "Date de fin";
                        case "NewMemberLabel":
                            return "Nouveau membre";
                        case "ExistingMemberLabel":
                            return "Membre actuel";
                        case "LanguageLabel":
                            return "Langue";
                        case "FirstNameLabel":
                            return "Prénom*";
                        case "LastNameLabel":
                            return "Nom de famille*";
                        case "StreetNameLabel":
                            return "Rue + nr*";
                        case "ZipCodeLabel":
                            return "Code postal*";
                        case "CityLabel":
                            return "Ville*";
                        case "Country":
                            return "Pays*";
                        case "CountryBelgium":
                            return "Belgique";
                        case "CountryNetherlands":
                            return "Pays-Bas";
                        case "CountryFrance":
                            return "France";
                        case "PhoneLabel":
                            return "Numéro de GSM*";
                        case "LandlineLabel":
                            return "Numéro de téléphone";
                        case "EmailLabel":
                            return "E-mail*";
                        case "AccountNbrLabel":
                            return "Numéro de compte";
                        case "ClubsLabel":
                            return "Clubs";
                        case "SubscriptionsLabel":
                            return "Abonnements";
                        case "OptionsLabel":
                            return "Options";
                        case "CashLabel":
                            return "Cash";
                        case "PayLaterLabel":
                            return "Pay later";
                        case "OrLabel":
                            return "Ou";
                        case "cmbBox":
                            return "Rechercher...";
                        case "MemberIDLabel":
                            return "Numéro de membre";
                        case "StartDateLabel":
                            return "Date de début";
                        case "StopDateLabel":
                            return "Date de fin";
                        case "NoticeLabel":
                            return "Préavis";
                        case "EntryFeeLabel":
                            return "Droit d'entrée";
                        case "SubscriptionPriceLabel":
                            return "Prix de l'abonnement";
                        case "DirectDebitLabel":
                            // In FR the direct-debit label is split over two lines with
                            // Environment.NewLine, while NL and EN return one line for the same
                            // key. The space the text needs therefore depends on the language.
                            return "prélèvement" + Environment.NewLine + "automatique";
                        case "PayAllLabel":
                            return "Cash All-In" + Environment.NewLine + "-5%";
                        case "BirthDateLabel":
                            return "Date de naissance*";
                        case "chkMale":
                            return "Mâle";
                        case "lblEid":
                            return "Carte d'identité";
                        case "cmbSearchMember":
                            return "chercher";
                        case "CountryLabel":
                            return "Pays*";
                        case "FeMaleLabel":
                            return "Femme";
                        case "MaleLabel":
                            return "Homme";
                        case "LabelFreezeSubscription":
                            return "Geler l'abonnement";
                        case "LabelNewSubscription":
                            return "Nouvel abonnement";
                        case "TotalMemberLabel":
                            return "Nombre de membres";
                        case "CurrentPromoLabel":
                            return "Promotions en cours";
                        case "PeriodicCostLabel":
                            return "Paiement périodique";
                        case "PayNowLabel":
                            return "Payable maintenant";
                        case "TotalDiscountLabel":
                            return "Remis";
                        case "SubTotalLabel":
                            return "Sous-total";
                        case "TotalPriceLabel":
                            return "Total";
                        case "LabelBancontact":
                            return "Bancontact";
                        case "CofidisLabel":
                            return "Cofidis";
                        case "SaveButton":
                            return "Sauvegarde";
                        case "DoctorsNote":
                            return "Note de médecin";
                        case "DaysRemainingText":
                            return "jours de gel qui restent";
                        case "FamilyMemberLabel":
                            return "Insertion d'un membre lié:";
                        case "SubOptionsLabel":
                            return "Options";
                        case "OptionsPriceLabel":
                            return "Prix des options";
                        case "BasePriceLabel":
                            return "Prix de base";
                        case "lblError":
                            return "Veuillez insérer votre carte d'identité dans le lecteur de cartes.";
                        case "InstapLabel":
                            return "Coût d'entrée";
                        case "ExitLabel":
                            return "Sortir";
                        case "SaveLabel":
                            return "Garder";
                        case "btnAddClub":
                            return "Ajouter un club";
                        case "InfoLabel":
                            return "Info";
                        case "LabelUpgradeSubscription":
                            return "Améliorer abonnement";
                        case "CurrentOptionsLabel":
                            return "Options actuelles";
                        // "CurrentOptionsLabel" and "AvailableOptionsLabel" have cases in the NL
                        // and FR blocks. The EN block has no case for them, so an EN lookup of
                        // either key returns "Entry not found".
                        case "AvailableOptionsLabel":
                            return "Options disponibles";
                        case "btnOk":
                            return "D'accord";
                        case "btnCancel":
                            return "Annuler";
                        case "CancelButton":
                            return "Annuler";
                        case "SkipLabel":
                            return "Skip";
                        case "SignContract":
                            return "Signer le contrat";
                        case "MembershipAgreement":
                            return "Contrat d'adhésion et mandat SEPA";
                        case "ClubInformation":
                            return "Informations sur le club";
                        case "CreditorNumber":
                            return "Numéro du créancier";
                        case "Contact":
                            return "Contact";
                        case "Website":
                            return "Site web (seulement site web)";
                        case "SignMembershipAgreement":
                            return "Signer le contrat d'adhésion";
                        case "AcceptConditions":
                            return "J'accepte les conditions générales.";
                        case "AddNewMember":
                            return "Ajouter un nouveau membre";
                        case "SaveMember":
                            return "Enregistrer le membre";
                        case "SelectMembership":
                            return "Sélectionnez un nouvel abonnement et les options souhaitées, si disponibles.";
                        case "ConfigureMembership":
                            return "Configurer les détails de l'abonnement";
                        case "PaymentPlan":
                            return "Plan de paiement";
                        case "StartCurrentPeriod":
                            return "Début de la période actuelle";
                        case "EndCurrentPeriod":
                            return "Fin de la période actuelle";
                        case "CurrentPromo":
                            return "Promotion actuelle";
                        case "BasePrice":
                            return "Prix de base";
                        case "OptionPrice":
                            return "Prix des options";
                        case "Instapkost":
                            return "Instapkost";
                        case "ToBePaidNow":
                            return "À payer maintenant";
                        case "UpgradeMembership":
                            return "Mettre à niveau l'abonnement";
                        case "SelectOptionsUpgrade":
                            return "Sélectionnez les options que vous souhaitez mettre à niveau.";
                        case "ScanEID":
                            return "Scanner la e-ID";
                        case "TakePhotoParent":
                            return "Prenez une photo de la carte d'identité du parent/tuteur.";
                        case "UpgradeOrAddMembership":
                            return "Mettre à niveau ou ajouter un abonnement";
                        case "AddFreeMonthToMember":
                            return "Ajouter un mois gratuit au membre";
                        case "SearchMember":
                            return "Rechercher un membre";
                        case "Exit":
                            return "Sortie";
                        case "SearchByEmail":
                            return "Rechercher par e-mail";
                        case "SearchByMemberNumber":
                            return "Recherche par numéro de membre";
                    }
                    // Same miss path as in the NL block: falling out of the FR inner switch
                    // continues past the outer switch to the final "Entry not found".
                    break;
                case Language.EN:
                    switch (from)
                    {
                        case "SignatureButton":
                            return "Sign";
                        case "PictureButton":
                            return "Take picture";
                        case "BackLabel":
                            return "Back";
                        case "NextLabel":
                            return "Next";
                        case "NextLabelWithPromo":
                            return "Free Month + Free Starters Fee";
                        case "DoctorsNoteLabel":
                            // The apostrophe in this value is the typographic right single
                            // quotation mark, not the ASCII apostrophe. The string is returned
                            // exactly as written, so code that compares or searches the returned
                            // text must use the same character.
                            return "Doctor’s Note"; 
                        case "CalendarStartLabel":
                            return "From";
                        case "CalendarEndLabel":
                            return "To";
                        case "NewMemberLabel":
                            return "New Member";
                        case "ExistingMemberLabel":
                            return "Existing Member";
                        case "LanguageLabel":
                            return "Language";
                        case "FirstNameLabel":
                            return "First Name";
                        case "LastNameLabel":
                            return "Last";
                        case "StreetNameLabel":
                            return "Street + nr";
                        case "ZipCodeLabel":
                            return "Zip Code";
                        case "CityLabel":
                            return "City";
                        case "Country":
                            return "Country";
                        case "CountryBelgium":
                            return "Belgium";
                        case "CountryNetherlands":
                            return "Netherlands";
                        case "CountryFrance":
                            return "France";
                        case "PhoneLabel":
                            return "Phone Number";
                        case "LandlineLabel":
                            return "Landline";
                        case "EmailLabel":
                            return "Email";
                        case "AccountNbrLabel":
                            return "Account nbr.";
                        case "ClubsLabel":
                            return "Clubs";
                        case "SubscriptionsLabel":
                            return "Subscriptions";
                        case "OptionsLabel":
                            return "Options";
                        case "CashLabel":
                            return "Cash";
                        case "PayLaterLabel":
                            return "Payez plus tard";
                        case "OrLabel":
                            return "Or";
                        case "cmbBox":
                            return "Search...";
                        case "MemberIDLabel":
                            return "Member ID";
                        case "StartDateLabel":
                            return "Start Date";
                        case "StopDateLabel":
                            return "Stop Date";
                        case "NoticeLabel":
                            return "Notice Period";
                        case "EntryFeeLabel":
                            return "Entry Fee";
                        case "SubscriptionPriceLabel":
                            return "Subscription price";
                        case "DirectDebitLabel":
                            return "Direct debit";
                        case "PayAllLabel":
                            return "Cash All-In" + Environment.NewLine + "-5%";
                        case "BirthDateLabel":
                            return "Birth Date";
                        case "chkMale":
                            return "Male";
                        case "lblEid":
                            return "Identity card";
                        case "cmbSearchMember":
                            return "Search";
                        case "CountryLabel":
                            return "Country";
                        case "FeMaleLabel":
                            return "Female";
                        case "MaleLabel":
                            return "Male";
                        case "LabelFreezeSubscription":
                            return "Freeze Subscription";
                        case "LabelNewSubscription":
                            return "New subscription";
                        case "TotalMemberLabel":
                            return "Number of member";
                        case "CurrentPromoLabel":
                            return "Current promo";
                        case "PeriodicCostLabel":
                            return "Periodic payment";
                        case "PayNowLabel":
                            return "Payable now";
                        case "TotalDiscountLabel":
                            return "Total discount";
                        case "TotalPriceLabel":
                            return "Total";
                        case "LabelBancontact":
                            return "Bancontact";
                        case "CofidisLabel":
                            return "Cofidis";
                        case "SaveButton":
                            return "Save";
                        case "DoctorsNote":
                            return "Note from doktor";
                        case "DaysRemainingText":
                            return "days freeze remaining";
                        case "FamilyMemberLabel":
                            return "Insertion d'un membre lié:";
                        case "SubTotalLabel":
                            return "Subtotal";
                        case "SubOptionsLabel":
                            return "Options";
                        case "OptionsPriceLabel":
                            return "Price of options";
                        case "BasePriceLabel":
                            return "Base price";
                        case "lblError":
                            return "Please insert your Identity Card into the card reader.";
                        case "InstapLabel":
                            return "Entry fee";
                        case "ExitLabel":
                            return "Exit";
                        case "SaveLabel":
                            return "Save";
                        case "btnAddClub":
                            return "Add club";
                        case "InfoLabel":
                            return "Info";
                        case "LabelUpgradeSubscription":
                            return "Upgrade subscription";
                        case "btnOk":
                            return "Ok";
                        case "btnCancel":
                            return "Cancel";
                        case "CancelButton":
                            return "Cancel";
                        case "SkipLabel":
                            return "Skip";
                        case "SignContract":
                            return "Sign contract";
                        case "MembershipAgreement":
                            return "Membership agreement and SEPA-mandate";
                        case "ClubInformation":
                            return "Club information";
                        case "CreditorNumber":
                            return "Creditor number";
                        case "Contact":
                            return "Contact (only contact not available)";
                        case "Website":
                            return "Website (only website)";
                        case "SignMembershipAgreement":
                            return "Sign membership agreement";
                        case "AcceptConditions":
                            return "I accept the general conditions.";
                        case "AddNewMember":
                            return "Add a new member";
                        case "SaveMember":
                            return "Save member";
                        case "SelectMembership":
                            return "Select a new membership and the desired options, if available.";
                        case "ConfigureMembership":
                            return "Configure the details of the membership";
                        case "PaymentPlan":
                            return "Payment plan";
                        case "StartCurrentPeriod":
                            return "Start current period";
                        case "EndCurrentPeriod":
                            return "End current period";
                        case "CurrentPromo":
                            return "Current promo";
                        case "BasePrice":
                            return "Base price";
                        case "OptionPrice":
                            return "Option price";
                        case "Instapkost":
                            return "Instapkost";
                        case "ToBePaidNow":
                            return "To be paid now";
                        case "UpgradeMembership":
                            return "Upgrade membership";
                        case "SelectOptionsUpgrade":
                            return "Select the options that you would like to upgrade.";
                        case "ScanEID":
                            return "Scan e-ID";
                        case "TakePhotoParent":
                            return "Take a photograph of the parent/guardian's identity card.";
                        case "UpgradeOrAddMembership":
                            return "Upgrade or add membership";
                        case "AddFreeMonthToMember":
                            return "Add Free Month to Member";
                        case "SearchMember":
                            return "Search Member";
                        case "SearchByMemberNumber":
                            return "Search by Member Number";
                        case "SearchByEmail":
                            return "Search by Email";
                        case "Exit":
                            return "Exit";

                    }
                    // EN miss path: when no case matches, the inner switch ends and the break
                    // sends control to the final return.
                    break;
                // Only enum values outside NL, FR and EN arrive here. They are answered before
                // from is examined, so the same text comes back whatever key was asked for, even a
                // key that every block knows.
                default:
                    return "Language not found";
            }

            // This is the shared miss result for all three language blocks. It is an ordinary
            // string of the same type as a real translation, so a caller that shows the result
            // directly displays this text. A caller that must detect a miss has to compare against
            // this exact literal, or against "Language not found".
            return "Entry not found";
        }

        /// <summary>
        /// Returns longer messages, prompts and unit words. It has the same two-level shape and the
        /// same two miss strings as TranslateNow, but its table is separate, so one key can give
        /// different text here. For example, "Exit" with NL gives "Afsluiten" here but "Uitgang"
        /// from TranslateNow.
        /// </summary>
        public static string TranslateCodeBehind(string from, Language language)
        {
            // The language blocks here are ordered FR, NL, EN instead of NL, FR, EN. Case order in
            // a switch has no effect on which block runs.
            switch (language)
            {
                case Language.FR:
                    switch (from)
                    {
                        // The keys in this table partly overlap with those of TranslateNow
                        // ("lblEid", "Exit", "SignContract" and others), but each method looks
                        // them up independently. Editing a text in one method does not change the
                        // other.
                        case "AboSuccesfullyAdded":
                            return "Merci. Abo a été ajouté avec succès. Veuillez appuyer sur exit pour terminer.";
                        case "AgreeToTermsAndConditions":
                            return "J'accepte les termes et conditions.";
                        case "Always":
                            return "Toujours";
                        case "AmountToPay":
                            return "Montant à payer";
                        case "CheckTermsAndConditions":
                            return "Veuillez vérifier les termes et conditions.";
                        case "ChoosePaymentMethod":
                            return "Merci. Veuillez choisir le mode de paiement ci-dessous.";
                        // The two connection-error messages that follow are separate keys. The
                        // method does not inspect any failure itself, so the caller decides which
                        // key fits the situation.
                        case "TorvenoCannotConnectError":
                            return "Erreur: impossible de se connecter à TorveNo, veuillez en informer un employé";
                        case "ConnectionError":
                            return "Erreur: error connecter à TorveNo. Internet non disponible.";
                        case "Days":
                            return "Journées";
                        case "EIDMemberAlreadyFound":
                            return "Membre déjà trouvé à partir de cet EID";
                        case "EIDNoMemeberFound":
                            return "Aucun membre trouvé à partir de cet EID";
                        case "EntryFee":
                            return "frais d'entrée";
                        case "Error":
                            return "Erreur";
                        case "Exit":
                            return "Sortir";
                        case "FamilyMemeberNeedsEIDCard":
                            // The + joins run at call time because Environment.NewLine is not a
                            // compile-time constant, so the message comes back as two lines
                            // separated by the platform line break. The NL entry is built the same
                            // way, while the EN entry joins its two sentences with a space.
                            return "Les membres de la famille doivent s'abonner avec une carte EID." + Environment.NewLine +
                                "Veuillez prouver à un employé que vous êtes de la famille.";
                        case "FreezeSaved":
                            return "Le gel a été enregistré.";
                        case "GoToEmployeeToHandlePayment":
                            // This value ends in a word with no final punctuation, unlike most
                            // entries, so it reads as the start of a sentence. A caller can append
                            // text, for instance a payment method name, to complete it.
                            return "Veuillez vous adresser à un employé pour traiter le paiement avec";
                        case "MemberNotFound":
                            return "Membre introuvable";
                        // "Days", "Weeks", "Months" and "Years" are separate keys. Each returns
                        // one fixed plural word, whatever number the caller shows next to it.
                        case "Months":
                            return "Mois";
                        case "NoEIDCard":
                            return "Pas de carte EID";
                        case "NoMembersSelected":
                            return "Aucun membre sélectionné, faire un nouveau membre?";
                        case "PaymentStatus":
                            return "Paiement de statut";
                        case "PressNextHandlePayment":
                            return "Appuyez sur à côté du paiement.";
                        case "PressNextToConfirm":
                            return "Appuyez sur suivant pour confirmer.";
                        case "Signature":
                            return "Signature";
                        case "SignatureNotValid":
                            return "Signature non valide";
                        case "TimeoutBancontact":
                            return "Erreur: Timeout sur bancontact";
                        case "Until":
                            return "Jusqu'à ce que";
                        case "Weeks":
                            return "Semaines";
                        case "Years":
                            return "Ans";
                        case "YouHaveChosen":
                            return "Tu as choisi";
                        case "WaitingForPayment":
                            return "En attente de paiement...";
                        case "AreYouSureClose":
                            return "Vous êtes sûr de vouloir fermer?";
                        case "CancelConfirm":
                            return "Êtes-vous sûr de vouloir annuler la mise à niveau de l'abonnement?";
                        case "UpgradeConfirm":
                            return "Voulez-vous confirmer la mise à niveau??";
                        case "Confirmation":
                            return "Confirmation";
                        case "FreezeConfirm":
                            return "Voulez-vous vraiment geler votre abonnement?";
                        case "NeedSameAddress":
                            // The value ends with a colon and a space, so text concatenated after
                            // it follows directly without extra spacing.
                            return "Seuls les membres de la même adresse sont autorisés: ";
                        case "NoCountrySelected":
                            return "Veuillez sélectionner un pays.";
                        case "lblEid":
                            return "Carte d'identité";
                        // "tot" and "Until" are distinct keys. In FR, "tot" gives "jusqu'à" and
                        // "Until" gives "Jusqu'à ce que". The EN block has no "tot" case, so an EN
                        // lookup of "tot" returns "Entry not found".
                        case "tot":
                            return "jusqu'à";
                        case "ChoosePayment":
                            return "Merci. Veuillez choisir votre mode de paiement ci-dessous.";
                        case "SelectPaymentType":
                            return "Merci. Veuillez choisir votre mode de paiement.";
                        case "ContractEnd":
                            return "Fin du contrat";
                        case "BancontactTimeout":
                            // A three-part concatenation: the first sentence, the platform line
                            // break, then the instruction. The message is therefore shown on two
                            // lines.
                            return "Erreur : Bancontact a échoué," + Environment.NewLine + "veuillez vous rendre au réception pour compléter le paiement.";
                        case "Parent":
                            return "Gardien";
                        case "MemberWithEmailFound":
                            return "Cette e-mail est déjà utilisée. Voulez-vous utiliser ce membre?";
                        case "MemberWithEmailFoundHeader":
                            return "Email déjà utilisé.";
                        case "TakeStudentCardPicture":
                            return "Veuillez prendre une photo de votre carte d'étudiant.";
                        case "RefuseStudentID":
                            return "Carte d'étudiant non incluse.";
                        case "TakeParentEIDPicture":
                            return "Veuillez prendre une photo de la carte d'identité d'un tuteur.";
                        case "RefuseParentID":
                            return "Carte d'identité d'un tuteur non incluse.";
                        case "Updating":
                            return "Mise à jour... Veuillez patienter un moment." + Environment.NewLine + "L'application redémarre automatiquement.";
                        // "WRONGIBAN" and "NOIBAN" return the same sentence within each language
                        // block, so a user sees no difference between the two cases.
                        case "WRONGIBAN":
                            return "Veuillez entrer votre numéro de compte.";
                        case "NOIBAN":
                            return "Veuillez entrer votre numéro de compte.";
                        case "ErrorCreateContract":
                            // Built at call time from five pieces: three text parts separated by
                            // two platform line breaks. The message therefore spans three lines.
                            // The NL version below has the same three-line layout.
                            return "Erreur de création de contrat, veuillez réessayer." + Environment.NewLine + "Si le problème persiste, redémarrez l'appareil" + Environment.NewLine + "et envoyez un courriel à support@vendor.example.";
                        case "ErrorCreateSignature":
                            return "Erreur de création de signature, veuillez réessayer." + Environment.NewLine + "Si le problème persiste, redémarrez l'appareil" + Environment.NewLine + "et envoyez un courriel à support@vendor.example.";
                        case "PaymentSucceeded":
                            return "Paiement réussi, bienvenue à Parkside Gym.";
                        // From here on, the keys are whole Dutch phrases rather than identifiers.
                        // They are still matched by exact, case-sensitive equality, so a caller
                        // must pass the phrase with identical capitalisation, spacing and
                        // punctuation, including any question mark, or the lookup misses.
                        case "Zoek Lid":
                            return "Chercher";
                        case "Zoek op Email":
                            return "Chercher par Email";
                        case "Zoek op LidNummer":
                            return "Chercher par Nombre ID";
                        case "Voeg Gratis Maand aan Lid Toe":
                            return "Ajouter un mois a cette membre";
                        // A phrase key must match character for character. If a caller's wording
                        // changes, the case label must change in every language block that holds
                        // it, or that language returns "Entry not found".
                        case "Dit Lid heeft geen Geldig Abo, Wilt u een Abo aanmaken?":
                            return "Cette Membre n'as pas d'abo valable, voulez-vous ajouter un abo maintenant?";
                        case "Geen Maand Toevoegen, druk OK om te bevestigen, druk Cancel om toch een maand toe te kennen":
                            return "Anulation du mois, appuyer OK pour confirmer, appuyer Cancel pour quand même ajouter un mois";
                        case "Lid niet gevonden":
                            return "Membre pas trouvé";
                        case "Ongeldige Input":
                            return "Input Fausse";
                        case "Lid heeft een familie Abo Formule, Maand kan niet toegekend worden":
                            return "Cette Membre est partie d'une formule Famille, Mois pas Ajouté";
                        case "Lid is hetzelfde als het ingeschreven lid":
                            return "Cette membre est le même nombre qui a été inscrit tantôt.";
                        // In this method, the keys from "SignContract" to "TakePhotoParent" appear
                        // only in the FR block. The NL and EN blocks here have no case for them
                        // and return "Entry not found", while TranslateNow finds the same keys in
                        // all three languages.
                        case "SignContract":
                            return "Signer le contrat";
                        case "MembershipAgreement":
                            return "Contrat d'adhésion et mandat SEPA";
                        case "ClubInformation":
                            return "Informations sur le club";
                        case "CreditorNumber":
                            return "Numéro du créancier";
                        case "Contact":
                            return "Contact";
                        case "Website":
                            return "Site web (seulement site web)";
                        case "SignMembershipAgreement":
                            return "Signer le contrat d'adhésion";
                        case "AcceptConditions":
                            return "J'accepte les conditions générales.";
                        case "AddNewMember":
                            return "Ajouter un nouveau membre";
                        case "SaveMember":
                            return "Enregistrer le membre";
                        case "SelectMembership":
                            return "Sélectionnez un nouvel abonnement et les options souhaitées, si disponibles.";
                        case "ConfigureMembership":
                            return "Configurer les détails de l'abonnement";
                        case "PaymentPlan":
                            return "Plan de paiement";
                        case "StartCurrentPeriod":
                            return "Début de la période actuelle";
                        case "EndCurrentPeriod":
                            return "Fin de la période actuelle";
                        case "CurrentPromo":
                            return "Promotion actuelle";
                        case "BasePrice":
                            return "Prix de base";
                        case "OptionPrice":
                            return "Prix des options";
                        case "Instapkost":
                            return "Instapkost";
                        case "ToBePaidNow":
                            return "À payer maintenant";
                        case "UpgradeMembership":
                            return "Mettre à niveau l'abonnement";
                        case "SelectOptionsUpgrade":
                            return "Sélectionnez les options que vous souhaitez mettre à niveau.";
                        case "ScanEID":
                            return "Scanner la e-ID";
                        case "TakePhotoParent":
                            return "Prenez une photo de la carte d'identité du parent/tuteur.";
                    }
                    // FR miss: control leaves the outer switch and reaches the final "Entry not
                    // found".
                    break;
                case Language.NL:
                    switch (from)
                    {
                        case "AboSuccesfullyAdded":
                            return "Abo is toegevoegd. Druk op exit om af te ronden.";
                        case "AgreeToTermsAndConditions":
                            return "Ik aanvaard de voorwaarden.";
                            
                        case "Always":
                            return "Altijd";
                        case "AmountToPay":
                            return "Te betalen";
                        case "CheckTermsAndConditions":
                            return "Gelieve de voorwaarden aan te vinken.";
                        case "ChoosePaymentMethod":
                            return "Dank u. Kies hieronder uw betaalmethode.";
                        case "TorvenoCannotConnectError":
                            return "Fout: Kan geen verbinding maken met TorveNo, gelieve een medewerker te verwittigen.";
                        case "ConnectionError":
                            return "Fout: kan niet verbinden met TorveNo. Geen internet beschikbaar.";
                        case "Days":
                            return "Dagen";
                        case "EIDMemberAlreadyFound":
                            return "Lid reeds gevonden met deze EID.";
                        case "EIDNoMemeberFound":
                            return "Geen lid gevonden met deze EID.";
                        case "EntryFee":
                            return "Inschrijvingsgeld";
                        case "Error":
                            return "Fout";
                        case "Exit":
                            return "Afsluiten";
                        case "FamilyMemeberNeedsEIDCard":
                            // Same two-line construction as the FR entry. The + operators around
                            // Environment.NewLine are evaluated on every call, so the string is
                            // built each time the method runs.
                            return "Familieleden moeten inschrijven met een EID kaart." + Environment.NewLine +
                                "Toon aan een medewerker dat u familie bent.";
                        case "FreezeSaved":
                            return "Bevriezing is opgeslagen.";
                        case "GoToEmployeeToHandlePayment":
                            return "Gelieve naar een medewerker te gaan om de betaling af te handelen met";
                        case "MemberNotFound":
                            return "Lid niet gevonden";
                        case "Months":
                            return "Maanden";
                        case "NoEIDCard":
                            return "Geen EID kaart";
                        case "NoMembersSelected":
                            return "Geen lid geselecteerd, nieuw lid maken?";
                        case "PaymentStatus":
                            return "Betalingsstatus";
                        case "PressNextHandlePayment":
                            return "Druk op volgende om de betaling te doen.";
                        case "PressNextToConfirm":
                            return "Druk op volgende om te bevestigen.";
                        case "Signature":
                            return "Handtekening";
                        case "SignatureNotValid":
                            return "Handtekening niet geldig";
                        case "TimeoutBancontact":
                            return "Fout: Timeout op bancontact";
                        case "Until":
                            return "Tot";
                        case "Weeks":
                            return "Weken";
                        case "Years":
                            return "Jaren";
                        case "YouHaveChosen":
                            return "U heeft gekozen";
                        case "WaitingForPayment":
                            return "Wachten op betaling...";
                        case "AreYouSureClose":
                            return "Bent u zeker dat u wil afsluiten?";
                        case "CancelConfirm":
                            return "Bent u zeker dat u de upgrade van het abonnement wil annuleren?";
                        case "UpgradeConfirm":
                            return "Wilt u de upgrade bevestigen?";
                        case "Confirmation":
                            return "Bevestiging";
                        case "FreezeConfirm":
                            return "Bent u zeker dat u uw abonnement wil bevriezen?";
                        case "NeedSameAddress":
                            return "Enkel leden met hetzelfde adres zijn toegestaan: ";
                        case "NoCountrySelected":
                            return "Gelieve een land te selecteren.";
                        case "lblEid":
                            return "Identiteitskaart";
                        case "tot":
                            return "tot";
                        case "ChoosePayment":
                            // In NL, "ChoosePayment" and "ChoosePaymentMethod" return the same
                            // sentence, while in FR and EN their texts differ. Swapping one key
                            // for the other therefore changes the output only in FR and EN.
                            return "Dank u. Kies hieronder uw betaalmethode.";
                        case "SelectPaymentType":
                            return "Dank u. Kies uw betaalmethode.";
                        case "ContractEnd":
                            return "Contract einde";
                        case "BancontactTimeout":
                            return "Fout: Bancontact is mislukt," + Environment.NewLine + "gelieve naar de balie te gaan om de betaling af te ronden.";
                        case "Parent":
                            return "Ouder";
                        case "MemberWithEmailFound":
                            return "Dit e-mailadres is al in gebruik. Wilt u dit lid gebruiken?";
                        case "MemberWithEmailFoundHeader":
                            return "E-mailadres al in gebruik.";
                        case "TakeStudentCardPicture":
                            return "Neem een foto van uw studentenkaart.";
                        case "RefuseStudentID":
                            return "Studentenkaart niet inbegrepen.";
                        case "TakeParentEIDPicture":
                            return "Neem een foto van de identiteitskaart van een ouder/voogd.";
                        case "RefuseParentID":
                            return "Identiteitskaart van ouder/voogd niet inbegrepen.";
                        case "Updating":
                            // The update message is split with Environment.NewLine into the
                            // waiting line and a second line about the restart. The method only
                            // returns this text and takes no part in any update or restart.
                            return "Aan het updaten... Even geduld a.u.b." + Environment.NewLine + "De applicatie start automatisch opnieuw.";
                        case "WRONGIBAN":
                            return "Gelieve uw rekeningnummer in te voeren.";
                        case "NOIBAN":
                            return "Gelieve uw rekeningnummer in te voeren.";
                        case "ErrorCreateContract":
                            return "Fout bij het aanmaken van contract, probeer opnieuw." + Environment.NewLine + "Indien het probleem blijft, herstart het toestel" + Environment.NewLine + "en stuur een mail naar support@vendor.example.";
                        case "ErrorCreateSignature":
                            return "Fout bij het aanmaken van handtekening, probeer opnieuw." + Environment.NewLine + "Indien het probleem blijft, herstart het toestel" + Environment.NewLine + "en stuur een mail naar support@vendor.example.";
                        case "PaymentSucceeded":
                            return "Betaling gelukt, welkom bij Parkside Gym.";
                        case "Zoek Lid":
                            return "Zoek lid";
                        case "Zoek op Email":
                            return "Zoek op e-mailadres";
                        case "Zoek op LidNummer":
                            return "Zoek op lidnummer";
                        case "Voeg Gratis Maand aan Lid Toe":
                            return "Voeg een gratis maand toe aan dit lid";
                        case "Dit Lid heeft geen Geldig Abo, Wilt u een Abo aanmaken?":
                            return "Dit lid heeft geen geldig abo, wilt u nu een abo toevoegen?";
                        case "Geen Maand Toevoegen, druk OK om te bevestigen, druk Cancel om toch een maand toe te kennen":
                            return "Geen maand toegevoegd, druk OK om te bevestigen, druk Cancel om toch een maand toe te voegen";
                        case "Lid niet gevonden":
                            return "Lid niet gevonden";
                        case "Ongeldige Input":
                            return "Ongeldige input";
                        case "Lid heeft een familie Abo Formule, Maand kan niet toegekend worden":
                            return "Dit lid heeft een familie-abo formule, maand kan niet toegevoegd worden";
                        case "Lid is hetzelfde als het ingeschreven lid":
                            return "Dit lid is hetzelfde als het ingeschreven lid.";
                    }
                    // NL miss path, identical in effect to the FR one: the break reaches the final
                    // "Entry not found".
                    break;
                // The EN block's key set differs from FR and NL. It has no "tot" and none of the
                // Dutch phrase keys about families, invalid input or an unknown member. It alone
                // has "btn_Next", "btn_Add" and a phrase key asking for a member number.
                case Language.EN:
                    switch (from)
                    {
                        case "AboSuccesfullyAdded":
                            return "Thank you. Abo has been succesfully added. Please press exit to finish.";
                        case "AgreeToTermsAndConditions":
                            return "I agree to the terms and conditions.";
                        case "Always":
                            return "Always";
                        case "AmountToPay":
                            return "Amount to pay";
                        case "CheckTermsAndConditions":
                            return "Please check Terms and Conditions.";
                        case "ChoosePaymentMethod":
                            return "Thank you. Please choose how you want to pay below.";
                        // Callers use "TorvenoCannotConnectError", as in the FR and NL blocks; the
                        // shorter "TorvenoCannotConnect" is kept and gives the same message.
                        case "TorvenoCannotConnect":
                        case "TorvenoCannotConnectError":
                            return "Error: Cannot connect to TorveNo, Please notify an employee";
                        case "ConnectionError":
                            return "Error: Cannot connect to TorveNo, Internetproblem";
                        case "Days":
                            return "Days";
                        case "EIDMemberAlreadyFound":
                            return "Already member found from this EID, member_id";
                        case "EIDNoMemeberFound":
                            return "No member found from this EID";
                        case "EntryFee":
                            return "entry fee";
                        case "Error":
                            return "Error";
                        case "Exit":
                            return "Exit";
                        case "FamilyMemeberNeedsEIDCard":
                            // Unlike FR and NL, the EN entry joins its two sentences with a space
                            // instead of Environment.NewLine. Both operands of + are therefore
                            // compile-time constants, and the compiler folds them into one literal
                            // that displays on a single line.
                            return "Family members need to subscribe with an EID card." +
                                " Please prove to an employee that you are family.";
                        case "FreezeSaved":
                            return "Freeze has been saved.";
                        case "GoToEmployeeToHandlePayment":
                            return "Please go to an employee to handle the payment with";
                        case "MemberNotFound":
                            return "Member not found";
                        case "Months":
                            return "Months";
                        case "NoEIDCard":
                            return "No EID card";
                        case "NoMembersSelected":
                            return "No members selected, make new member?";
                        case "PaymentStatus":
                            return "Status payment";
                        case "PressNextHandlePayment":
                            return "Press next to handel payment.";
                        case "PressNextToConfirm":
                            return "Press next to confirm.";
                        case "Signature":
                            return "Signature";
                        case "SignatureNotValid":
                            return "Signature not valid";
                        case "TimeoutBancontact":
                            return "Error: Timeout on bancontact";
                        case "Until":
                            return "Until";
                        case "Weeks":
                            return "Weeks";
                        case "Years":
                            return "Years";
                        case "YouHaveChosen":
                            return "You have chosen";
                        case "WaitingForPayment":
                            return "Waiting for Payment...";
                        case "AreYouSureClose":
                            return "Are you sure you want to close?";
                        case "CancelConfirm":
                            return "Are you sure you want to cancel subscription upgrade?";
                        case "UpgradeConfirm":
                            return "Do you want to confirm the upgrade?";
                        case "Confirmation":
                            return "Confirmation";
                        case "FreezeConfirm":
                            return "Are you sure you want to freeze your subscription?";
                        case "NeedSameAddress":
                            return "Only members of the same address allowed: ";
                        case "NoCountrySelected":
                            return "Please select a country.";
                        case "lblEid":
                                return "Identity card";
                        case "Parent":
                                return "Guardian";
                        case "MemberWithEmailFound":
                            return "This email is already in use. Would you like to use this member?";
                        case "MemberWithEmailFoundHeader":
                            return "Email already in use.";
                        case "TakeStudentCardPicture":
                            return "Please take a picture of your student ID.";
                        case "RefuseStudentID":
                            return "Student card not with.";
                        case "Updating":
                            return "Updating... Please wait a moment." + Environment.NewLine + "The application will restart automatically.";
                        case "WRONGIBAN":
                            return "Please enter your account number.";
                        case "NOIBAN":
                            return "Please enter your account number.";
                        case "ChoosePayment":
                            // "ChoosePayment", "ChoosePaymentMethod" and "SelectPaymentType" are
                            // three separate keys, and in EN each returns its own sentence. The
                            // wording shown depends on which key the caller uses.
                            return "Thank you for your time. Please select your payment method below.";
                        case "SelectPaymentType":
                            return "Thank you for your interest. Please select your payment method.";
                        // "ErrorCreateContract" returns the contract-error text in English, and
                        // "ContractEnd" returns its own label.
                        case "ContractEnd":
                            return "Contract end";
                        case "ErrorCreateContract":
                            // The EN contract-error message contains one Environment.NewLine, so
                            // it spans two lines, where the FR and NL versions use two breaks and
                            // span three. The signature-error message below has the same two-line
                            // layout.
                            return "Error creating contract, please try again." + Environment.NewLine + "If the problem persists reboot the device and email to support@vendor.example.";
                        case "ErrorCreateSignature":
                            return "Error signing, please try again." + Environment.NewLine + "If the problem persists reboot the device and email to support@vendor.example.";
                        case "TakeParentEIDPicture":
                            return "Please include a picture of a guardian's ID card.";
                        case "RefuseParentID":
                            return "Gardian's ID card not with.";
                        case "PaymentSucceeded":
                            return "Payment successful, welcome to Parkside Gym.";
                        // This phrase key exists only in the EN block. With NL or FR, the same key
                        // returns "Entry not found".
                        case "Geef Lidnummer in Om Gratis Maand toe te voegen":
                            return "Type in MemberID to add a free month";
                        // "btn_Next" and "btn_Add" are also EN-only keys in this method, so NL and
                        // FR lookups of them are misses.
                        case "btn_Next":
                            return "Zoek Lid";
                        case "btn_Add":
                            return "Add month";
                        case "Zoek Lid":
                            return "Search";
                        case "Zoek op Email":
                            return "Search by Email";
                        case "Zoek op LidNummer":
                            return "Search By MemberID";
                        case "Voeg Gratis Maand aan Lid Toe":
                            return "Add Free Month";

                    }
                    // EN miss path: the break reaches the final "Entry not found".
                    break;
                // Reached only for enum values outside FR, NL and EN; the key is never examined.
                default:
                    return "Language not found";
            }
            // Both miss strings are the same literals that TranslateNow uses, so one comparison
            // recognises a miss from either method.
            return "Entry not found";
        }

        /// <summary>
        /// Returns an HTML fragment, mostly a heading and a bullet list, for one of seven
        /// upper-case keys in the given language. In FR and NL the inner switch ends in a default
        /// returning an empty string, so an unknown or null key yields "". The EN block has no
        /// default and yields "Entry not found". For example, "vip" in lower case returns "" for FR
        /// but "Entry not found" for EN.
        /// </summary>
        public static string TranslateCustom(string from, Language language)
        {
            // Every return in this method is a complete fragment taken from a verbatim string
            // literal. Nothing is escaped or filled in at call time, so a given key and language
            // always give the same text.
            switch (language)
            {
                case Language.FR:
                    switch (from)
                    {
                        // Verbatim strings (@"...") keep every line break and leading space
                        // between the quotes, so the returned HTML contains the newlines and
                        // indentation written in the source. A doubled quote inside stands for one
                        // quote character, which is how the style attribute values get their
                        // quotes.
                        case "DAYTIME":
                            return @"<h3>DAYTIME</h3>
<ul style=""list-style-type: disc; "">
    <li>1 an fitness limité<ul>
            <li>Semaine: jusqu’à 16h</li>
            <li>Weekend: illimité</li>
        </ul>
    </li>
</ul>";
                        case "ANYTIME":
                            return @"<h3>ANYTIME</h3>
<ul style=""list-style-type: disc; "">
    <li>1 an fitness illimité</li>
    <li>7 jours par semaine</li>
</ul>";
                        // Here the nested list is an ol whose list-style-type is set to circle, so
                        // it shows circle bullets rather than numbers. The inline margin-left of
                        // 62px indents it. GX uses the same nested markup, and DAYTIME nests a
                        // plain ul instead.
                        case "GROUPCLASSES":
                            return @"<h3>GROUPCLASSES</h3>
<ul style=""list-style-type: disc; "">
    <li>1 an fitness illimité</li>
    <li>7 jours par semaine</li>
    <li>Cours collectif en LIVE<ol style=""list-style-type: circle;margin-left:62px;"">
            <li>Les dernières tendances avec des instructeurs qualifiés</li>
        </ol>
    </li>
</ul>";
                        case "FLEX":
                            // The price in the FLEX text is part of the literal. Changing it means
                            // editing this string in each language block, since the NL and EN
                            // fragments carry their own copies.
                            return @"<h3>FLEX</h3>
<ul style=""list-style-type: disc; "">
    <li>Annulez votre abonnement quand vous le souhaitez pour 9 euro par tranche de 4 semaines.</li>
</ul>";
                        // The VIP list items are the same in all three blocks. Only the FR and NL
                        // versions add the h3 heading in front of the list.
                        case "VIP":
                            return @"<h3>VIP</h3>
<ul style=""list-style-type: disc; "">
    <li>Early booking</li>
    <li>Yanga sportswater</li>
    <li>Tanita bodyscan</li>
</ul>";
                        case "GX":
                            return @"<h3>GX</h3>
<ul style=""list-style-type: disc; "">
    <li>Cours collectif en LIVE<ol style=""list-style-type: circle;margin-left:62px;"">
            <li>Les dernières tendances avec des instructeurs qualifiés</li>
        </ol>
    </li>
</ul>";
                        // DUO is a single-level list, like ANYTIME, FLEX and VIP. Only DAYTIME,
                        // GROUPCLASSES and GX nest a second list inside an item.
                        case "DUO":
                            return @"<h3>DUO</h3>
<ul style=""list-style-type: disc; "">
    <li>Une deuxième carte de membre pour les personnes domiciliées à la même adresse.</li>
</ul>";
                        // Any other key ends here with an empty string, including null or one of
                        // the seven keys in different case. A caller that renders the result shows
                        // nothing rather than an error text.
                        default:
                            return "";
                    }
                // No break is needed before this case. The FR inner switch has a default, so every
                // path through it returns and the end of the FR section is unreachable, which
                // meets C#'s rule against falling through to the next case. The NL section below
                // works the same way.
                case Language.NL:
                    switch (from)
                    {
                        case "DAYTIME":
                            return @"<h3>DAYTIME</h3>
<ul style=""list-style-type: disc; "">
    <li>1 jaar beperkt fitnessen<ul>
            <li>Tijdens de week: tot 16u </li>
            <li>In het weekend: onbeperkt </li>
        </ul>
    </li>
</ul>";
                        case "ANYTIME":
                            return @"<h3>ANYTIME</h3>
<ul style=""list-style-type: disc; "">
    <li>1 jaar onbeperkt fitnessen</li>
    <li>7 dagen op 7</li>
</ul>";
                        case "GROUPCLASSES":
                            return @"<h3>GROUPCLASSES</h3>
<ul style=""list-style-type: disc; "">
    <li>1 jaar onbeperkt fitnessen</li>
    <li>7 dagen op 7</li>
    <li>LIVE groepslessen<ol style=""list-style-type: circle;margin-left:62px;"">
            <li>De nieuwste fitnesstrends met opgeleide lesgevers</li>
        </ol>
    </li>
</ul>";
                        case "FLEX":
                            return @"<h3>FLEX</h3>
<ul style=""list-style-type: disc; "">
    <li>Zeg je abonnement op wanneer jij dat wilt voor 9 euro per 4 weken.</li>
</ul>";
                        case "VIP":
                            return @"<h3>VIP</h3>
<ul style=""list-style-type: disc; "">
    <li>Early booking</li>
    <li>Yanga sportswater</li>
    <li>Tanita bodyscan</li>
</ul>";
                        // &nbsp; is an HTML entity for a non-breaking space. It stays literal in
                        // the string and only becomes a space when rendered.
                        case "GX":
                            return @"<h3>GX</h3>
<ul style=""list-style-type: disc; "">
    <li>LIVE groepslessen&nbsp;<ol style=""list-style-type: circle;margin-left:62px;"">
            <li>De nieuwste fitnesstrends met opgeleide lesgevers</li>
        </ol>
    </li>
</ul>";
                        case "DUO":
                            return @"<h3>DUO</h3>
<ul style=""list-style-type: disc; "">
    <li>Een tweede lidkaart voor personen die op hetzelfde adres gedomicilieerd zijn.</li>
</ul>";
                        // NL, like FR, turns any unknown or null key into an empty string, and
                        // this return also ends the NL section without a break.
                        default:
                            return "";
                    }
                // The EN inner switch has no default, so a key outside the seven falls through to
                // the break below and the method returns "Entry not found" instead of "". A caller
                // that treats an empty result as "no description" gets visible text for EN.
                case Language.EN:
                    switch (from)
                    {
                        case "DAYTIME":
                            // Of the EN fragments, only GX starts with an h3 heading. The others
                            // begin directly with the list, so an EN description renders without a
                            // title unless the caller adds one.
                            return @"<ul style=""list-style-type: disc; "">
    <li> 1 jaar beperkt fitnessen<ul>
            <li> Tijdens de week: tot 16u </li>
            <li> In het weekend: onbeperkt </li>
        </ul>
    </li>
</ul>";
                        case "ANYTIME":
                            return @"<ul style=""list-style-type: disc; "">
    <li>1 jaar onbeperkt fitnessen&nbsp;</li>
    <li>7 dagen op 7</li>
</ul>";
                        case "GROUPCLASSES":
                            return @"<ul style=""list-style-type: disc; "">
    <li>1 jaar onbeperkt fitnessen&nbsp;</li>
    <li>7 dagen op 7</li>
    <li>LIVE groepslessen&nbsp;<ol style=""list-style-type: circle;margin-left:62px;"">
            <li>De nieuwste fitnesstrends met opgeleide lesgevers</li>
        </ol>
    </li>
</ul>";
                        case "FLEX":
                            // This fragment holds the euro sign as a literal character rather than
                            // an HTML entity. Like the accented letters elsewhere, it depends on
                            // the source file encoding being read correctly; once compiled it is
                            // an ordinary character in a .NET string.
                            return @"<ul style=""list-style-type: disc; "">
    <li>Zeg je abonnement op wanneer jij dat wilt voor €9 per 4 weken.</li>
</ul>";
                        case "VIP":
                            return @"<ul style=""list-style-type: disc; "">
    <li>Early booking</li>
    <li>Yanga sportswater</li>
    <li>Tanita bodyscan</li>
</ul>";
                        // GX is the one EN fragment that carries the h3 heading, so of the EN
                        // results only this one renders with a title.
                        case "GX":
                            return @"<h3>GX</h3>
<ul style=""list-style-type: disc; "">
    <li>LIVE groepslessen&nbsp;<ol style=""list-style-type: circle;margin-left:62px;"">
            <li>De nieuwste fitnesstrends met opgeleide lesgevers</li>
        </ol>
    </li>
</ul>";
                        case "DUO":
                            return @"<ul style=""list-style-type: disc; "">
    <li>Een tweede lidkaart voor personen die op hetzelfde adres gedomicilieerd zijn.</li>
</ul>";
                    }
                    // Reached when the EN inner switch finds no key. Leaving the outer switch
                    // leads to "Entry not found".
                    break;
                // Enum values other than FR, NL and EN get this text for any key, valid or not.
                default:
                    return "Language not found";
            }
            // Only the EN block can reach this line, since the FR and NL blocks return from their
            // own default cases.
            return "Entry not found";
        }
    }
}
