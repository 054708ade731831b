/*
 * Runs the page where a member signs one required contract. The signature comes either from the
 * WPF canvas, exported to a bitmap, or from the image files named by each signature's Location. It
 * is then stamped onto one page of the PDF at temppath and saved to signedpath. btnSave_Click and
 * btnSignature_Click both lead into Sign_Closing, which calls AddImageToPDF and, once the contract
 * is marked succeeded, shows Next and hides Back. Navigation then goes to the first entry of
 * GlobalValues.Contracts or to the Payment page. The PdfSharp document in OriginalContract is
 * shared by these steps, and Back, Next and Skip dispose it before leaving.
 */
using ClubTablet.Base;
using ClubTablet.Customs;
using ClubTablet.Helpers;
using ClubTablet.Utilities;
using Signature = ClubTablet.Utilities.Signature;
using ClubTablet.Views;
using Drabezo.TorveNo.BusinessLayer;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using ClubTablet.Views;
using System.Linq;
using ClubTablet.Properties;
using ClubTablet.Helpers;
using Drabezo.TorveNo.DataLayer;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using PdfSharp.Drawing;
using System.Windows.Threading;
using System.ComponentModel;
using InputType = ClubTablet.Helpers.InputType;

namespace ClubTablet.ViewModels
{
    // Inside the namespace, so GlobalValues names the shared session before the type of that name.
    using static ClubTablet.Views.MemberChoice;
    public class ContractViewModel : BaseViewModel
    {
        /// <summary>
        /// PdfSharp document opened for modification by AddImageToPDF; kept as a field so Back,
        /// Next, Skip and the error path of Sign_Closing can dispose it before the page is left.
        /// </summary>
        PdfDocument OriginalContract;
        /// <summary>
        /// Raised through WebViewerNavigate; AddImageToPDF raises it after any failure while
        /// stamping the PDF.
        /// </summary>
        public event Action pdfWebViewerNavigate;
        /// <summary>
        /// Filled by ExportToPng from the drawn canvas; btnSave_Click goes on to stamp the PDF only
        /// once this is non-null.
        /// </summary>
        public Bitmap SignatureImg;
        public RequiredContracts currentcontract;
        public ContractViewModel(RequiredContracts _contract)
        {
            currentcontract = _contract;
            // Skip is offered only when the contract allows it; Next stays collapsed until
            // Sign_Closing sees the contract marked succeeded.
            if (_contract.allowskip == true)
            {
                btnSkipVisibility = Visibility.Visible;
            }
            else
            {
                btnSkipVisibility = Visibility.Collapsed;
            }
            btnNextVisibility = Visibility.Collapsed;
            CurrentClub = GlobalValues.currentClub;
            ContractContent = _contract.Content;

        }

        private string _ContractContent;
        public string ContractContent
        {
            get { return _ContractContent; }
            set { _ContractContent = value; OnPropertyChanged("ContractContent"); }
        }

        private Club _CurrentClub;

        public Club CurrentClub
        {
            get { return _CurrentClub; }
            set { _CurrentClub = value; OnPropertyChanged("CurrentClub"); }
        }


        private Visibility _btnSkipVisibility;

        public Visibility btnSkipVisibility
        {
            get { return _btnSkipVisibility; }
            set { _btnSkipVisibility = value; OnPropertyChanged("btnSkipVisibility"); }
        }
        private Visibility _btnBackVisibility;

        public Visibility btnBackVisibility
        {
            get { return _btnBackVisibility; }
            set { _btnBackVisibility = value; OnPropertyChanged("btnBackVisibility"); }
        }

        private Visibility _btnNextVisibility;

        public Visibility btnNextVisibility
        {
            get { return _btnNextVisibility; }
            set { _btnNextVisibility = value; OnPropertyChanged("btnNextVisibility"); }
        }


        private BitmapImage _imgViewer;

        public BitmapImage imgViewer
        {
            get { return _imgViewer; }
            set { _imgViewer = value; OnPropertyChanged("imgViewer"); }
        }



        public void WebViewerNavigate()
        {
            try
            {
                // An exception thrown by any subscriber lands here and goes to HandleGeneralError
                // instead of to the caller.
                pdfWebViewerNavigate?.Invoke();

            }
            catch (Exception e)
            {
                HandleGeneralError(e, "WebViewerNavigate");
            }


        }

        private void btnBack_Click()
        {
            try
            {
                OriginalContract?.Dispose();
                if (CurrentMainViewModel != null) CurrentMainViewModel.NavigationService.GoBack();
            }
            catch (Exception e)
            {
                HandleGeneralError(e, "btnBack_Click");
            }

        }
        private ICommand _BackCommand;
        public ICommand BackCommand
        {
            get
            {
                // Each command is built on first access and cached in its field, so every binding
                // gets the same instance.
                return _BackCommand ??= new CommandHandler(param => btnBack_Click(), true);
            }
        }
        private ICommand _NextCommand;
        public ICommand NextCommand
        {
            get
            {
                return _NextCommand ??= new CommandHandler(param => btnNext_Click(), true);
            }
        }

        private ICommand _SignatureCommand;
        public ICommand SignatureCommand
        {
            get
            {
                return _SignatureCommand ??= new CommandHandler(param => btnSignature_Click(), true);
            }
        }
        private ICommand _ScanCommand;
        public ICommand ScanCommand
        {
            get
            {
                return _ScanCommand ??= new CommandHandler(param => btnScan_Click(), true);
            }
        }
        private ICommand _HomeCommand;
        public ICommand HomeCommand
        {
            get
            {
                return _HomeCommand ??= new CommandHandler(param => btnHome_Click(), true);
            }
        }
        private ICommand _SkipCommand;
        public ICommand SkipCommand
        {
            get
            {
                return _SkipCommand ??= new CommandHandler(param => btnSkip_Click(), true);
            }
        }
        /// <summary>
        /// btnSave_Click accepts a drawn signature only when this exceeds 10; ClearButton_Click
        /// resets it to 0, and nothing in this class increments it.
        /// </summary>
        public int counter = 0;

        private void btnNext_Click()
        {
            try
            {
                if (CurrentMainViewModel == null) return;
                OriginalContract?.Dispose();
                try
                {
                    // The unsigned temp copy of the PDF is removed before moving on; any failure
                    // is swallowed so navigation still takes place.
                    if (File.Exists(currentcontract.temppath))
                    {
                        try
                        {
                            File.Delete(currentcontract.temppath);
                        }
                        catch { }
                    }
                }
                catch { }

                // Example: with two contracts where one has succeeded false, the page for
                // Contracts[0] opens; when all have succeeded, or the list is null or empty,
                // Payment opens.
                if (GlobalValues.Contracts != null && GlobalValues.Contracts.Count > 0)
                {
                    if (GlobalValues.Contracts.Any(t => t.succeeded == false))
                    {
                        CurrentMainViewModel.NavigationService.Navigate(new Contract(GlobalValues.Contracts[0]));
                    }
                    else
                    {
                        CurrentMainViewModel.NavigationService.Navigate(new Payment());
                    }
                }
                else
                {
                    CurrentMainViewModel.NavigationService.Navigate(new Payment());
                }

            }
            catch (Exception e)
            {
                HandleGeneralError(e, "btnNext_Click");
            }
        }
        public void btnSignature_Click()
        {
            try
            {
                // Only signatures with a file Location are loaded; each file becomes that
                // signature's bitmap, which AddImageToPDF later picks up because it draws only
                // signatures whose bitmap is set.
                foreach (var sig in currentcontract.signatures.Where(t => !string.IsNullOrEmpty(t.Location)))
                {


                    Bitmap bitmap = new Bitmap(sig.Location);
                    sig.bitmap = bitmap;
                
                }
                Sign_Closing();
            }
            catch (Exception e)
            {
                HandleGeneralError(e, "btnSignature_Click");
            }


        }

        private void Sign_Closing()
        {
            try
            {


                // AddImageToPDF reports its own failures with a dialog and returns false, so
                // this catch only sees errors raised here, such as from the property setters.
                signsucceeded = AddImageToPDF();
                // The buttons switch on the contract's own succeeded flag, not on the value
                // AddImageToPDF returns.
                if (currentcontract.succeeded)
                {
                    btnNextVisibility = Visibility.Visible;
                    btnBackVisibility = Visibility.Hidden;
                    if (GlobalValues.CreatedMembers != null) GlobalValues.CreatedMembers.Clear();
                }
            }
            catch (Exception ex)
            {
                // Any failure here shows the translated error, releases the PDF and returns to the
                // previous page.
                MyDialogViewModel.Prompt(ClubTablet.Utilities.Translate.TranslateCodeBehind("ErrorCreateSignature", GlobalValues.GlobalLanguage), "", "", InputType.Ok, null, false);
                OriginalContract?.Dispose();
                if (CurrentMainViewModel != null) CurrentMainViewModel.NavigationService.GoBack();

            }

        }
        
        /// <summary>
        /// Encodes the bitmap as PNG into a new MemoryStream; the caller owns the stream.
        /// </summary>
        public static MemoryStream Convert(Bitmap bitmap)
        {
            var ms = new MemoryStream();
            bitmap.Save(ms, ImageFormat.Png);
            return ms;
        }
        private void DrawGif(XGraphics gfx, XImage image, Signature sign)
        {
            try {

                // The image is drawn at half of 337.5 by 150 points, that is 168.75 by 75. It is
                // offset from the signature's dx and dy: for dx 500 and dy 400 it lands at x (500
                // − 337.5) / 2 = 81.25 and y (400 − 150) / 2 = 125.
                double image_width_dot = 337.5;
                double image_height_dot = 150;
        
                // Turns off smoothing when the image is scaled onto the page.
                image.Interpolate = false;
                gfx.DrawImage(image, (sign.dx - image_width_dot) / 2, (sign.dy - image_height_dot) / 2, image_width_dot / 2, image_height_dot / 2);
            }
            catch(Exception e)
            {
                HandleGeneralError(e,"DrawGif");
            }
        }

        private bool AddImageToPDF()
        {

            try
            {
                // With an empty temppath nothing is stamped and the method still returns true.
                if (!String.IsNullOrEmpty(currentcontract.temppath))
                {
                    OriginalContract = PdfReader.Open(currentcontract.temppath, PdfDocumentOpenMode.Modify);
                    #region Settings
                    OriginalContract.Options.FlateEncodeMode = PdfFlateEncodeMode.BestCompression;
                    OriginalContract.Options.UseFlateDecoderForJpegImages = PdfUseFlateDecoderForJpegImages.Automatic;
                    OriginalContract.Options.EnableCcittCompressionForBilevelImages = true;
                    OriginalContract.Options.ColorMode = PdfColorMode.Rgb;



                    OriginalContract.Options.NoCompression = false;
                    OriginalContract.Options.CompressContentStreams = true;
                    #endregion

                    // pagenumber is used as a zero-based index into Pages; an out-of-range value
                    // throws and ends in the catch below.
                    XGraphics gfx = XGraphics.FromPdfPage(OriginalContract.Pages[currentcontract.pagenumber]);

                    foreach (Signature sign in currentcontract.signatures.Where(t => t.bitmap != null))
                    {
                        // Divisor that shrinks wide signatures toward about 300 pixels: width 1200
                        // gives 4, so 300 wide; width 299 floors to 0 and is raised to 1, so no
                        // shrinking.
                        int size = Math.Max(1, (int)Math.Floor(sign.bitmap.Width / (decimal)300));
                        try
                        {
                            if (sign.member != null)
                            {
                                // A PNG copy of each member's signature is written to the data
                                // folder, named with member id, ANSI full name and a
                                // minute-resolution timestamp; failures to write it are ignored.
                                sign.bitmap.Save(System.IO.Path.Combine(Drabezo.TorveNo.BusinessLayer.ClientFolders.DataFolder, "Signature-" + sign.member.MemberId + "-" + sign.member.FullNameANSI + DateTime.Now.ToString("dd-MM-yyyy-HH-mm") + ".png"), System.Drawing.Imaging.ImageFormat.Png);
                            }
                        }
                        catch { }

                        
                        // The bitmap is resized by the divisor above, PNG-encoded and loaded as an
                        // XImage for PdfSharp.
                        XImage image = XImage.FromStream(Convert(
                        new Bitmap(
                        sign.bitmap,
                        new System.Drawing.Size(((int)sign.bitmap.Width / size), ((int)sign.bitmap.Height / size)))));


                        DrawGif(gfx, image, sign);

                    }


                    // The stamped document is written to signedpath, leaving temppath unchanged,
                    // then closed and disposed.
                    OriginalContract.Save(currentcontract.signedpath);
                    OriginalContract.Close();
                    OriginalContract.Dispose();
                    Spire.Pdf.PdfDocument Document = new Spire.Pdf.PdfDocument();
                    Document.LoadFromFile(currentcontract.signedpath);
                    var fileName = System.IO.Path.GetTempFileName() + ".jpg";
                    // Every signature of the contract is marked succeeded, including any that had
                    // no bitmap and were not drawn.
                    foreach(var item in currentcontract.signatures)
                    {
                        item.succeeded = true;
                    }


                    #region hidesign

                    // When the contract belongs to a member subscription, a contract record is
                    // inserted from the subscription's begin date to the end date its subscription
                    // calculates, tagged "SignContract".
                    if (currentcontract != null && currentcontract.MemberSubscription != null)
                    {
                        string signedcontent = "";
                        string Htmlstring = "";
                        if (!string.IsNullOrEmpty(currentcontract.Content))
                        {
                            signedcontent = currentcontract.Content;
                            Htmlstring = currentcontract.MemberSubscription.Member.ReplaceWithMemberInfo(signedcontent);
                        }

                        var enddate = currentcontract.MemberSubscription.Subscription.CalculateContractEndDate(currentcontract.MemberSubscription.BeginDate);

                        currentcontract.MemberSubscription.InsertContract(currentcontract.MemberSubscription.BeginDate, enddate, "SignContract", null, "");
                    }
                    #endregion

                }
            }

            catch (Exception)
            {
                MyDialogViewModel.Prompt(ClubTablet.Utilities.Translate.TranslateCodeBehind("ErrorCreateSignature", GlobalValues.GlobalLanguage), "", "", InputType.Ok, null, false);
                WebViewerNavigate();
                return false;
            }
            return true;

        }

        private void btnScan_Click()
        {
        }

        /// <summary>
        /// Handler for the dialog answer attached in btnHome_Click. It detaches itself so one
        /// answer is handled once. Any answer other than "False" clears and drops the shared
        /// session. Then, on the UI thread, it walks back to the first page and removes every back
        /// entry.
        /// </summary>
        private void ExitForm(string returnvalue = null)
        {
            try
            {
                if (CurrentMainViewModel == null) return;
                MyDialogViewModel.LastPromptvalue -= ExitForm;
                if (returnvalue == "False") return;
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    GlobalValues.Clear();
                    GlobalValues = null;
                    if (CurrentMainViewModel.NavigationService.CanGoBack || CurrentMainViewModel.NavigationService.CanGoForward)
                    {
                        while (CurrentMainViewModel.NavigationService.CanGoBack)
                        {
                            CurrentMainViewModel.NavigationService.GoBack();
                        }
                        // RemoveBackEntry returns null once the back stack is empty, which ends
                        // the loop.
                        var entry = CurrentMainViewModel.NavigationService.RemoveBackEntry();
                        while (entry != null)
                        {
                            entry = CurrentMainViewModel.NavigationService.RemoveBackEntry();
                        }
                    }
                }));


            }
            catch (Exception e)
            {
                HandleGeneralError(e, "ExitForm");
            }
        }

        private void btnHome_Click()
        {
            try
            {
                // The handler is attached before the prompt is shown, so the answer reaches
                // ExitForm.
                MyDialogViewModel.LastPromptvalue += ExitForm;
                MyDialogViewModel.Prompt(ClubTablet.Utilities.Translate.TranslateCodeBehind("AreYouSureClose", GlobalValues.GlobalLanguage), "", "", InputType.OkNok, null, false);

            }
            catch (Exception e)
            {
                HandleGeneralError(e, "btnHome_Click");
            }
        }
        /// <summary>
        /// Unlike btnNext_Click, this opens Contracts[0] whenever the list has entries, without
        /// checking succeeded flags, and leaves the temp PDF in place.
        /// </summary>
        private void btnSkip_Click()
        {

            try
            {
                if (CurrentMainViewModel == null) return;
                OriginalContract?.Dispose();
                if (GlobalValues.Contracts != null && GlobalValues.Contracts.Count > 0)
                {
                    CurrentMainViewModel.NavigationService.Navigate(new Contract(GlobalValues.Contracts[0]));
                }
                else
                {
                    CurrentMainViewModel.NavigationService.Navigate(new Payment());
                }
            }
            catch (Exception e)
            {
                HandleGeneralError(e, "btnSkip_Click");
            }


        }
        /// <summary>
        /// Result of the last AddImageToPDF call; btnSave_Click moves on to the next page only when
        /// it is true.
        /// </summary>
        private bool signsucceeded = false;
        #region CanvasSignature


        private ICommand _SaveCommand;
        public ICommand SaveCommand
        {
            get
            {
                return _SaveCommand ??= new CommandHandler(param => btnSave_Click(), true);
            }
        }
        private ICommand _ClearCommand;
        public ICommand ClearCommand
        {
            get
            {
                return _ClearCommand ??= new CommandHandler(param => ClearButton_Click(), true);
            }
        }

        public bool IsTermsAndConditionChecked
        {
            get { return _IsTermsAndConditionChecked; }
            set { _IsTermsAndConditionChecked = value; OnPropertyChanged("IsTermsAndConditionChecked"); }
        }

        private Canvas _paintSurface;
        private bool _IsTermsAndConditionChecked;

        public Canvas paintSurface
        {
            get { return _paintSurface; }
            set { _paintSurface = value; OnPropertyChanged("paintSurface"); }
        }
        /// <summary>
        /// Writes a 28-point caption at (10, 10) on the canvas: the member's full name, or the
        /// signature's Description when there is no member, followed by today's date.
        /// ClearButton_Click removes only Line children, so this caption survives clearing and
        /// appears in the exported image.
        /// </summary>
        public void SetCanvas(Signature sign)
        {
            try {
                if (sign.member != null)
                {
                    TextBlock textBlock = new TextBlock()
                    {
                        FontSize = 28,
                        Text = sign.member.FullName + "  " + DateTime.Now.ToString("dd/MM/yyyy")
                    };
                    // A resource reference rather than a fixed brush, so the caption follows the
                    // theme's "Foreground" resource.
                    textBlock.SetResourceReference(TextBlock.ForegroundProperty, "Foreground");
                    Canvas.SetLeft(textBlock, 10);
                    Canvas.SetTop(textBlock, 10);

                    paintSurface.Children.Add(textBlock);
                }
                else
                {
                    TextBlock textBlock = new TextBlock()
                    {
                        FontSize = 28,
                        Text = sign.Description + "  " + DateTime.Now.ToString("dd/MM/yyyy")
                    };
                    textBlock.SetResourceReference(TextBlock.ForegroundProperty, "Foreground");
                    Canvas.SetLeft(textBlock, 10);
                    Canvas.SetTop(textBlock, 10);
                    paintSurface.Children.Add(textBlock);

                }

                ScaleTransform scaleTransform = new ScaleTransform(1, 1);

            }
            catch (Exception e)
            {
                HandleGeneralError(e, "SetCanvas");
            }
        }


        void btnSave_Click()
        {
            try {
                // The terms check comes first, then the signature must have more than 10 counted
                // steps before the canvas is exported; otherwise a translated message is shown.
                if (IsTermsAndConditionChecked == false)
                {
                    MyDialogViewModel.Prompt(Translate.TranslateCodeBehind("CheckTermsAndConditions", GlobalValues.GlobalLanguage), Translate.TranslateCodeBehind("Signature", GlobalValues.GlobalLanguage), "", InputType.Ok, null, false);
                }
                else if (counter > 10)
                {
                    ExportToPng(paintSurface);
                }
                else
                {
                    MyDialogViewModel.Prompt(Translate.TranslateCodeBehind("SignatureNotValid", GlobalValues.GlobalLanguage), Translate.TranslateCodeBehind("Signature", GlobalValues.GlobalLanguage), "", InputType.Ok, null, false);
                }
                // With no exported signature, the first PDF page is rendered at 192 dpi to a temp
                // JPEG and shown in imgViewer, and nothing is signed.
                if (SignatureImg == null)
                {
                    if (File.Exists(currentcontract.temppath))
                    {
                        Spire.Pdf.PdfDocument Documenttest = new Spire.Pdf.PdfDocument(currentcontract.temppath);
                        var fileName = System.IO.Path.GetTempFileName() + ".jpg";
                        Documenttest.SaveAsImage(0, 192, 192).Save(fileName);
                        imgViewer = new BitmapImage(new Uri(fileName, UriKind.Absolute));

                    }

                    return;
                }

                // Stamps the PDF first, then, if that worked, moves on to the next contract or to payment.
                Sign_Closing();
                if (signsucceeded) btnNext_Click();
            }
            catch (Exception e)
            {

                HandleGeneralError(e, "btnSave_Click");
            }



        }


        /// <summary>
        /// Renders the canvas at its actual size and 96 dpi to a PNG in memory, then copies it into
        /// a GDI+ bitmap. A canvas that has not been laid out has zero size, which makes the render
        /// throw and ends in HandleGeneralError.
        /// </summary>
        public void ExportToPng(Canvas surface)
        {
            try {
                System.Windows.Size size = new System.Windows.Size(surface.ActualWidth, surface.ActualHeight);



                RenderTargetBitmap bmp = new RenderTargetBitmap(
                (int)size.Width, (int)size.Height, 96d, 96d,
                PixelFormats.Pbgra32);

                bmp.Render(surface);

                PngBitmapEncoder pngImage = new PngBitmapEncoder();
                pngImage.Frames.Add(BitmapFrame.Create(bmp));
                MemoryStream pngStream = new MemoryStream();
                pngImage.Save(pngStream);
                // The bitmap read from the stream is copied so SignatureImg does not depend on the
                // stream, which is disposed below.
                using (Bitmap streamBitmap = new Bitmap(pngStream))
                {
                    SignatureImg = new Bitmap(streamBitmap);
                }
                if (currentcontract.signatures != null)
                {
                    // Only the first signature receives the drawn image; an empty signature list
                    // throws here.
                    currentcontract.signatures[0].bitmap = SignatureImg;
                }
                pngStream.Dispose();
            }
            catch (Exception e)
            {
                HandleGeneralError(e, "ExportToPng");
            }

        }

        /// <summary>
        /// Resets the step counter and removes the drawn lines while keeping other children, such
        /// as the caption from SetCanvas.
        /// </summary>
        private void ClearButton_Click()
        {
            try {
                counter = 0;
                List<Line> dellines = new List<Line>();
                // Lines are gathered first and removed in a second loop, because removing from
                // Children while enumerating it throws.
                foreach (var item in paintSurface.Children)
                {
                    if (item is Line) dellines.Add((Line)item);
                }
                foreach (var item in dellines)
                {
                    paintSurface.Children.Remove(item);
                }

            }
            catch (Exception e)
            {
                HandleGeneralError(e, "ClearButton_Click");
            }
        }
        #endregion








    }
}
