/*
 * Shows a contract for the member to read and sign. The constructor builds a ContractViewModel
 * from the contract, hands it the paintSurface canvas and hooks the Loaded event. Contract_Loaded
 * starts WebView2 and shows the view model's ContractContent string. Page_Loaded builds a
 * filled-in PDF on a background thread, works out the signed-file path, then renders the first one
 * or two pages as JPEG previews. The mouse handlers draw the signature on paintSurface as short
 * black line segments, each one counted in dataContext.counter.
 */
using Drabezo.TorveNo.BusinessLayer;
using ClubTablet.Utilities;
using ClubTablet.ViewModels;
using Microsoft.Web.WebView2.Core;
using PdfSharp;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace ClubTablet.Views
{
    /// <summary>
    /// Interaction logic for Contract.xaml
    /// </summary>
    public partial class Contract : Page
    {
        private ContractViewModel dataContext;

        public Contract(RequiredContracts _contract)
        {
            InitializeComponent();
            // The same instance is the binding source and the field the handlers below use.
            DataContext = dataContext = new ContractViewModel(_contract);

            // The canvas is handed over before btnSignature_Click runs, so that call already sees
            // it.
            dataContext.paintSurface = this.paintSurface;
            dataContext.btnSignature_Click();
            Loaded += new RoutedEventHandler(Contract_Loaded);

            dataContext.pdfWebViewerNavigate += DataContext_pdfWebViewerNavigate;
        }

        private void Contract_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Dispatcher.Invoke(async () =>
                {
                    await pdfWebViewer.EnsureCoreWebView2Async();
                    // NavigateToString needs CoreWebView2, which exists only once the await above
                    // has finished.
                    pdfWebViewer.CoreWebView2.NavigateToString(dataContext.ContractContent);
                    dataContext.Loading = false;
                });
                dataContext.Loading = false;

            }
            catch (Exception ex)
            {
                dataContext.HandleGeneralError(ex, nameof(Contract_Loaded));
            }
        }

        private void DataContext_pdfWebViewerNavigate()
        {

        }

        /// <summary>
        /// End of the last drawn segment and the start of the next one.
        /// </summary>
        Point currentPoint = new Point();

        private void Canvas_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ButtonState == MouseButtonState.Pressed)
                {
                    // Resetting the start point on press keeps a new stroke from joining the end
                    // of the previous one.
                    currentPoint = e.GetPosition(paintSurface);
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(Canvas_MouseDown_1));
            }
        }

        private void Canvas_MouseMove_1(object sender, MouseEventArgs e)
        {
            try
            {
                // Each move with the left button down adds one segment, e.g. from (10,10) to
                // (14,12), and then (14,12) becomes the start of the next.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    dataContext.counter++;
                    Line line = new Line();

                    line.StrokeThickness = 4;
                    line.Stroke = Brushes.Black;
                    line.X1 = currentPoint.X;
                    line.Y1 = currentPoint.Y;


                    line.X2 = e.GetPosition(paintSurface).X;
                    line.Y2 = e.GetPosition(paintSurface).Y;

                    currentPoint = e.GetPosition(paintSurface);

                    paintSurface.Children.Add(line);
                }
            }
            catch (Exception ex)
            {
                dataContext.HandleGeneralError(ex, nameof(Canvas_MouseMove_1));
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                BackgroundWorker backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += (s, ev) =>
                {
                    try
                    {
                        // The contract's own member is used first, and the globally selected
                        // member otherwise.
                        Member mbr = dataContext.currentcontract.member ?? MemberChoice.GlobalValues.CurrentMember;
                        // If this throws, the catch leaves temppath unchanged, and the completion
                        // handler checks that the file exists.
                        dataContext.currentcontract.temppath = SavePDF._SavePDF(dataContext.currentcontract.originalpath, mbr);
                        // PDF filepath
                        dataContext.currentcontract.signedpath = System.IO.Path.Combine(ClientFolders.DataFolder, "Signed_" + mbr.MemberId + "_" + dataContext.currentcontract.name + "_" + dataContext.currentcontract.createdate.ToString("yyyyMMddmmssff") + ".pdf");
                    }
                    catch (Exception ex)
                    {
                    }
                };
                // Started from the UI thread, BackgroundWorker raises RunWorkerCompleted there, so
                // the image controls can be set directly.
                backgroundWorker.RunWorkerCompleted += (s, ev) =>
                {
                    if (System.IO.File.Exists(dataContext.currentcontract.temppath))
                    {

                        Spire.Pdf.PdfDocument doc = new Spire.Pdf.PdfDocument(dataContext.currentcontract.temppath);
                        // GetTempFileName creates a unique .tmp file, and adding ".jpg" gives a
                        // separate path to write the image to.
                        string imagepath1 = System.IO.Path.GetTempFileName() + ".jpg";
                        // Renders page index 0 at 192 DPI on both axes.
                        doc.SaveAsImage(0, 192, 192).Save(imagepath1);

                        imgViewer.Source = new BitmapImage(new Uri(imagepath1, UriKind.Absolute));
                        // Only the second page gets a preview, and its row takes zero height when
                        // the document has a single page.
                        if (doc.Pages.Count > 1)
                        {
                            SecondImage.Height = new GridLength(1, GridUnitType.Star);
                            string imagepath2 = System.IO.Path.GetTempFileName() + ".jpg";
                            doc.SaveAsImage(1, 192, 192).Save(imagepath2);
                            imgViewer2.Source = new BitmapImage(new Uri(imagepath2, UriKind.Absolute));
                        }
                        else
                        {
                            SecondImage.Height = new GridLength(0);
                        }
                    }
                    else
                    {
                        // No temp PDF means creation failed, so the user gets a translated error
                        // prompt.
                        MyDialogViewModel.Prompt(Utilities.Translate.TranslateCodeBehind("ErrorCreateContract", GlobalValues.GlobalLanguage), "", "", ClubTablet.Helpers.InputType.Ok);
                    }
                    // The loading state is cleared on both branches.
                    dataContext.Loading = false;
                };
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(Page_Loaded));
            }
        }
    }
}
