/*
 * Backs a signature dialog. SetCanvas puts a header and a terms checkbox on the canvas that the
 * view supplies. Strokes drawn as Line elements can be wiped with the clear command, and the save
 * command turns the canvas into a bitmap. paintSurface must be set before SetCanvas runs, and
 * SetCanvas must run before saving, because until then _check is null and saving only shows the
 * terms prompt. A save that passes both checks stores the image in SignatureImg and raises
 * RequestClose; cancel raises RequestClose without storing anything.
 */
using ClubTablet.Base;
using ClubTablet.Customs;
using ClubTablet.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace ClubTablet.ViewModels
{
    public class SignatureViewModel : BaseViewModel
    {
        #region field/prop
        /// <summary>
        /// Stays null until a save passes both checks and the export succeeds, so it is still null
        /// after a cancel.
        /// </summary>
        public Bitmap SignatureImg;
        Signature sign;
        /// <summary>
        /// Must be above 10 for a save to count as a signature. The only write to it in this class
        /// is the reset to zero when the lines are cleared.
        /// </summary>
        public int counter;
        CheckBox _check;

        /// <summary>
        /// Raised for both a successful save and a cancel, so a listener cannot tell which one
        /// happened from the event alone.
        /// </summary>
        public event Action RequestClose;

        private Canvas _paintSurface;
        public Canvas paintSurface
        {
            get => _paintSurface;
            set
            {
                _paintSurface = value;
                OnPropertyChanged(nameof(paintSurface));
            }
        }
        #endregion
        #region init
        public SignatureViewModel(Signature _sign)
        {
            sign = _sign;
        }
         private void Close()
        {
            RequestClose?.Invoke();
        }
        #endregion
        #region Method

        private void btnSave_Click()
        {
            try
            {
                // This check comes first, so an unticked box, or a null one before SetCanvas,
                // shows the terms message even when enough has been drawn. An indeterminate
                // IsChecked also counts as unticked.
                if (_check?.IsChecked != true)
                {
                    var t = Translate.TranslateCodeBehind("CheckTermsAndConditions", GlobalValues.GlobalLanguage);
                    var title = Translate.TranslateCodeBehind("Signature", GlobalValues.GlobalLanguage);
                    MyDialogViewModel.Prompt(t, title);
                }
                else if (counter > 10)
                {
                    ExportToPng(paintSurface);
                    // ExportToPng catches its own exceptions, so the dialog still closes even if
                    // the image could not be made.
                    Close();
                }
                else
                {
                    var t = Translate.TranslateCodeBehind("SignatureNotValid", GlobalValues.GlobalLanguage);

                    var title = Translate.TranslateCodeBehind("Signature", GlobalValues.GlobalLanguage);
                    MyDialogViewModel.Prompt(t, title);
                }

            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "btnSave_Click");
            }
        }
        public void ExportToPng(Canvas surface)
        {
            try
            {
                // ActualWidth and ActualHeight are zero until layout has run, and the int casts
                // truncate, so a 400.6 by 200.9 canvas gives a 400 by 200 image.
                System.Windows.Size pngsize = new System.Windows.Size(surface.ActualWidth, surface.ActualHeight);
                // At 96 dpi one device-independent unit maps to one pixel, so the bitmap matches
                // the canvas's layout size.
                RenderTargetBitmap bmp = new RenderTargetBitmap((int)pngsize.Width, (int)pngsize.Height, 96, 96, PixelFormats.Pbgra32);

                bmp.Render(surface);

                BitmapFrame frame = BitmapFrame.Create(bmp);
                PngBitmapEncoder encoder1 = new PngBitmapEncoder();
                encoder1.Frames.Add(frame);

                MemoryStream stream1 = new MemoryStream();
                encoder1.Save(stream1);
                // System.Drawing.Bitmap keeps reading from its source stream, so the image is
                // copied into a bitmap that does not depend on the stream before it is disposed.
                using (var streamBmp = new System.Drawing.Bitmap(stream1))
                {
                    SignatureImg = new System.Drawing.Bitmap(streamBmp);
                }
                stream1.Dispose();

            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "ExportToPng");
            }
        }

        public void SetCanvas()
        {
            try
            {
                if (sign.member != null)
                {
                    TextBlock txtBlock = new TextBlock();
                    txtBlock.FontSize = 28;
                    // The header is the member's full name, two spaces and today's date as
                    // day/month/year. The else branch builds the same header from the description
                    // when there is no member.
                    txtBlock.Text = sign.member.FullName + "  " + DateTime.Now.ToString("dd/MM/yyyy");
                    txtBlock.SetResourceReference(TextBlock.ForegroundProperty, "Foreground");
                    Canvas.SetLeft(txtBlock, 10);
                    Canvas.SetTop(txtBlock, 10);
                    this.paintSurface.Children.Add(txtBlock);
                }
                else
                {
                    TextBlock txtBlock = new TextBlock();
                    txtBlock.FontSize = 28;
                    txtBlock.Text = sign.Description + "  " + DateTime.Now.ToString("dd/MM/yyyy");
                    txtBlock.SetResourceReference(TextBlock.ForegroundProperty, "Foreground");
                    Canvas.SetLeft(txtBlock, 10);
                    Canvas.SetTop(txtBlock, 10);
                    this.paintSurface.Children.Add(txtBlock);
                }
                
                // A new checkbox is made on every call, so calling SetCanvas twice adds a second
                // header and checkbox, and _check refers only to the last one.
                _check = new CheckBox();
                _check.SetResourceReference(TextBlock.ForegroundProperty, "Foreground");
                _check.FontSize = 18;
                _check.Content = Translate.TranslateCodeBehind("AgreeToTermsAndConditions", GlobalValues.GlobalLanguage);
                // An identity scale around the centre leaves the checkbox's rendered size
                // unchanged.
                ScaleTransform scale = new ScaleTransform(1.0, 1.0);
                _check.RenderTransformOrigin = new System.Windows.Point(0.5, 0.5);
                _check.RenderTransform = scale;
                Canvas.SetLeft(_check, 150);
                Canvas.SetBottom(_check, 10);
                this.paintSurface.Children.Add(_check);
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SetCanvas");
            }
        }
        private void ClearButton_Click()
        {
            try
            {
                counter = 0;
                List<Line> lines = new List<Line>();
                // Lines are collected first because removing items from Children while enumerating
                // it would throw. The header TextBlock and the checkbox are not Lines, so they
                // stay on the canvas.
                foreach (var line in paintSurface.Children)
                {
                    if (line is Line)
                    {
                        lines.Add((Line)line);
                    }
                }
                foreach (Line line in lines)
                {
                    paintSurface.Children.Remove(line);

                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "ClearButton_Click");
            }
        }
        private void CancelButton_Click()
        {
            Close();
        }
        #endregion

        #region Commands
        private ICommand _SaveCommand;
        public ICommand SaveCommand
        {
            get
            {
                // Created on first read and cached, so every binding gets the same command
                // instance. The same pattern is used for ClearCommand and CancelCommand.
                return _SaveCommand ?? (_SaveCommand = new CommandHandler(param => { btnSave_Click(); return; }, true));
            }
        }
        private ICommand _ClearCommand;

        public ICommand ClearCommand
        {
            get
            {
                return _ClearCommand ?? (_ClearCommand = new CommandHandler(param => { ClearButton_Click(); return; }, true));
            }
        }
        private ICommand _CancelCommand;

        public ICommand CancelCommand
        {
            get
            {
                return _CancelCommand ?? (_CancelCommand = new CommandHandler(param => { CancelButton_Click(); return; }, true));
            }
        }
        #endregion
    }
}
