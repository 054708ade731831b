/*
 * Composes and sends an e-mail or SMS, or edits a saved favourite, in one WPF dialog. A static
 * For... factory builds the window through the private constructor, fills the recipients and
 * content, and picks a type with SetTypeQuiet. Window_Loaded then fills the senders, applies any
 * preselected template and brings buttons and counters in line. Choosing a favourite or a language
 * version rewrites subject and body and records what was loaded, so later edits can be detected.
 * SendAsync packs the fields into a ComposedMessage, picks a MessageComposition queue method by
 * recipient source, runs it on a worker thread with progress, and sets DialogResult on success.
 */
namespace TorveNo;

using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.API.Models.RingRing;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.BusinessLayer.Integrations.SMS;
using Html = Drabezo.TorveNo.BusinessLayer.Html;
using Member = Drabezo.TorveNo.BusinessLayer.Member;
using Sales = Drabezo.TorveNo.BusinessLayer.Sales;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

/// <summary>
/// Een bericht (e-mail of sms) opstellen en versturen, of een favoriet bewerken.
/// </summary>
public partial class ComposeWindow : Window
{
    /// <summary>
    /// Set by the caller. FillFrom then offers no home-club sender, and the flag travels with the
    /// message as ToEmployees.
    /// </summary>
    internal bool IsEmployeeList { get; set; }
    internal bool Priority { get; set; }
    /// <summary>
    /// Copied into the message as CheckSmsDailyLimit, but SendAsync forces it off when the SMS
    /// recipients were unlocked and typed by hand.
    /// </summary>
    internal bool SmsCheckDailyLimit { get; set; }
    /// <summary>
    /// These are the SMS recipients unless the To field was unlocked. While non-null, Window_Loaded
    /// also keeps the SMS type for an employee who may send SMS.
    /// </summary>
    internal List<ComposedSmsTarget> SmsTargets { get; set; }
    /// <summary>
    /// Null means send at once. Only SendLater_Click sets it, to the chosen date, just before
    /// SendAsync runs.
    /// </summary>
    public DateTime? SendOn { get; private set; }
    /// <summary>
    /// Becomes true only after a send ended without an exception and without the list being
    /// rejected.
    /// </summary>
    public bool Sent { get; private set; }
    /// <summary>
    /// True once a favourite was added or saved in this window, whether or not a message was sent.
    /// </summary>
    public bool TemplateSaved { get; private set; }

    /// <summary>
    /// FillFrom inserts the home-club entry at index 0, so index 0 means home club only when that
    /// option was added; otherwise index 0 is an ordinary sender.
    /// </summary>
    public bool UseHomeClub => _hasHomeClubOption && cmbFrom.SelectedIndex == 0;

    /// <summary>
    /// These values are also indices into cmbType, in the order FillTypes adds the items, so index
    /// 2 exists only when the list includes SMS.
    /// </summary>
    private const int TypeText = 0, TypeHtml = 1, TypeSms = 2;
    /// <summary>
    /// Attach_Click refuses picked files longer than 2,048,000 bytes; attachments added by code are
    /// not measured.
    /// </summary>
    private const long MaxAttachmentBytes = 2048000;

    private readonly ConnectedUser _user;
    /// <summary>
    /// All data work goes through this object: language lookups, saving favourites and queueing the
    /// messages.
    /// </summary>
    private readonly MessageComposition _composition;
    /// <summary>
    /// The HTML editor is active for the HTML type; txtBody holds the body for Text and SMS.
    /// </summary>
    private readonly ComposeHtmlEditor _html = new ComposeHtmlEditor();
    /// <summary>
    /// Bound to lstAttachments. The CollectionChanged handler in the constructor shows the list
    /// only while it has items.
    /// </summary>
    private readonly ObservableCollection<EmailAttachment> _attachments = new ObservableCollection<EmailAttachment>();

    /// <summary>
    /// Member ids when the recipients come from a member list or from reservations. Non-null locks
    /// the To field and makes SendAsync send per member.
    /// </summary>
    private List<int> _listTo;
    /// <summary>
    /// The real address string behind the To field. Counters and Copy read this instead of txtTo
    /// while the field is locked, because txtTo may then show a summary label.
    /// </summary>
    private string _listToString = string.Empty;
    private Member _member;
    private Employee _employee;
    private Invoice _invoice;
    /// <summary>
    /// Can be set without _invoice, when a sent invoice message is recomposed.
    /// </summary>
    private int _invoiceId;
    private List<Sales.Sale> _sales;
    private List<Reservation> _reservations;
    /// <summary>
    /// Mirrors whether cmbType is on TypeSms; only ApplyType updates it.
    /// </summary>
    private bool _isSms;
    private bool _hasHomeClubOption;
    /// <summary>
    /// Set by double-clicking To in SMS mode. It keeps the field editable and makes SendAsync read
    /// the targets from the typed text.
    /// </summary>
    private bool _toUnlocked;
    private bool _showCc;
    /// <summary>
    /// True while code changes cmbType, so Type_SelectionChanged does not move the body between
    /// editors.
    /// </summary>
    private bool _loadingType;
    /// <summary>
    /// True while the worker runs. It cancels closing and blocks a second send.
    /// </summary>
    private bool _sending;

    // Het geselecteerde favoriet en, bij het bewerken van een favoriet, het favoriet zelf.
    private Template _template;
    /// <summary>
    /// Non-null only in ForTemplate mode. That mode hides sender and recipient rows and limits the
    /// favourites menu to Save.
    /// </summary>
    private Template _templateEdit;
    /// <summary>
    /// The favourite shown in bold in the favourites menu.
    /// </summary>
    private int _selectedTemplateId;
    /// <summary>
    /// Template id mapped to its language codes; a missing key means the template has no versions.
    /// </summary>
    private Dictionary<int, List<string>> _languagesPerTemplate
        = new Dictionary<int, List<string>>();
    /// <summary>
    /// Set while code rebuilds or resets cmbLanguage, so Language_SelectionChanged does not load or
    /// ask.
    /// </summary>
    private bool _suppressLanguageChange;
    /// <summary>
    /// Index of the last language actually loaded, restored when the user declines to overwrite
    /// edits.
    /// </summary>
    private int _appliedLanguageIndex;
    /// <summary>
    /// True when 'Automatic' is chosen; it is sent as UseMemberLanguage.
    /// </summary>
    private bool _useMemberLanguage;
    /// <summary>
    /// Zero means no preselection. UseInvoiceTemplate sets it and Window_Loaded applies it once.
    /// </summary>
    private int _defaultTemplateId;

    // Wat er uit het sjabloon in stond, zodat wisselen tussen talen herkent of u er
    // iets aan veranderd hebt.
    private string _loadedSubject = string.Empty;
    /// <summary>
    /// Only txtBody is recorded here; for the HTML editor ContentWasEdited relies on the editor's
    /// own IsEdited flag.
    /// </summary>
    private string _loadedBody = string.Empty;

    /// <summary>
    /// Private, so windows are only made by the For... factories, which set their fields after this
    /// constructor returns.
    /// </summary>
    private ComposeWindow(Window aOwner, ConnectedUser aUser)
    {
        this.InitializeComponent();
        this.Owner = aOwner;
        this.WindowStartupLocation = aOwner != null
            ? WindowStartupLocation.CenterOwner
            : WindowStartupLocation.CenterScreen;
        _user = aUser;
        _composition = new MessageComposition(aUser);

        this.htmlHost.Content = _html;
        // Starts the HTML editor with empty content before any body or template is set.
        _html.SetHtml(string.Empty);
        // The editor calls this delegate to ask the user for an image through the image dialog.
        _html.PickImage = () => ComposeImageWindow.Ask(this, _user);
        // Edits inside the HTML editor refresh the buttons, as TextChanged does for the text
        // boxes.
        _html.Edited += this.SetButtons;

        this.lstAttachments.ItemsSource = _attachments;
        _attachments.CollectionChanged += (s, e) =>
            this.lstAttachments.Visibility = _attachments.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

        // All three types must exist before the factories call SetTypeQuiet, which clamps to the
        // item count. Window_Loaded may rebuild the list later.
        this.FillTypes(true);
        this.Loaded += this.Window_Loaded;
        // While a send runs, closing is cancelled, so the window cannot go away under the worker
        // and its progress callbacks.
        this.Closing += (s, e) =>
        {
            if (_sending)
                e.Cancel = true;
        };
        // The editor is released only after the window has closed.
        this.Closed += (s, e) => _html.Release();
    }

    /// <summary>Het factuursjabloon in de taal van het lid van de factuur vooraf kiezen.</summary>
    internal void UseInvoiceTemplate(Invoice aInvoice)
    {
        // Without a member id there is no language to go by, so no template is preselected.
        if (aInvoice == null || !aInvoice.HasMemberId)
            return;

        // Reuses a member already loaded by ForInvoice. If loading fails, _defaultTemplateId is
        // left unchanged.
        if (_member == null)
        {
            try
            {
                _member = new Member(_user, aInvoice.MemberId, false, 0);
            }
            catch (Exception exception)
            {
                DebugLog.Warn("bericht: factuur-lid: " + exception.Message, "Mail");
                return;
            }
        }

        string language = string.Empty;
        // Reading the language may throw; an empty language then asks for the template without a
        // language.
        try { language = _member.LanguageId ?? string.Empty; } catch { }
        // Window_Loaded reads this id, so the call only has an effect when made before the window
        // is loaded.
        _defaultTemplateId = _user.EmailTemplates.GetTemplateId("invoice_mail_template_id", language, false, aInvoice.OwnerId);
    }

    // ----------------------------------------------------------------- voorbelegging

    /// <summary>Een bericht naar een lijst van adressen of mobielnummers.</summary>
    internal static ComposeWindow ForAddresses(Window aOwner, ConnectedUser aUser, string aTo, bool aSms, string aBody = null, string aSubject = null)
    {
        ComposeWindow window = new ComposeWindow(aOwner, aUser);
        window._listToString = aTo ?? string.Empty;
        // The type is set first, so ApplyType shows the right editor and applies the SMS limits
        // before the body is filled.
        window.SetTypeQuiet(aSms ? TypeSms : TypeHtml);
        window.txtTo.Text = aTo ?? string.Empty;
        if (aBody != null)
        {
            window.txtBody.Text = aBody;
            // Both editors get the body so it shows whichever type is active; plain text is
            // converted for the HTML editor first.
            window._html.SetHtml(IsHtml(aBody) ? aBody : ComposeHtmlEditor.TextToHtml(aBody));
        }
        // An SMS has no subject, so a given subject is ignored.
        if (!string.IsNullOrEmpty(aSubject) && !aSms)
            window.txtSubject.Text = aSubject;
        window.chkSaveCopy.IsChecked = true;
        return window;
    }

    /// <summary>Een e-mail naar één lid.</summary>
    internal static ComposeWindow ForMember(Window aOwner, ConnectedUser aUser, string aTo, Member aMember)
    {
        ComposeWindow window = new ComposeWindow(aOwner, aUser) { _member = aMember };
        // The member's stored address wins over aTo for counting and copying, while the visible
        // field still shows aTo.
        window._listToString = aMember?.EmailAddress ?? aTo ?? string.Empty;
        window.SetTypeQuiet(TypeHtml);
        window.txtTo.Text = aTo ?? string.Empty;
        window.chkSaveCopy.IsChecked = true;
        return window;
    }

    /// <summary>Een bericht naar een werknemer: e-mail bij een adres, anders sms.</summary>
    internal static ComposeWindow ForEmployee(Window aOwner, ConnectedUser aUser, string aTo, Employee aEmployee)
    {
        ComposeWindow window = new ComposeWindow(aOwner, aUser) { _employee = aEmployee };
        window._listToString = aTo ?? string.Empty;
        // An address containing '@' opens as HTML e-mail; anything else, including null, opens as
        // SMS.
        window.SetTypeQuiet(aTo != null && aTo.Contains("@") ? TypeHtml : TypeSms);
        window.txtTo.Text = aTo ?? string.Empty;
        window.chkSaveCopy.IsChecked = true;
        return window;
    }

    /// <summary>Een bericht naar een lijst van leden; elk lid krijgt z'n eigen bericht.</summary>
    internal static ComposeWindow ForMemberIds(Window aOwner, ConnectedUser aUser, List<int> aMemberIds, string aListOfEmail, bool aSms)
    {
        ComposeWindow window = new ComposeWindow(aOwner, aUser);
        window._listTo = aMemberIds ?? new List<int>();
        window._listToString = aListOfEmail ?? string.Empty;
        window.SetTypeQuiet(aSms ? TypeSms : TypeHtml);
        window.chkSaveCopy.IsChecked = true;
        // With more than two members the field shows a plural 'selected members' label instead of
        // the addresses. For example, 5 ids show the label, and 2 ids show the address string.
        window.txtTo.Text = window._listTo.Count > 2
            ? ClubUtilities.ResolvePlural(T.Get("lblselectedmembers", window._listTo.Count), window._listTo.Count)
            : window._listToString;
        // The recipients come from the id list, so they cannot be typed over.
        window.txtTo.IsReadOnly = true;
        return window;
    }

    /// <summary>Een bericht naar de leden van reservaties: elk lid één keer, elk adres één keer.</summary>
    internal static ComposeWindow ForReservations(Window aOwner, ConnectedUser aUser, List<Reservation> aReservations)
    {
        ComposeWindow window = new ComposeWindow(aOwner, aUser);
        window._reservations = aReservations ?? new List<Reservation>();
        window.SetTypeQuiet(TypeHtml);
        window.chkSaveCopy.IsChecked = true;

        window._listTo = new List<int>();
        List<string> addresses = new List<string>();
        foreach (Reservation reservation in window._reservations)
        {
            try
            {
                Member aMember = reservation.Member;
                if (!window._listTo.Contains(aMember.MemberId))
                    window._listTo.Add(aMember.MemberId);
                if (aMember.HasValidEmail)
                {
                    foreach (string address in aMember.EmailAddress.Split(';'))
                    {
                        string clean = address.Trim();
                        if (clean.Length > 0 && !addresses.Contains(clean, StringComparer.OrdinalIgnoreCase))
                            addresses.Add(clean);
                    }
                }
            }
            catch (Exception exception)
            {
                // A reservation whose member cannot be read is logged and skipped, so the other
                // reservations still load.
                DebugLog.Warn("bericht: reservatie " + reservation.Id + ": " + exception.Message, "Mail");
            }
        }

        window._listToString = string.Join(";", addresses);
        window.txtTo.Text = window._listTo.Count > 2
            ? ClubUtilities.ResolvePlural(T.Get("lblselectedmembers", window._listTo.Count), window._listTo.Count)
            : window._listToString;
        window.txtTo.IsReadOnly = true;
        return window;
    }

    /// <summary>Een bericht naar de klanten van verkopen, per e-mail of sms.</summary>
    internal static ComposeWindow ForSales(Window aOwner, ConnectedUser aUser, List<Sales.Sale> aSales, bool aSms)
    {
        ComposeWindow window = new ComposeWindow(aOwner, aUser)
            { _sales = aSales ?? new List<Sales.Sale>() };
        window.SetTypeQuiet(aSms ? TypeSms : TypeHtml);
        string to = string.Concat(window._sales.Select(s => (aSms ? s.MobileNumber : s.EmailAddress) + ";"));
        window._listToString = to;
        window.txtTo.Text = to;
        window.txtTo.IsReadOnly = true;
        window.chkSaveCopy.IsChecked = true;
        return window;
    }

    /// <summary>Een factuur mailen: het adres van de factuur is de ontvanger, het type en
    /// nummer van de factuur het onderwerp.</summary>
    internal static ComposeWindow ForInvoice(Window aOwner, ConnectedUser aUser, Invoice aInvoice)
    {
        ComposeWindow window = new ComposeWindow(aOwner, aUser);
        window._invoice = aInvoice;
        window._invoiceId = aInvoice.Id;
        // The member is loaded only so its language can be used; on failure the window opens
        // without it.
        if (aInvoice.HasMemberId)
        {
            try
            {
                window._member = new Member(aUser, aInvoice.MemberId, false, 0);
            }
            catch (Exception exception)
            {
                DebugLog.Warn("bericht: factuur-lid: " + exception.Message, "Mail");
            }
        }
        window._listToString = aInvoice.Email;
        window.txtTo.Text = aInvoice.Email;
        // Subject is the invoice type name followed by a space and the invoice id.
        window.txtSubject.Text = aInvoice.TypeName + " " + aInvoice.Id;
        // Text type keeps the subject, since only the SMS type clears it in ApplyType.
        window.SetTypeQuiet(TypeText);
        return window;
    }

    /// <summary>Een verzonden bericht opnieuw opstellen, met ontvanger, inhoud, bijlagen en
    /// kopieadressen. Een bericht zonder e-mailadres en zonder html opent als sms.</summary>
    internal static ComposeWindow ForSentItem(Window aOwner, ConnectedUser aUser, SentItem aItem)
    {
        ComposeWindow window = new ComposeWindow(aOwner, aUser);
        string recipient = aItem.RecipientAddress ?? string.Empty;
        string body = aItem.BodyForDisplay ?? string.Empty;
        // Treated as SMS only when there is a recipient without '@' and the body is not
        // HTML-shaped. An empty recipient therefore always gives e-mail.
        bool isSms = recipient.Length > 0 && !recipient.Contains("@") && !IsHtml(body);

        window._listToString = recipient;
        window.txtTo.Text = recipient;
        if (aItem.IsInvoice)
            window._invoiceId = aItem.InvoiceId;
        // SetBody picks the type and fills the matching editor. An HTML-shaped body goes to the
        // HTML editor, and other e-mail text goes to txtBody.
        window.SetBody(body, isSms ? TypeSms : (IsHtml(body) ? TypeHtml : TypeText));
        // The subject is set after the type, because switching to SMS clears it.
        if (!isSms)
            window.txtSubject.Text = aItem.Subject;

        // A failure reading the file list is logged, and the single attachment below is still
        // tried.
        try
        {
            if (aItem.Files != null)
            {
                foreach (EmailFile file in aItem.Files)
                    window.AddAttachment(file.FileName, file.Attachment);
            }
        }
        catch (Exception exception)
        {
            DebugLog.Warn("bericht: bijlagen: " + exception.Message, "Mail");
        }

        if (aItem.AttachmentName.Length > 0 && aItem.Attachment != null)
            window.AddAttachment(aItem.AttachmentName, aItem.Attachment);

        // Either copy field being filled shows both rows. SizeControls in Window_Loaded applies
        // _showCc.
        if (aItem.CCRecipientAddress.Length > 0 || aItem.BCCRecipientAddress.Length > 0)
        {
            window._showCc = true;
            window.txtCc.Text = aItem.CCRecipientAddress;
            window.txtBcc.Text = aItem.BCCRecipientAddress;
        }

        return window;
    }

    /// <summary>Een favoriet bewerken; geeft null als het favoriet niet bestaat.</summary>
    internal static ComposeWindow ForTemplate(Window aOwner, ConnectedUser aUser, int aTemplateId)
    {
        // An unknown id gives null, so callers must check before showing.
        Template source = aUser.EmailTemplates.FindById(aTemplateId);
        if (source == null)
            return null;

        ComposeWindow window = new ComposeWindow(aOwner, aUser);

        // Setting _template as well lets SaveTemplate overwrite this same favourite.
        window._templateEdit = source;
        window._template = source;
        window._selectedTemplateId = source.Id;
        // SMS favourites open as SMS, Email as HTML, and every other type as Text.
        window.SetBody(source.Message, source.Type == TemplateType.SMS ? TypeSms : (source.Type == TemplateType.Email ? TypeHtml : TypeText));
        window.txtSubject.Text = source.Subject;
        try
        {
            if (source.Files != null)
            {
                foreach (EmailFile file in source.Files)
                    window.AddAttachment(file.FileName, file.Attachment);
            }
        }
        catch (Exception exception)
        {
            DebugLog.Warn("bericht: bijlagen favoriet: " + exception.Message, "Mail");
        }

        // In this mode only saving makes sense; nothing is sent.
        window.btnSend.Visibility = Visibility.Collapsed;
        window.btnSendLater.Visibility = Visibility.Collapsed;
        window.btnSaveTemplate.Visibility = Visibility.Visible;

        // Een sjabloon heeft geen eigen afzender of ontvangers.
        foreach (UIElement hidden in new UIElement[] { window.lblFrom, window.rowFrom, window.lblTo, window.rowTo })
            hidden.Visibility = Visibility.Collapsed;

        // The title is the favourite's description.
        window.Title = source.Description;
        return window;
    }

    /// <summary>
    /// -1 means not tied to an invoice. PickTemplate treats any InvoiceId above 0 as invoice-linked
    /// and keeps those attachments.
    /// </summary>
    internal void AddAttachment(string aFileName, byte[] aContent, int aInvoiceId = -1)
    {
        _attachments.Add(new EmailAttachment { FileName = aFileName, Content = aContent, InvoiceId = aInvoiceId });
    }

    // ----------------------------------------------------------------- bericht vullen

    private void SetBody(string aBody, int aType)
    {
        // The type comes first so the body lands in the editor ApplyType makes visible.
        this.SetTypeQuiet(aType);
        if (aType == TypeHtml)
            _html.SetHtml(aBody ?? string.Empty);
        else
            this.txtBody.Text = aBody ?? string.Empty;
    }

    private static bool IsHtml(string aText)
    {
        // Only tests the shape: trimmed text that starts with '<' and ends with '>'. For example,
        // '<p>hi</p>' counts as HTML, and 'a <b>' does not.
        return !string.IsNullOrEmpty(aText)
            && aText.TrimStart().StartsWith("<") && aText.TrimEnd().EndsWith(">");
    }

    // ----------------------------------------------------------------- layout

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        // Het type SMS blijft alleen beschikbaar bij een sms, of als de werknemer sms mag sturen
        // naar sms-doelen of verkopen.
        bool smsOnly = _isSms || ((_user.CurrentEmployee?.AllowSms ?? false) && (this.SmsTargets != null || _sales != null));
        // When neither condition holds, FillTypes(false) rebuilds the list with only Text and
        // HTML. The current index is kept because it cannot be SMS here.
        if (!smsOnly)
        {
            this.FillTypes(false);
        }
        if (!_isSms)
        {
            // E-mail always starts with 'save a copy' checked, whatever the factory set.
            this.chkSaveCopy.IsChecked = true;
        }

        // Runs after the factories, because the sender choice depends on _invoice, _employee and
        // IsEmployeeList.
        this.FillFrom();
        // The language map is needed only for the favourites menu, which edit mode does not show.
        if (_templateEdit == null)
            this.RefreshTemplateList();
        // Een vooraf gekozen sjabloon alleen invullen bij een nieuw bericht, niet bij het
        // bewerken van een favoriet.
        if (_defaultTemplateId > 0 && _templateEdit == null)
        {
            // A preselected id that no longer exists is ignored.
            Template preselected = _user.EmailTemplates.FindById(_defaultTemplateId);
            if (preselected != null)
                this.PickTemplate(preselected);
        }
        // Brings the copy rows, buttons and counters in line with what the factories and any
        // template filled in.
        this.SizeControls();
        this.SetButtons();
        this.UpdateCounts();
        this.UpdateSmsCount();

        // SMS starts in the body because it has no subject; e-mail and favourite editing start in
        // the subject.
        if (_templateEdit != null)
            this.txtSubject.Focus();
        else if (_isSms)
            this.txtBody.Focus();
        else
            this.txtSubject.Focus();
    }

    /// <summary>De afzenders: bij e-mail het clubadres en het adres van de werknemer, bij sms
    /// het mobiele nummer.</summary>
    private void FillFrom()
    {
        // Rebuilt from scratch every time; ApplyType calls this again when the type moves between
        // e-mail and SMS after load.
        cmbFrom.Items.Clear();
        _hasHomeClubOption = false;
        Club club = _user.CurrentClub;

        if (!_isSms)
        {
            // The club address is always the first e-mail sender, even when empty.
            cmbFrom.Items.Add(club?.Email ?? string.Empty);
            string aEmployeeEmail = _user.CurrentEmployee?.EmailAddress ?? string.Empty;
            // An employee address is offered only when it contains '@'.
            if (aEmployeeEmail.Contains("@"))
                cmbFrom.Items.Add(aEmployeeEmail);
        }
        else
        {
            // SMS has a single sender entry, a label, so a send reads it as the From text.
            cmbFrom.Items.Add(T.Get("lblmobile"));
        }

        cmbFrom.SelectedIndex = 0;

        // Bij een factuur: het afzenderadres voor facturen, als dat ingesteld is.
        bool invoiceFrom = false;
        if (_invoice != null)
        {
            // The invoice sender is added and selected only when the parameter holds an address
            // with '@'.
            string fromInvoice = Param("invoice_email_address_from");
            if (fromInvoice.Contains("@"))
            {
                cmbFrom.Items.Add(fromInvoice);
                cmbFrom.SelectedIndex = cmbFrom.Items.Count - 1;
                invoiceFrom = true;
            }
        }

        // In multiclubmodus mag een bericht via de thuisclub van de ontvanger verzonden worden.
        bool multiClub;
        // A failure reading the mode counts as single-club.
        try { multiClub = _user.IsMultiClubMode; } catch { multiClub = false; }
        if (multiClub && _employee == null && !IsEmployeeList)
        {
            // Inserting at index 0 shifts the other senders by one. An invoice sender that was
            // selected is the last item and is selected again; otherwise home club becomes the
            // default. Example: [club, employee, invoice] with index 2 selected becomes [home,
            // club, employee, invoice] with index 3 selected.
            cmbFrom.Items.Insert(0, T.Or("lblusehomeclub", "Use homeclub"));
            cmbFrom.SelectedIndex = invoiceFrom ? cmbFrom.Items.Count - 1 : 0;
            _hasHomeClubOption = true;
        }

        this.ShowDisplayName();
    }

    /// <summary>
    /// Any failure or null becomes an empty string, so callers can test Contains('@') directly.
    /// </summary>
    private string Param(string aName)
    {
        try
        {
            return _user.GetParameterValue(aName, _user.CurrentClub?.Id ?? 0) ?? string.Empty;
        }
        catch
        {
            return string.Empty;
        }
    }

    private void From_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        this.ShowDisplayName();
    }

    private void ShowDisplayName()
    {
        // Cleared first, so a sender matching neither the club nor an employee shows no name.
        this.lblDisplayName.Text = string.Empty;

        string aFrom = cmbFrom.SelectedItem as string;
        if (string.IsNullOrEmpty(aFrom))
            return;

        try
        {
            Club aClub = _user.CurrentClub;
            // The club address wins: its display name is shown and the employee search is skipped.
            if (aClub != null && aFrom == aClub.Email)
            {
                this.lblDisplayName.Text = "[" + aClub.EmailDisplayName + "]";
                return;
            }

            // The first employee with this exact address decides; an empty display name leaves the
            // label blank.
            foreach (Employee aEmployee in _user.Employees)
            {
                if (aEmployee.EmailAddress == aFrom)
                {
                    if (aEmployee.EmailDisplayName.Length > 0)
                        this.lblDisplayName.Text = "[" + aEmployee.EmailDisplayName + "]";
                    break;
                }
            }
        }
        catch (Exception exception)
        {
            DebugLog.Warn("bericht: afzender: " + exception.Message, "Mail");
        }
    }

    private void FillTypes(bool aWithSms)
    {
        // Remembers the selection so the rebuilt list keeps it when still in range. For example,
        // SMS (2) with FillTypes(false) is out of range and falls back to HTML (1).
        int aCurrent = cmbType.SelectedIndex;
        // Suppresses Type_SelectionChanged so rebuilding does not convert the body. This method
        // does not call ApplyType.
        _loadingType = true;
        try
        {
            cmbType.Items.Clear();
            cmbType.Items.Add("Text");
            cmbType.Items.Add("HTML");
            if (aWithSms)
                cmbType.Items.Add("SMS");
            cmbType.SelectedIndex = aCurrent >= 0 && aCurrent < cmbType.Items.Count ? aCurrent : TypeHtml;
        }
        finally
        {
            _loadingType = false;
        }
    }

    private void SetTypeQuiet(int aType)
    {
        _loadingType = true;
        try
        {
            // Clamped to the last item, so asking for SMS when only Text and HTML exist selects
            // HTML.
            cmbType.SelectedIndex = Math.Min(aType, cmbType.Items.Count - 1);
        }
        finally
        {
            _loadingType = false;
        }
        // Runs outside the suppression, so visibility, limits and buttons always follow the new
        // type even though the handler skipped.
        this.ApplyType();
    }

    private bool IsHtmlMode => cmbType.SelectedIndex == TypeHtml;

    private void Type_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Programmatic changes and changes before initialization do not move content.
        if (_loadingType || !this.IsInitialized)
            return;

        // De inhoud meenemen naar het andere type.
        if (this.txtBody.Visibility == Visibility.Visible)
        {
            if (cmbType.SelectedIndex == TypeHtml)
                _html.SetText(txtBody.Text);
        }
        else
        {
            // Leaving HTML keeps only the editor's plain text, so formatting is lost.
            txtBody.Text = _html.InnerText;
        }

        this.ApplyType();
    }

    private void ApplyType()
    {
        bool html = cmbType.SelectedIndex == TypeHtml;
        htmlHost.Visibility = html ? Visibility.Visible : Visibility.Collapsed;
        txtBody.Visibility = html ? Visibility.Collapsed : Visibility.Visible;

        bool wasSms = _isSms;
        _isSms = cmbType.SelectedIndex == TypeSms;
        // SMS clears and disables the subject, caps the body at 640 characters, and hides
        // attachments and copy fields. The To field stays read-only unless it was unlocked.
        if (_isSms)
        {
            this.txtSubject.Clear();
            this.txtBody.MaxLength = 640;
            this.txtSubject.IsEnabled = false;
            this.txtTo.IsReadOnly = !_toUnlocked;
            this.btnAttach.Visibility = Visibility.Collapsed;
            this.btnShowCc.Visibility = Visibility.Collapsed;
        }
        else
        {
            // E-mail allows 32000 characters and locks To only when the recipients come from a
            // list source.
            this.txtBody.MaxLength = 32000;
            this.txtSubject.IsEnabled = true;
            this.txtTo.IsReadOnly = ToLocked;
            this.btnAttach.Visibility = Visibility.Visible;
            this.btnShowCc.Visibility = Visibility.Visible;
        }

        // De afzenders verschillen tussen e-mail en sms.
        if (this.IsLoaded && wasSms != _isSms)
            this.FillFrom();

        this.SizeControls();
        this.SetButtons();
        this.UpdateSmsCount();
    }

    /// <summary>De ontvangers komen uit een lijst en zijn niet met de hand te wijzigen.</summary>
    private bool ToLocked => _listTo != null || _sales != null || _reservations != null || _templateEdit != null;

    /// <summary>De kopierijen tonen of verbergen; bij een sms blijven ze verborgen.</summary>
    private void SizeControls()
    {
        // The copy rows show only when toggled on and the type is not SMS. Switching back to
        // e-mail restores them if they were toggled on.
        Visibility bcc = (_showCc && !_isSms) ? Visibility.Visible : Visibility.Collapsed;
        lblCc.Visibility = rowCc.Visibility = lblBcc.Visibility = rowBcc.Visibility = bcc;
        // The bold caption shows whether the copy rows are toggled on.
        lblShowCc.FontWeight = _showCc ? FontWeights.Bold : FontWeights.Normal;
    }

    private void SetButtons()
    {
        if (!this.IsInitialized)
            return;

        string to = txtTo.Text ?? string.Empty;
        bool valid;
        if (_isSms)
        {
            // SMS needs at least 4 characters in To, with no further format check.
            valid = to.Length >= 4;
            this.btnSend.IsEnabled = valid;
        }
        else
        {
            valid = to.Length > 4 && to.Contains("@") && to.Contains(".");
            // A non-empty member id list makes sending possible and counts as valid, whatever the
            // summary text in To says.
            bool hasList = _listTo != null && _listTo.Count > 0;
            this.btnSend.IsEnabled = valid || hasList;
            if (hasList)
                valid = true;
        }
        // Een ongeldige ontvanger wordt gemarkeerd, behalve bij het bewerken van een favoriet.
        txtTo.Tag = !valid && _templateEdit == null;

        // Tijdens het versturen kan er niet nogmaals verzonden worden.
        if (_sending)
            this.btnSend.IsEnabled = false;

        // Send-later follows the send button, including while sending.
        this.btnSendLater.IsEnabled = this.btnSend.IsEnabled;
    }

    private void To_TextChanged(object sender, TextChangedEventArgs e)
    {
        this.UpdateCounts();
        this.SetButtons();
    }

    private void Cc_TextChanged(object sender, TextChangedEventArgs e) => this.UpdateCounts();
    private void Bcc_TextChanged(object sender, TextChangedEventArgs e) => this.UpdateCounts();
    private void Subject_TextChanged(object sender, TextChangedEventArgs e) => this.SetButtons();
    private void Body_TextChanged(object sender, TextChangedEventArgs e)
    {
        this.SetButtons();
        this.UpdateSmsCount();
    }

    /// <summary>Het aantal adressen per adresveld tonen.</summary>
    private void UpdateCounts()
    {
        if (!this.IsInitialized)
            return;

        // A locked field may show a summary label, so the real address string is counted instead.
        lblCountTo.Text = string.Format("({0})", CountOf(ToLocked ? _listToString : txtTo.Text));
        lblCountCc.Text = string.Format("({0})", CountOf(txtCc.Text));
        lblCountBcc.Text = string.Format("({0})", CountOf(txtBcc.Text));
        this.UpdateSmsCount();
    }

    private static int CountOf(string aList)
    {
        // Counts ';'-separated parts and drops one trailing empty part. 'a;b;' gives 2, '' gives
        // 0, and 'a;;' gives 2 because only the last empty part is dropped.
        string[] parts = (aList ?? string.Empty).Split(';');
        int count = parts.Length;
        if (count > 0 && parts[count - 1].Length == 0)
            count--;
        return count;
    }

    /// <summary>Lengte en aantal sms'en tonen, ook vermenigvuldigd met het aantal ontvangers.</summary>
    private void UpdateSmsCount()
    {
        if (!this.IsInitialized)
            return;

        // E-mail shows no counter.
        if (!_isSms)
        {
            lblSmsCount.Text = string.Empty;
            return;
        }

        string body = txtBody.Text;
        // Counts at most 640 characters, the same cap as the SMS body's MaxLength.
        if (body.Length > 640)
            body = body.Substring(0, 640);
        string cleanBody = SMSFactory.PrepareText(body, 7);
        int parts = SMSFactory.CountParts(cleanBody);
        // At least one recipient, so an empty To still shows the cost of one message.
        int recipients = Math.Max(1, CountOf(ToLocked ? _listToString : txtTo.Text));
        // Met invulwoorden is de lengte bij benadering.
        string ai = body.Contains("@[") ? "± " : string.Empty;
        // Shows typed length, the 640 cap and the parts, for example '150 / 640 · 1 sms'.
        string counter = string.Format("{0} / {1} · {2}{3}", txtBody.Text.Length, 640, ai, SmsUnits(parts));
        if (recipients > 1)
            counter += string.Format(" × {0} = {1}", recipients, SmsUnits(parts * recipients));
        if (SMSFactory.DetectEncoding(cleanBody) == SmsEncodings.GSM0338)
            counter += " · " + T.Or("lblSmsSpecialChars", "speciale tekens: 70 per sms");

        lblSmsCount.Text = counter;
    }

    private static string SmsUnits(int aCount)
    {
        // The singular is used only for exactly 1; 0 and 2 or more use the plural.
        return aCount + " " + (aCount == 1
            ? T.Or("lblSmsUnit", "sms")
            : ClubUtilities.ResolvePlural(T.Or("lblSmsUnits", "sms'en"), aCount));
    }

    private void To_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Dubbelklikken ontgrendelt de ontvangers van een sms.
        if (e.ClickCount != 2 || !_isSms)
            return;
        // The unlock lasts for this window. ApplyType keeps To editable from now on, and SendAsync
        // reads the numbers from the field without the daily limit check.
        _toUnlocked = true;
        txtTo.IsReadOnly = false;
        txtTo.Focus();
    }

    private void ShowCc_Click(object sender, RoutedEventArgs e)
    {
        // Toggles the copy rows; in SMS mode SizeControls keeps them hidden anyway.
        _showCc = !_showCc;
        this.SizeControls();
    }

    /// <summary>De adressen naar het klembord kopiëren; het icoon van de gekopieerde rij
    /// toont een vinkje.</summary>
    private void CopyTo_Click(object sender, RoutedEventArgs e) => this.CopyAddresses(this.ToLocked ? _listToString : txtTo.Text, icoCopyTo);
    private void CopyCc_Click(object sender, RoutedEventArgs e) => this.CopyAddresses(txtCc.Text, icoCopyCc);
    private void CopyBcc_Click(object sender, RoutedEventArgs e) => this.CopyAddresses(txtBcc.Text, icoCopyBcc);

    private void CopyAddresses(string aText, MahApps.Metro.IconPacks.PackIconLucide aIcon)
    {
        // Empty text copies nothing and leaves the icons as they were.
        if (string.IsNullOrEmpty(aText))
            return;
        try
        {
            // Clipboard access can fail, for example when another program holds it. That is logged
            // and the icons stay unchanged.
            Clipboard.SetText(aText);
        }
        catch (Exception exception)
        {
            DebugLog.Warn("bericht: klembord: " + exception.Message, "Mail");
            return;
        }

        // Only the clicked row's icon shows the check mark; the other two are reset, so at most
        // one mark shows at a time.
        foreach (MahApps.Metro.IconPacks.PackIconLucide icon in new[] { icoCopyTo, icoCopyCc, icoCopyBcc })
        {
            bool on = icon == aIcon;
            icon.Kind = on ? MahApps.Metro.IconPacks.PackIconLucideKind.BadgeCheck : MahApps.Metro.IconPacks.PackIconLucideKind.Copy;
            icon.Foreground = new SolidColorBrush(on ? Color.FromRgb(0x16, 0xa3, 0x4a) : Color.FromRgb(0x6b, 0x72, 0x80));
        }
    }

    // ----------------------------------------------------------------- bijlagen

    private void Attach_Click(object sender, RoutedEventArgs e)
    {
        Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog
        {
            Filter = "*.*|*.*",
            Multiselect = true
        };
        if (dialog.ShowDialog(this) != true)
            return;

        foreach (string fileName in dialog.FileNames)
        {
            try
            {
                FileInfo info = new FileInfo(fileName);
                // A file over the limit stops the loop, so files after it in the selection are not
                // added, while earlier ones stay.
                if (info.Length > MaxAttachmentBytes)
                {
                    MessageDialog.Warn(this, T.Or("msgFileTooLarge", "File to large (> 2MB)!"), Path.GetFileName(fileName));
                    break;
                }
                this.AddAttachment(Path.GetFileName(fileName), File.ReadAllBytes(fileName));
            }
            catch (Exception exception)
            {
                MessageDialog.Warn(this, Path.GetFileName(fileName), exception.Message);
                // A read failure also stops at this file, after a warning naming it.
                break;
            }
        }
    }

    private void Attachment_Click(object sender, RoutedEventArgs e)
    {
        // The hyperlink's Tag carries the attachment; a link without content does nothing.
        EmailAttachment aAttachment = (sender as Hyperlink)?.Tag as EmailAttachment;
        if (aAttachment == null || aAttachment.Content == null)
            return;
        try
        {
            // Per opening een eigen tijdelijke map.
            string folder = Path.Combine(Path.GetTempPath(), "TorveNo", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Characters not allowed in file names become '_'; for example 'a:b.pdf' becomes
            // 'a_b.pdf', and a null name becomes 'attachment'.
            string name = string.Join("_", (aAttachment.FileName ?? "attachment").Split(Path.GetInvalidFileNameChars()));
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, aAttachment.Content);
            // Opens the file with its associated program through the shell. The process handle is
            // released, and the temporary file stays on disk.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(path) { UseShellExecute = true })?.Dispose();
        }
        catch (Exception exception)
        {
            MessageDialog.Warn(this, "Unable to open " + aAttachment.FileName, exception.Message);
        }
    }

    private void RemoveAttachment_Click(object sender, RoutedEventArgs e)
    {
        // Removes by reference, so only the clicked entry goes even when two have the same name.
        if ((sender as FrameworkElement)?.Tag is EmailAttachment aAttachment)
            _attachments.Remove(aAttachment);
    }

    // ----------------------------------------------------------------- links

    /// <summary>De invulwoorden die in een bericht ingevoegd kunnen worden.</summary>
    internal static readonly string[] MemberLinkWords = new string[]
    {
        "MEMBERFIRSTNAME", "MEMBERNAME", "MEMBERID", "MEMBERADDRESS", "MEMBERZIP",
        "MEMBERCITY", "MEMBERBIRTHDATE", "MEMBERTELEPHONE", "MEMBEREMAIL", "MEMBERMOBILE",
        "MEMBERNOTE", "MEMBERVAT", "MEMBERACCOUNT", "MEMBERDOM", "MEMBERSINCE",
        "MEMBERLASTVISIT", "MEMBERVISITS", "MEMBERSUB", "MEMBERCREDIT", "MEMBERSUBVALIDUNTIL",
        "MEMBERSUBVALIDSTART", "MEMBERVISITSLEFT", "MEMBERSUBAMOUNT", "MEMBERSUBPAYWAY",
        "MEMBERSUBREMAINDER", "MEMBERALLREMAINDER", "MEMBEROPENBALANCE", "MEMBERALLSUBAMOUNT",
        "MEMBERALLSUBPAID", "MEMBERSTATUS", "MEMBERLASTSUB", "MEMBERLASTSUBVALIDUNTIL",
        "MEMBERLASTVISITSLEFT", "MEMBERLASTSUBAMOUNT", "MEMBERLASTSUBPRORATAAMOUNT",
        "MEMBERLASTSUBREMAINDER", "MEMBERLASTSUBVALIDSTART", "MEMBERLASTSUBPAYWAY",
        "EMPLOYEENAME", "EMPLOYEEFIRSTNAME"
    };
    /// <summary>
    /// Offered only when the window was opened for reservations.
    /// </summary>
    private static readonly string[] ReservationWords = new string[]
    {
        "ACTIVITY", "ACTIVITYDATE", "ACTIVITYSTART", "ACTIVITYEND", "ACTIVITYROOM",
        "ACTIVITYEMPLOYEEFIRSTNAME", "ACTIVITYMEMO", "POPUPQUESTION", "POPUPANSWER",
        "BOOKINGSTATUS", "AMOUNTCHARGED", "RESERVATIONCERTIFICATE"
    };
    /// <summary>
    /// Internal, so other code can use the same list of online words.
    /// </summary>
    internal static readonly string[] OnlineWords = new string[]
    {
        "WEBAUTOLOGONURL", "WEBSHOPOPENURL", "WEBSHOPURL", "TABLEBOOKERURL",
        "E-INVOICEURL", "EMAILBEACON", "INVITEURL", "RESERVATIONSURL", "UNSUBSCRIBEURL",
        "COMMUNITYURL", "MEMBERTESTSURL"
    };
    /// <summary>
    /// For sales these replace every other word group in the menu.
    /// </summary>
    private static readonly string[] SaleLinkWords = new string[]
    {
        "SALEFIRSTNAME", "SALENAME", "SALEID", "SALEADDRESS", "SALEZIP", "SALECITY",
        "SALEBIRTHDATE", "SALETELEPHONE", "SALEEMAIL", "SALEMOBILE", "SALENOTE"
    };

    private void Links_Click(object sender, RoutedEventArgs e)
    {
        // The menu is built on every click, so document words reflect the current list of
        // documents.
        ContextMenu menu = new ContextMenu { PlacementTarget = btnLinks, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
        if (_sales != null)
        {
            this.AddWords(menu.Items, SaleLinkWords);
        }
        else
        {
            // Online met daaronder de documenten, dan de ledenwoorden en eventueel de reservatiewoorden.
            MenuItem online = new MenuItem
            {
                Header = new TextBlock { Text = "Online" },
                Icon = AppIcons.Element("Globe", 15)
            };
            MenuItem documents = new MenuItem
            {
                Header = new TextBlock { Text = "Documents" },
                Icon = this.Png("MemberDocuments/paperclip32.png")
            };
            try
            {
                // Grouping by HtmlId keeps one entry per document id, each inserted as
                // DOCUMENTURL_ followed by the id.
                foreach (Html html in _user.Htmls.GetHtmls().GroupBy(h => h.HtmlId).Select(g => g.First()))
                    this.AddWord(documents.Items, "DOCUMENTURL_" + html.HtmlId);
            }
            catch (Exception exception)
            {
                DebugLog.Warn("bericht: documenten: " + exception.Message, "Mail");
            }
            // The documents submenu appears only when at least one document was found; a failed
            // lookup leaves it out.
            if (documents.Items.Count > 0)
                online.Items.Add(documents);
            this.AddWords(online.Items, OnlineWords);
            menu.Items.Add(online);
            this.AddWords(menu.Items, MemberLinkWords);
            if (_reservations != null)
                this.AddWords(menu.Items, ReservationWords);
        }
        menu.IsOpen = true;
    }

    private void AddWords(ItemCollection aItems, IEnumerable<string> aWords)
    {
        foreach (string word in aWords)
            this.AddWord(aItems, word);
    }

    private void AddWord(ItemCollection aItems, string aWord)
    {
        MenuItem item = new MenuItem { Header = new TextBlock { Text = aWord } };
        // Each item's handler captures its own word.
        item.Click += (s, e) => this.InsertWord(aWord);
        aItems.Add(item);
    }

    /// <summary>Een invulwoord als @[WOORD]@ invoegen op de cursor, in de tekst of in de html.</summary>
    private void InsertWord(string aWord)
    {
        // The word is wrapped as @[WORD]@, the form UpdateSmsCount looks for with '@['.
        string word = "@[" + aWord + "]@";
        if (this.IsHtmlMode)
        {
            _html.InsertText(word);
        }
        else
        {
            // The caret is clamped to the text length before inserting.
            int caret = Math.Min(txtBody.SelectionStart, txtBody.Text.Length);
            txtBody.Text = txtBody.Text.Insert(caret, word);
            // Setting Text resets the caret, so it is moved to just after the inserted word.
            txtBody.SelectionStart = caret + word.Length;
            txtBody.Focus();
        }
    }

    /// <summary>Een klein pictogram uit de afbeeldingen van de toepassing.</summary>
    private System.Windows.Controls.Image Png(string aPath)
    {
        // Een pictogram dat niet laadt, mag het menu niet breken.
        System.Windows.Controls.Image image = new System.Windows.Controls.Image { Width = 16, Height = 16 };
        // On failure the image keeps no source and is returned empty.
        try { image.Source = AppIcons.Source(aPath); } catch { }
        return image;
    }

    /// <summary>De taalversies per sjabloon opnieuw ophalen.</summary>
    private void RefreshTemplateList()
    {
        // Replaces the whole map; AddTemplateItems reads it for the language codes behind each
        // favourite.
        _languagesPerTemplate = _composition.LanguagesPerTemplate();
    }

    private void Favourites_Click(object sender, RoutedEventArgs e)
    {
        // Built fresh on every click, so the enabled state of Add and Save reflects the current
        // content.
        ContextMenu menu = new ContextMenu
        {
            PlacementTarget = this.btnFavourites,
            Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom
        };
        // Zonder favoriet in bewerking: de bestaande favorieten, per map.
        if (_templateEdit == null)
        {
            try
            {
                // Starts at folder id 0, the root, and recurses into folders.
                this.AddTemplateItems(menu.Items, 0);
            }
            catch (Exception exception)
            {
                DebugLog.Warn("bericht: favorieten: " + exception.Message, "Mail");
            }
            // The separator goes in only when at least one favourite was listed.
            if (menu.Items.Count > 0)
                menu.Items.Add(new Separator());
        }

        MenuItem add = new MenuItem
        {
            Header = T.Or("BtnAddTemplate", "Toevoegen aan favorieten"),
            Icon = Glyph(MahApps.Metro.IconPacks.PackIconLucideKind.Plus, Color.FromRgb(0x16, 0xa3, 0x4a)),
            IsEnabled = this.CanAddTemplate()
        };
        add.Click += (s, a) => this.AddTemplate();

        MenuItem save = new MenuItem
        {
            Header = T.Or("btnSave", "Opslaan"),
            Icon = Glyph(MahApps.Metro.IconPacks.PackIconLucideKind.Save, null),
            IsEnabled = _template != null
        };
        save.Click += (s, a) => this.SaveTemplate();

        MenuItem maintain = new MenuItem
        {
            Header = T.Or("NodeMaintenance", "Aanmaak en beheer"),
            Icon = Glyph(MahApps.Metro.IconPacks.PackIconLucideKind.Settings, null)
        };
        maintain.Click += (s, a) => this.MaintainTemplates();

        // In edit mode the menu holds Save alone.
        if (_templateEdit == null)
            menu.Items.Add(add);
        menu.Items.Add(save);
        if (_templateEdit == null)
            menu.Items.Add(maintain);
        menu.IsOpen = true;
    }

    /// <summary>Een klein menupictogram, standaard in grijs.</summary>
    private static MahApps.Metro.IconPacks.PackIconLucide Glyph(MahApps.Metro.IconPacks.PackIconLucideKind aKind, System.Windows.Media.Color? aColor)
    {
        // A null colour gives the default grey brush.
        return new MahApps.Metro.IconPacks.PackIconLucide
        {
            Kind = aKind,
            Width = 14,
            Height = 14,
            Foreground = new SolidColorBrush(aColor ?? Color.FromRgb(0x60, 0x6c, 0x7e))
        };
    }

    private int AddTemplateItems(ItemCollection aItems, int aParentId)
    {
        // Returns how many items were added, so the parent shows a folder only when something
        // ended up in it.
        int count = 0;
        foreach (Template template in _user.EmailTemplates.GetItemsInFolder(aParentId))
        {
            if (template.Type == TemplateType.Folder)
            {
                MenuItem submenu = new MenuItem
                {
                    Header = new TextBlock { Text = template.Description },
                    Icon = this.Png("Invoices/folder.png")
                };
                // Empty folders are dropped, as are folders holding only e-mail favourites in SMS
                // mode.
                if (this.AddTemplateItems(submenu.Items, template.Id) > 0)
                {
                    aItems.Add(submenu);
                    count++;
                }
                continue;
            }

            // In SMS mode, Email favourites are hidden, while Text and SMS favourites stay.
            if (_isSms && template.Type == TemplateType.Email)
                continue;

            List<string> languages;
            _languagesPerTemplate.TryGetValue(template.Id, out languages);
            // Codes are sorted and upper-cased, for example ['nl','en'] becomes 'EN NL'; without
            // versions the name stands alone.
            string codes = languages == null
                ? string.Empty
                : string.Join(" ", languages.OrderBy(l => l).Select(l => l.ToUpperInvariant()));

            // De codes van de taalversies staan achter de naam; het gekozen favoriet staat vet.
            TextBlock header = new TextBlock
            {
                Text = codes.Length == 0 ? template.Description : template.Description + "   " + codes,
                FontWeight = template.Id == _selectedTemplateId ? FontWeights.Bold : FontWeights.Normal
            };
            MenuItem item = new MenuItem
            {
                Header = header,
                ToolTip = LazyTemplateToolTip(template, codes),
                Icon = template.Type == TemplateType.Email ? this.Png("Search/internet.ico")
                     : template.Type == TemplateType.SMS ? this.Png("Sales/SMS4.png") : null
            };
            // The click handler captures this template.
            Template pick = template;
            item.Click += (s, e) => this.PickTemplate(pick);
            aItems.Add(item);
            count++;
        }
        return count;
    }

    /// <summary>Het voorbeeld pas op de achtergrond ophalen als het tooltip opent.</summary>
    private static ToolTip LazyTemplateToolTip(Template aTemplate, string aCodes)
    {
        // The tooltip starts with '…' and gets its preview only when first opened.
        ToolTip tip = new ToolTip { Content = "…" };
        bool started = false;
        tip.Opened += async (s, e) =>
        {
            // started makes the preview load once per tooltip; later openings keep the content
            // already set.
            if (started)
                return;
            started = true;
            try
            {
                // The preview is built on a worker thread; after the await the content is set back
                // on the UI thread.
                string preview = await Task.Run(() => TemplateToolTip(aTemplate, aCodes));
                tip.Content = preview;
            }
            catch (Exception exception)
            {
                DebugLog.Warn("bericht: favoriet voorbeeld: " + exception.Message, "Mail");
                // On failure the tooltip shows only the language codes.
                tip.Content = aCodes;
            }
        };
        return tip;
    }

    private static string TemplateToolTip(Template aTemplate, string aCodes)
    {
        string message = aTemplate.Message ?? string.Empty;
        // Preview is the first 100 characters plus '...' when longer.
        string preview = message.Length > 100 ? message.Substring(0, 100) + "..." : message;
        // With codes, a line such as 'Vertalingen: EN, NL' comes before the preview.
        return string.IsNullOrEmpty(aCodes)
            ? preview
            : T.Or("lbltranslations", "Vertalingen") + ": " + aCodes.Replace(" ", ", ") + "\r\n" + preview;
    }

    private bool CanAddTemplate()
    {
        // Reads the active editor; whitespace-only content cannot be added.
        string aText = IsHtmlMode ? _html.GetHtml() : txtBody.Text;
        if (aText.Trim().Length == 0)
            return false;
        // Een e-mail heeft een onderwerp nodig; bij sms volstaat de tekst.
        return _isSms ? aText.Length > 0 : txtSubject.Text.Length > 0;
    }

    private void PickTemplate(Template aTemplate)
    {
        _template = aTemplate;
        string body = aTemplate.Message ?? string.Empty;
        // An SMS favourite switches to SMS only when the type list still has the SMS item;
        // otherwise it loads as e-mail.
        bool toMobile = aTemplate.Type == TemplateType.SMS && cmbType.Items.Count > TypeSms;

        // Email favourites and HTML-shaped bodies switch to HTML first, so the body lands in the
        // editor.
        if (aTemplate.Type == TemplateType.Email || IsHtml(body))
            this.SetTypeQuiet(TypeHtml);

        if (toMobile)
        {
            // Een sms-favoriet: naar sms-modus, afgekapt op de sms-lengte.
            this.SetTypeQuiet(TypeSms);
            // The SMS body is cut to 640 characters to match the SMS cap.
            this.txtBody.Text = body.Length > 640 ? body.Substring(0, 640) : body;
        }
        else
        {
            this.txtSubject.Text = aTemplate.Subject;
            // The body goes to whichever editor is visible; a plain body is set as text in the
            // HTML editor.
            if (this.txtBody.Visibility == Visibility.Visible)
                this.txtBody.Text = body;
            else if (IsHtml(body))
                _html.SetHtml(body);
            else
                _html.SetText(body);

            // De bijlagen van het favoriet vervangen de huidige, behalve bij een factuur.
            if (!_attachments.Any(a => a.InvoiceId > 0) && _invoice == null)
                _attachments.Clear();
            try
            {
                // An invoice window keeps its attachments and adds none from the favourite.
                if (aTemplate.FileId != null && _invoice == null && aTemplate.Files != null)
                {
                    foreach (EmailFile file in aTemplate.Files)
                        this.AddAttachment(file.FileName, file.Attachment);
                }
            }
            catch (Exception exception)
            {
                DebugLog.Warn("bericht: bijlagen favoriet: " + exception.Message, "Mail");
            }
        }

        _selectedTemplateId = aTemplate.Id;
        // Reapplies the type, since the template may not have changed it, so limits and buttons
        // are current.
        this.ApplyType();
        Title = T.Get("ttlSendMessageForm") + " [" + aTemplate.Description + "]";
        // Records the loaded content before the language choice, which may load a version and
        // record again.
        this.RememberLoadedContent();
        this.RefreshLanguageChoices();
    }

    private void AddTemplate()
    {
        bool html = this.IsHtmlMode;
        string aMessage = html ? _html.GetHtml() : txtBody.Text;
        if (string.IsNullOrWhiteSpace(aMessage))
            return;

        // The type follows the active mode: SMS, HTML as Email, otherwise Text.
        TemplateType aType = _isSms ? TemplateType.SMS : (html ? TemplateType.Email : TemplateType.Text);
        // An SMS has no subject, so its text also serves as the favourite's subject and appears in
        // the title.
        string subject = _isSms ? txtBody.Text : txtSubject.Text;
        try
        {
            // The new favourite becomes current, so a later Save overwrites it.
            _template = _composition.AddFavourite(subject, aMessage, aType, _attachments.ToList());
        }
        catch (Exception exception)
        {
            DebugLog.Warn("bericht: favoriet toevoegen: " + exception.Message, "Mail");
            MessageDialog.Warn(this, exception.Message);
            return;
        }

        this.TemplateSaved = true;
        _selectedTemplateId = _template.Id;
        Title = T.Get("ttlSendMessageForm") + " [" + (_isSms ? subject : txtSubject.Text) + "]";
        // Refreshes the language map so the new favourite's entry is current.
        this.RefreshTemplateList();
    }

    /// <summary>Het gekozen favoriet overschrijven met onderwerp, tekst, type en bijlagen.</summary>
    private bool SaveTemplate()
    {
        if (_template == null)
            return false;
        // Reads whichever editor is visible.
        string aMessage = this.txtBody.Visibility == Visibility.Visible ? txtBody.Text : _html.GetHtml();
        if (string.IsNullOrWhiteSpace(aMessage))
            return false;

        // Maps the selected index back to a type, with HTML stored as Email.
        TemplateType aType = cmbType.SelectedIndex == TypeText
            ? TemplateType.Text
            : (cmbType.SelectedIndex == TypeSms ? TemplateType.SMS : TemplateType.Email);

        try
        {
            _composition.SaveFavourite(_template, txtSubject.Text, aMessage, aType, _attachments.ToList());
        }
        catch (Exception exception)
        {
            DebugLog.Warn("bericht: favoriet opslaan: " + exception.Message, "Mail");
            MessageDialog.Warn(this, exception.Message);
            return false;
        }

        this.TemplateSaved = true;
        // Edit mode shows no favourites list, so the map is not reloaded.
        if (_templateEdit == null)
            this.RefreshTemplateList();

        // Later edits are measured against what was just saved.
        this.RememberLoadedContent();

        return true;
    }

    private void SaveTemplateAndClose_Click(object sender, RoutedEventArgs e)
    {
        // The window stays open when saving fails or there is nothing to save.
        if (this.SaveTemplate())
            Close();
    }

    /// <summary>Het venster voor het beheer van de favorieten.</summary>
    private void MaintainTemplates()
    {
        MessageTemplatesWindow.Maintain(this, _user);
        // The language map is reloaded after the maintenance window returns, as favourites may
        // have changed there.
        this.RefreshTemplateList();
    }

    /// <summary>De taalkeuze vullen met de taalversies van het gekozen sjabloon; zonder
    /// taalversies blijft ze verborgen.</summary>
    private void RefreshLanguageChoices()
    {
        // No template, or SMS mode, means no language versions and a hidden choice.
        List<string> codes = _template == null || _isSms
            ? null
            : _composition.LanguageVersionsOf(_template);

        _suppressLanguageChange = true;
        try
        {
            cmbLanguage.Items.Clear();
            if (codes == null || codes.Count == 0)
            {
                cmbLanguage.Visibility = lblLanguage.Visibility = Visibility.Collapsed;
                // Hiding the choice also turns off per-member language for sending.
                _useMemberLanguage = false;
                return;
            }

            // Automatisch: elk lid in z'n eigen taal; niet bij verkopen.
            if (_sales == null)
                cmbLanguage.Items.Add(new ComboBoxItem { Content = T.Or("lblAutomatic", "Automatisch"), Tag = null });

            cmbLanguage.Items.Add(new ComboBoxItem { Content = T.Or("lblOriginal", "Origineel"), Tag = string.Empty });

            foreach (string code in codes)
                cmbLanguage.Items.Add(new ComboBoxItem { Content = code.ToUpperInvariant(), Tag = code });

            // The default index is set while changes are suppressed, so the handler does not ask
            // or load twice.
            cmbLanguage.SelectedIndex = this.DefaultLanguageIndex();
            cmbLanguage.Visibility = lblLanguage.Visibility = Visibility.Visible;
        }
        finally
        {
            _suppressLanguageChange = false;
        }

        // Loads the default without asking, since the template content was just loaded.
        this.ApplyLanguageChoice(false);
    }

    /// <summary>Bij meer dan één lid automatisch, anders de taal van het lid als die
    /// bestaat, en anders het origineel.</summary>
    private int DefaultLanguageIndex()
    {
        // For example, the items [Automatic, Original, EN, FR]: 3 member ids give 0, one member
        // with 'fr' gives 3, and no match gives 1. Sales have no Automatic item, so aPerMember is
        // -1 there.
        int aPerMember = this.IndexOfLanguage(l => l == null);
        int original = this.IndexOfLanguage(l => l != null && l.Length == 0);

        if (_listTo != null && _listTo.Count > 1 && aPerMember >= 0)
            return aPerMember;

        string memberLanguage = null;
        // Reading the member's language may throw; it is then treated as unknown.
        try { memberLanguage = _member?.LanguageId; } catch { }
        if (!string.IsNullOrEmpty(memberLanguage))
        {
            int aMember = this.IndexOfLanguage(l => string.Equals(l, memberLanguage, StringComparison.OrdinalIgnoreCase));
            if (aMember >= 0)
                return aMember;
        }

        return original;
    }

    private int IndexOfLanguage(Func<string, bool> aMatch)
    {
        // Returns the first item whose Tag matches, or -1.
        for (int i = 0; i < cmbLanguage.Items.Count; i++)
        {
            ComboBoxItem item = cmbLanguage.Items[i] as ComboBoxItem;
            if (item != null && aMatch(item.Tag as string))
                return i;
        }
        return -1;
    }

    private void Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Changes made by code are ignored.
        if (_suppressLanguageChange)
            return;
        this.ApplyLanguageChoice(true);
    }

    /// <summary>Onderwerp en tekst van de gekozen taalversie laden.</summary>
    private void ApplyLanguageChoice(bool aConfirmOverwrite)
    {
        ComboBoxItem aItem = cmbLanguage.SelectedItem as ComboBoxItem;
        if (aItem == null || _template == null)
            return;

        // Aangepaste tekst gaat verloren bij het wisselen van taal: eerst vragen.
        if (aConfirmOverwrite && this.ContentWasEdited())
        {
            // Only a user change asks. Declining puts the previous language back and keeps the
            // edited text.
            if (!MessageDialog.Ask(this, T.Or("msgTemplateLanguageOverwrites",
                    "De tekst is aangepast. Een andere taal kiezen laadt het sjabloon opnieuw en gooit die wijzigingen weg. Doorgaan?")))
            {
                // Terug naar wat er stond, maar zonder dezelfde vraag opnieuw te stellen.
                _suppressLanguageChange = true;
                // The restore runs suppressed so it does not trigger this same question again.
                try { cmbLanguage.SelectedIndex = _appliedLanguageIndex; }
                finally { _suppressLanguageChange = false; }
                return;
            }
        }

        string tag = aItem.Tag as string;
        // The choice is recorded before loading, so SendAsync knows whether to send per member.
        _useMemberLanguage = tag == null;
        _appliedLanguageIndex = cmbLanguage.SelectedIndex;

        // Automatisch en origineel tonen het oorspronkelijke sjabloon.
        string code = string.IsNullOrEmpty(tag) ? string.Empty : tag;
        string subject;
        string message;
        try
        {
            subject = code.Length == 0 ? _template.Subject : _template.GetSubjectForLanguage(code);
            message = code.Length == 0 ? _template.Message : _template.GetMessageForLanguage(code);
        }
        catch (Exception exception)
        {
            DebugLog.Warn("bericht: taalversie: " + exception.Message, "Mail");
            // If the version cannot be read, the current content stays as it is.
            return;
        }

        this.txtSubject.Text = subject;
        if (this.txtBody.Visibility == Visibility.Visible)
            this.txtBody.Text = message;
        else if (IsHtml(message))
            _html.SetHtml(message);
        else
            _html.SetText(message);

        // The loaded version becomes the baseline for ContentWasEdited.
        this.RememberLoadedContent();
    }

    private void RememberLoadedContent()
    {
        // The HTML editor tracks its own edits, so only the text box body is stored.
        _loadedSubject = this.txtSubject.Text;
        _loadedBody = this.txtBody.Text;
    }

    private bool ContentWasEdited()
    {
        // A changed subject counts as an edit in either mode.
        if (this.txtSubject.Text != _loadedSubject)
            return true;

        if (this.txtBody.Visibility == Visibility.Visible)
            return this.txtBody.Text != _loadedBody;

        return _html.IsEdited;
    }

    /// <summary>Versturen in de taal van elk lid gebruikt de sjabloonteksten en niet de
    /// aangepaste tekst; daarom eerst bevestigen.</summary>
    private void ConfirmMemberLanguageBeforeSending()
    {
        if (!_useMemberLanguage || !this.ContentWasEdited())
            return;

        // Declining turns per-member language off for this send and later ones, so the edited text
        // is sent as typed.
        _useMemberLanguage = MessageDialog.Ask(
            this,
            T.Or("msgSendPerLanguageIgnoresChanges",
                "U koos de taal van het lid, maar de tekst is aangepast. Automatisch versturen gebruikt de sjabloonteksten en negeert uw wijzigingen. Doorgaan met automatisch?"));
    }

    // ----------------------------------------------------------------- verzenden

    private async void Send_Click(object sender, RoutedEventArgs e) => await this.SendAsync();

    private async void SendLater_Click(object sender, RoutedEventArgs e)
    {
        // Same guard as SendAsync, so a date is not asked while a send runs or when sending is
        // disabled.
        if (_sending || !this.btnSend.IsEnabled)
            return;

        DateTime aNow = _user.Now.Date;
        // The date can be chosen from today up to two years ahead, starting at today.
        DateTime? date = ChooseDateWindow.Ask(this, T.Or("LBLSELECTDATE", "Selecteer datum"),
            aNow, aNow, aNow.AddYears(2), null, true);
        if (date == null)
            return;

        // SendOn stays set if the send then fails.
        this.SendOn = date;
        await this.SendAsync();
    }

    private async Task SendAsync()
    {
        // Geen tweede verzending terwijl er al een loopt.
        if (_sending || !this.btnSend.IsEnabled)
            return;

        // The body is read from the HTML editor only for the HTML type; otherwise from txtBody.
        string body = this.cmbType.SelectedIndex == TypeHtml ? _html.GetHtml() : txtBody.Text;
        // Asked before the message is built, because the initializer reads _useMemberLanguage.
        this.ConfirmMemberLanguageBeforeSending();
        ComposedMessage aMessage = new ComposedMessage
        {
            Subject = this.txtSubject.Text ?? string.Empty,
            Body = body ?? string.Empty,
            From = this.UseHomeClub ? string.Empty : cmbFrom.SelectedItem as string ?? string.Empty,
            UseHomeClub = this.UseHomeClub,
            CC = _isSms ? string.Empty : (this.txtCc.Text ?? string.Empty),
            BCC = _isSms ? string.Empty : (this.txtBcc.Text ?? string.Empty),
            Attachments = _isSms ? new List<EmailAttachment>() : _attachments.ToList(),
            SaveCopy = chkSaveCopy.IsChecked == true,
            Priority = this.Priority,
            SendOn = this.SendOn,
            Template = _template,
            UseMemberLanguage = _useMemberLanguage,
            Invoice = _invoice,
            InvoiceId = _invoiceId,
            EmployeeId = _employee?.EmployeeId,
            ToEmployees = this.IsEmployeeList,
            Member = _member,
            CheckSmsDailyLimit = this.SmsCheckDailyLimit
        };

        // Het werk en het aantal ontvangers naargelang de bron van de ontvangers.
        Func<IProgress<int>, ComposedSendResult> work;
        int total;
        // Sales go first, by e-mail or SMS. Other e-mail goes per reservation, per member id or
        // per typed address, and other SMS goes last.
        if (_sales != null)
        {
            // Fields are copied into locals that the worker closure captures.
            var sales = _sales;
            bool sms = _isSms;
            total = sales.Count;
            work = p => _composition.QueueForSales(sales, aMessage, sms, p);
        }
        else if (!_isSms)
        {
            if (_reservations != null)
            {
                var reservations = _reservations;
                total = reservations.Count;
                work = p => _composition.QueueForReservations(reservations, aMessage, p);
            }
            else if (_listTo != null)
            {
                var ids = _listTo;
                total = ids.Count;
                work = p => _composition.QueueForMembers(ids, aMessage, p);
            }
            else
            {
                string list = txtTo.Text ?? string.Empty;
                total = list.Split(';').Length;
                work = p => _composition.QueueForAddresses(list, aMessage, p);
            }
        }
        else
        {
            // Ontgrendelde ontvangers worden uit het adresveld gelezen, zonder daglimiet.
            var smsTargets = !_toUnlocked && this.SmsTargets != null ? this.SmsTargets : this.TargetsFromTo();
            if (_toUnlocked)
                aMessage.CheckSmsDailyLimit = false;
            total = smsTargets.Count;
            work = p => _composition.QueueSms(smsTargets, aMessage, p);
        }

        // The busy state is set before the await, so the window and its buttons are locked during
        // the run.
        _sending = true;
        this.SetBusy(true);
        // A maximum of at least 1 keeps the bar valid when there are no recipients.
        progress.Maximum = Math.Max(1, total);
        progress.Value = 0;
        lblProgress.Text = "0 / " + total;
        progressRow.Visibility = Visibility.Visible;

        // Created on the UI thread, so the worker's reports reach the controls there; the value is
        // clamped to the maximum.
        IProgress<int> onProgress = new Progress<int>(v =>
        {
            progress.Value = Math.Min(v, progress.Maximum);
            lblProgress.Text = v + " / " + total;
        });

        ComposedSendResult result;
        try
        {
            // The queueing runs on a worker thread so the window stays responsive.
            result = await Task.Run(() => work(onProgress));
        }
        catch (Exception exception)
        {
            // After a failure the window unlocks and stays open, so the user can retry.
            DebugLog.Warn("bericht: versturen: " + exception, "Mail");
            _sending = false;
            this.SetBusy(false);
            progressRow.Visibility = Visibility.Collapsed;
            MessageDialog.Warn(this, exception.Message);
            return;
        }

        _sending = false;
        // A rejected list keeps the window open and marks nothing as sent.
        if (result.ListRejected)
        {
            this.SetBusy(false);
            progressRow.Visibility = Visibility.Collapsed;
            MessageDialog.Warn(this, T.Get("msgInvalidEMail"));
            return;
        }

        if (result.Invalid.Count > 0)
        {
            // Up to 30 invalid recipients are listed, followed by '…' when there are more. The
            // send still counts as done.
            string list = string.Join(Environment.NewLine, result.Invalid.Take(30))
                + (result.Invalid.Count > 30 ? Environment.NewLine + "…" : string.Empty);
            MessageDialog.Warn(this, T.Get(_isSms ? "msgInvalidMobile" : "msgInvalidEMail"), list);
        }
        // Messages held back by the SMS daily limit are reported with a plural count.
        if (result.DailyLimited > 0)
            MessageDialog.Warn(this, ClubUtilities.ResolvePlural(T.Get("msgSmsDailyLimit", result.DailyLimited), result.DailyLimited));

        this.SetBusy(false);
        this.Sent = true;
        MessageComposer.RaiseMessageSent();
        // Setting DialogResult closes a window opened with ShowDialog and returns true to the
        // caller.
        this.DialogResult = true;
    }

    /// <summary>De mobielnummers uit het adresveld, gescheiden door ';'.</summary>
    private List<ComposedSmsTarget> TargetsFromTo()
    {
        return (txtTo.Text ?? string.Empty)
            .Split(';')
            .Select(a => a.Trim())
            .Where(a => a.Length > 0 && !a.Contains("@"))
            .Select(a => new ComposedSmsTarget { Address = a })
            .ToList();
    }

    /// <summary>Tijdens het versturen kan het bericht niet bewerkt worden.</summary>
    private void SetBusy(bool aBusy)
    {
        // The command bar and fields are disabled as a whole while busy.
        this.bar.IsEnabled = !aBusy;
        this.fieldsCard.IsEnabled = !aBusy;
        // The wait cursor applies to the whole application until it is reset.
        Mouse.OverrideCursor = aBusy ? Cursors.Wait : null;
        // SetButtons sees _sending and keeps sending disabled while a send runs.
        this.SetButtons();
    }
}
