/*
 * Dialog that creates a new sale record pointing back to a given sale as its referrer. `Ask`
 * refuses null input, shows the dialog modally and returns `Added`. `Save` requires a first name,
 * maps the gender radio buttons, creates the record through `SaleSaleFactory.Add`, sets
 * `ReferralId` to the source sale's id and persists it with `Update`. Only after all of that does
 * it set `Added` and close; any exception shows a warning and keeps the dialog open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;

namespace TorveNo
{
    // Deelvenster doorverwijzing: legt een nieuw verkoopmodel aan dat naar dit lid als
    // doorverwijzer verwijst, en geeft het toegevoegde model terug.
    public sealed class SalesAddReferralWindow : CardWindow
    {
        private readonly ConnectedUser _user;
        /// <summary>
        /// The referring sale; its id becomes the new record's `ReferralId`, and its `OwnerId` is
        /// reused when positive.
        /// </summary>
        private readonly Sale          _sale;
        private readonly TextBox       _firstName = new TextBox { Width = 230, HorizontalAlignment = HorizontalAlignment.Left, MaxLength = 50 };
        /// <summary>
        /// Both radio buttons share one `GroupName`, so checking one unchecks the other. Neither
        /// starts checked, which maps to `GenderType.Unknown`.
        /// </summary>
        private readonly RadioButton   _male   = new RadioButton { GroupName = "SalesAddReferralGender", Margin = new Thickness(14, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
        private readonly RadioButton   _female = new RadioButton { GroupName = "SalesAddReferralGender", Margin = new Thickness(10, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
        private readonly TextBox       _lastName = new TextBox { Width = 230, HorizontalAlignment = HorizontalAlignment.Left, MaxLength = 50 };
        private readonly TextBox       _mobile = new TextBox { Width = 230, HorizontalAlignment = HorizontalAlignment.Left, MaxLength = 50 };
        private readonly TextBox       _email = new TextBox { Width = 230, HorizontalAlignment = HorizontalAlignment.Left, MaxLength = 100 };
        private readonly TextBox       _remarks = new TextBox { Height = 90, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };

        public Sale Added { get; private set; }

        /// <summary>
        /// The title is the referral label, the subtitle is the source sale's full name, and an
        /// icon is passed to the base card window.
        /// </summary>
        private SalesAddReferralWindow(Window aOwner, ConnectedUser aUser, Sale aSale) : base(aOwner, T.Or("lblreferral", "Doorverwijzing"), aSale?.FullName,
            CardWindow.Png("Sales/people.png"), 40, 40, 560)
        {
            _user = aUser;
            _sale = aSale;

            foreach (TextBox t in new[] { _firstName, _lastName, _mobile, _email })
                t.SetResourceReference(StyleProperty, "ExeTextBox");
            _remarks.SetResourceReference(StyleProperty, "ExeTextArea");
            _male.Content = T.Or("chkMale", "Man");
            _female.Content = T.Or("chkFemale", "Vrouw");

            StackPanel panel = new StackPanel();
            StackPanel gender = new StackPanel { Orientation = Orientation.Horizontal };
            gender.Children.Add(_firstName);
            gender.Children.Add(_male);
            gender.Children.Add(_female);
            panel.Children.Add(Row(T.Or("lblFirstName2", "Voornaam"), gender, 120, 0));
            panel.Children.Add(Row(T.Or("lblName", "Naam"), _lastName, 120, 0));
            panel.Children.Add(Row(T.Or("lblMobile", "GSM"), _mobile, 120, 0));
            panel.Children.Add(Row(T.Or("lblEmail", "E-Mail"), _email, 120, 0));
            panel.Children.Add(Row(T.Or("lblNote", "Notitie"), _remarks, 120, 0));
            Body = panel;

            // `Save` sets `Tag` to true when the first name is missing, and any typing clears that
            // marker again.
            _firstName.TextChanged += (s, e) => _firstName.Tag = null;

            StackPanel footer = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right,
                                                 Margin = new Thickness(0, 12, 0, 0) };
            footer.Children.Add(DialogButton(T.Or("btnSaveAndClose", "Opslaan en sluiten"), (s, e) => Save(), true));
            Footer = footer;

            // The focus is set after `Loaded` because focusing before the window exists would have
            // no effect.
            Loaded += (s, e) => _firstName.Focus();
        }

        /// <summary>Vraag het nieuwe model voor bij dit lid. Geeft het aangemaakte model terug (null als
        /// er niets is aangemaakt).</summary>
        public static Sale Ask(Window aOwner, ConnectedUser aUser, Sale aSale)
        {
            // Returns null without opening a window when the user or the source sale is missing.
            if (aUser == null || aSale == null) return null;
            SalesAddReferralWindow w = new SalesAddReferralWindow(aOwner, aUser, aSale);
            w.ShowDialog();
            // `Added` stays null unless `Save` completed, for example when the dialog was closed
            // with the title bar.
            return w.Added;
        }

        // ---------------------------------------------------------------- opslaan

        private void Save()
        {
            // Only the first name is required; whitespace-only input counts as empty and marks the
            // field.
            if (_firstName.Text.Trim().Length == 0)
            {
                _firstName.Tag = true;
                MessageDialog.Warn(this, T.Get("msgNotAllFieldsFilledIn"));
                _firstName.Focus();
                return;
            }
            // A checked `_male` wins over `_female`; with neither checked the result is `Unknown`.
            GenderType gender = _male.IsChecked   == true ? GenderType.Male
                              : _female.IsChecked == true ? GenderType.Female
                                                          : GenderType.Unknown;
            try
            {
                // The birth date is fixed at 1900-01-01 and the unused fields are passed as empty
                // strings. The owner is the source sale's `OwnerId` when positive, otherwise the
                // current club id, otherwise 1. For example, `OwnerId` 0 with no current club
                // gives owner 1.
                Sale verkoopmodel = _user.SaleSaleFactory.Add(_firstName.Text.Trim(), _lastName.Text.Trim(), string.Empty, string.Empty, string.Empty,
                    new DateTime(1900, 1, 1), string.Empty, _mobile.Text.Trim(), _email.Text.Trim(), gender,
                    _sale.OwnerId > 0 ? _sale.OwnerId : (_user.CurrentClub?.Id ?? 1),
                    _user.CurrentEmployee?.FullName ?? string.Empty, _remarks.Text, string.Empty, _user.Steps.GetBegin(),
                    false, "", "", null, "", "");
                // The referral link is set after creation, so `Update` is needed to persist it.
                // `Added` is assigned only once `Update` returns.
                verkoopmodel.ReferralId = _sale.Id;
                verkoopmodel.Update(_user.CurrentEmployee?.FullName ?? string.Empty);
                Added = verkoopmodel;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("doorverwijzing: " + ex, "Sales");
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            // The dialog closes only on success; after an error it stays open with the entered
            // values.
            Close();
        }
    }
}
