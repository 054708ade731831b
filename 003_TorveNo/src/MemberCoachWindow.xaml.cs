/*
 * Edits a member's height in centimetres and body type in a dialog built entirely in code on top
 * of ConfigWindow. Open checks its arguments, decodes the member photo, passes in the current
 * values and shows the window modally. It returns true only when Save has stored the changes. Save
 * is reached both from the Save button and from ConfigWindow's SaveRequested event, and it rejects
 * heights outside 50–240 before writing anything. The height box's error state is turned on by a
 * failed Save and cleared by the TextChanged handler on any edit.
 */
using System;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace TorveNo
{
    /// <summary>
    /// Lengte + bodytype van een lid. Een nieuwe lengte herberekent de
    /// BMI van de testen van dat lid.
    /// </summary>
    internal sealed class MemberCoachWindow : ConfigWindow
    {
        private readonly ConnectedUser _user;
        private readonly Member _member;

        /// <summary>
        /// MaxLength 3 together with the digit-only input filter keeps typed values at 999 or
        /// below; the 50–240 range itself is only enforced in Save.
        /// </summary>
        private readonly TextBox _length = new TextBox
        {
            Width = 120,
            MaxLength = 3,
            HorizontalAlignment = HorizontalAlignment.Left,
        };
        private readonly RadioButton _normal = new RadioButton { GroupName = "bodytype" };
        private readonly RadioButton _athletic = new RadioButton { GroupName = "bodytype" };
        private readonly TextBlock _lengthError = new TextBlock
        {
            TextWrapping = TextWrapping.Wrap,
            FontSize = 12,
            Margin = new Thickness(0, 4, 0, 0),
            Visibility = Visibility.Collapsed,
        };

        public static bool Open(Window aOwner, ConnectedUser aUser, Member aMember)
        {
            // Without a user or a member there is nothing to edit, and the caller gets false just
            // as if the dialog had been cancelled.
            if (aUser == null || aMember == null) return false;
            ImageSource photo = null;
            // The photo is optional, so a failed decode leaves the header without a picture
            // instead of stopping the dialog from opening.
            try { if (aMember.HasImage) photo = CheckInIcons.FromBytes(aMember.ImageRaw); } catch { }
            // Falls back to the active owner window when none is passed, which lets the dialog
            // centre on it further down.
            var wnd = new MemberCoachWindow(aOwner ?? MemberExtrasUi.ActiveOwner(), aUser, aMember,
                aMember.FullName, aMember.MemberId, photo, aMember.Length, aMember.Athletic);
            return wnd.ShowDialog() == true;
        }

        private MemberCoachWindow(Window aOwner, ConnectedUser aUser, Member aMember, string aName, int aMemberId,
            ImageSource aPhoto, int aLength, bool aAthletic)
        {
            _user = aUser;
            _member = aMember;
            Owner = aOwner;
            Title = MemberHeader.WindowTitle(T.Or("lblbodycomposition", "Lichaamssamenstelling"), aName);
            Width = 480;
            Height = 470;
            MinWidth = 420;
            MinHeight = 400;
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            try { Icon = MemberExtrasUi.Png("MemberExtras/Personal_information.png"); } catch { }

            CommandBar = BuildCommandBar();

            var content = new StackPanel();
            content.Children.Add(new MemberHeader
            {
                FullName = aName,
                MemberId = aMemberId,
                Photo = aPhoto,
                Margin = new Thickness(0, 0, 0, 12),
            });
            content.Children.Add(Muted(T.Or("lblCoachModuleNeeds", "Nodig voor de coachmodule."), new Thickness(0, 0, 0, 0)));

            content.Children.Add(Label(T.Or("lbllength", "Lengte")));
            _length.Style = UnitBoxStyle();
            _length.Tag = "cm";
            AutomationProperties.SetAutomationId(_length, "txtLength");
            // Rejects any typed text that contains a non-digit; Save still parses and range-checks
            // whatever ends up in the box.
            _length.PreviewTextInput += (s, e) => e.Handled = !e.Text.All(char.IsDigit);
            // Any edit hides the error that a failed Save showed.
            _length.TextChanged += (s, e) => ShowLengthError(false);
            // The stored value is clamped to 0–240 for display: 255 shows as 240 and a negative
            // value as 0, and Save keeps rejecting 0 until a valid height is entered.
            _length.Text = Math.Max(0, Math.Min(240, aLength)).ToString();
            content.Children.Add(_length);
            _lengthError.Text = T.Or("msgLengthRange", "Geef een lengte tussen 50 en 240 cm.");
            _lengthError.SetResourceReference(TextBlock.ForegroundProperty, "ChipRedText");
            content.Children.Add(_lengthError);
            content.Children.Add(Muted(T.Or("lblLengthHelp",
                "50 – 240 cm · een nieuwe lengte herberekent de BMI van de testen."),
                new Thickness(0, 6, 0, 0)));

            content.Children.Add(Label(T.Or("lblbodytype", "Bodytype")));
            var segments = new Border();
            segments.SetResourceReference(StyleProperty, "CompactSegments");
            var seg = new StackPanel { Orientation = Orientation.Horizontal };
            _normal.Content = T.Or("lblBodyNormal", "Normaal");
            _athletic.Content = T.Or("lblBodyAthletic", "Atletisch");
            foreach (var rb in new[] { _normal, _athletic })
            {
                rb.SetResourceReference(StyleProperty, "CompactSegment");
                rb.Height = 28;
                rb.FontSize = 12.667;
                seg.Children.Add(rb);
            }
            AutomationProperties.SetAutomationId(_normal, "segNormal");
            AutomationProperties.SetAutomationId(_athletic, "segAthletic");
            segments.Child = seg;
            content.Children.Add(segments);
            (aAthletic ? _athletic : _normal).IsChecked = true;

            // The content supplies its own ScrollViewer; disabling horizontal scrolling makes the
            // muted help texts wrap to the window width instead of widening it.
            ContentScrolls = false;
            Content = new ScrollViewer
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                Focusable = false,
                Content = content,
            };

            // ConfigWindow's SaveRequested runs the same Save as the button, so both paths go
            // through the same validation.
            SaveRequested += Save;
            // Escape closes the window without setting DialogResult, so Open returns false.
            PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };
            // Focusing and selecting the height on load means the first typed digits replace the
            // current value.
            Loaded += (s, e) => { _length.Focus(); _length.SelectAll(); };
        }

        private UIElement BuildCommandBar()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            var save = new Button { Content = new TextBlock { Text = T.Or("btnSave", "Opslaan") }, ToolTip = "Ctrl+S" };
            save.SetResourceReference(StyleProperty, "ConfigPrimary");
            AutomationProperties.SetAutomationId(save, "btnSave");
            save.Click += (s, e) => Save();
            panel.Children.Add(save);
            // IsCancel also triggers this button on Escape; closing without a DialogResult makes
            // Open return false.
            var cancel = new Button { Content = new TextBlock { Text = T.Or("btnCancel", "Annuleren") }, IsCancel = true };
            cancel.SetResourceReference(StyleProperty, "ConfigButton");
            AutomationProperties.SetAutomationId(cancel, "btnCancel");
            cancel.Click += (s, e) => Close();
            panel.Children.Add(cancel);
            return panel;
        }

        /// Tekstvak met de eenheid uit Tag rechts in het veld.
        internal static Style UnitBoxStyle()
        {
            // The template docks the Tag text (for example "cm") on the right and lets the content
            // host fill the rest. The host must be named PART_ContentHost for the TextBox to
            // render and edit its text. Keyboard focus recolours the border, and a disabled box
            // switches to muted colours.
            const string xaml =
                "<Style TargetType='TextBox' xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' " +
                                            "xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>" +
                  "<Setter Property='Template'><Setter.Value>" +
                    "<ControlTemplate TargetType='TextBox'>" +
                      "<Border x:Name='b' Background='{TemplateBinding Background}' BorderBrush='{TemplateBinding BorderBrush}' " +
                              "BorderThickness='{TemplateBinding BorderThickness}' CornerRadius='3'>" +
                        "<DockPanel>" +
                          "<TextBlock DockPanel.Dock='Right' Text='{TemplateBinding Tag}' FontSize='12' " +
                                     "Foreground='{DynamicResource Text3}' VerticalAlignment='Center' Margin='4,0,8,0' />" +
                          "<ScrollViewer x:Name='PART_ContentHost' Margin='3,0,0,0' VerticalAlignment='Center' Focusable='False' />" +
                        "</DockPanel>" +
                      "</Border>" +
                      "<ControlTemplate.Triggers>" +
                        "<Trigger Property='IsKeyboardFocused' Value='True'>" +
                          "<Setter TargetName='b' Property='BorderBrush' Value='{DynamicResource ExeFieldFocus}' />" +
                        "</Trigger>" +
                        "<Trigger Property='IsEnabled' Value='False'>" +
                          "<Setter Property='Background' Value='{DynamicResource CardGridHeader}' />" +
                          "<Setter Property='Foreground' Value='{DynamicResource CardGridMuted}' />" +
                        "</Trigger>" +
                      "</ControlTemplate.Triggers>" +
                    "</ControlTemplate>" +
                  "</Setter.Value></Setter>" +
                "</Style>";
            // Each call parses a fresh Style, so BasedOn can still be assigned here; a Style that
            // is already in use is sealed and can no longer be changed.
            var style = (Style)XamlReader.Parse(xaml);
            // Inherits the ConfigNumber setters when that resource exists; otherwise BasedOn stays
            // null and only this template applies.
            style.BasedOn = Application.Current?.TryFindResource("ConfigNumber") as Style;
            return style;
        }

        private static TextBlock Label(string aText) => new TextBlock
        {
            Text = aText,
            FontSize = 12.667,
            FontWeight = FontWeights.SemiBold,
            Margin = new Thickness(0, 14, 0, 6),
        };

        private static TextBlock Muted(string aText, Thickness aMargin)
        {
            var text = new TextBlock { Text = aText, FontSize = 12.5, TextWrapping = TextWrapping.Wrap, Margin = aMargin };
            text.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            return text;
        }

        /// <summary>
        /// ClearValue drops the local red brush, so the border falls back to whatever the style
        /// supplies instead of a fixed colour.
        /// </summary>
        private void ShowLengthError(bool aShow)
        {
            _lengthError.Visibility = aShow ? Visibility.Visible : Visibility.Collapsed;
            if (aShow) _length.SetResourceReference(Control.BorderBrushProperty, "ChipRedText");
            else _length.ClearValue(Control.BorderBrushProperty);
        }

        private void Save()
        {
            // A failed parse leaves length at 0, so empty or non-numeric text falls through to the
            // range error. For example, "" gives 0 and shows the error, while "175" passes.
            int.TryParse((_length.Text ?? string.Empty).Trim(), out int length);
            if (length < 50 || length > 240)
            {
                ShowLengthError(true);
                _length.Focus();
                return;
            }
            if (_member == null) return;
            try
            {
                // The height is applied first, then the body type, and Update is called last with
                // the current employee's full name, or with an empty string when there is none.
                _member.UpdateLength(length);
                _member.Athletic = _athletic.IsChecked == true;
                _member.Update(_user.CurrentEmployee?.FullName ?? string.Empty);
            }
            catch (Exception ex)
            {
                // Any failure is logged with the full exception and shown to the user; the dialog
                // stays open so the user can retry or cancel.
                DebugLog.Warn("lichaamssamenstelling: opslaan: " + ex, "Member");
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            // Setting DialogResult closes the modal window and makes Open return true.
            DialogResult = true;
        }
    }
}
