using ClubTablet.Helpers;
using ClubTablet.ViewModels;
using System;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using InputType = ClubTablet.Helpers.InputType;

namespace ClubTablet.Views
{
    public partial class WebcamPage : Page
    {
        WebcamPageViewModel dataContext;

        public WebcamPage(ClubTablet.Utilities.RequiredPictures requiredPictures)
        {
            dataContext = new WebcamPageViewModel(requiredPictures);

            InitializeComponent();

            // Set data context
            this.DataContext = dataContext;
        }

        /// <summary>
        /// Runs inside InitializeComponent in the constructor, after dataContext is set; the
        /// old camera is cleared before devices are listed and a new one started.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        { 
            base.OnInitialized(e);
            try
            {
                if (dataContext != null)
                {
                    dataContext.thrashOldCamera();
                    dataContext.GetVideoDevices();
                    dataContext.StartCamera();
                }
            }
            catch (Exception ex)
            {
                // Any camera start failure is shown to the user as the full exception text in an
                // OK dialog; the discard ignores the dialog result.
                MyDialogViewModel.Prompt(ex.ToString(), "", "", InputType.Ok, null, false);
            }
        }
    }
}
