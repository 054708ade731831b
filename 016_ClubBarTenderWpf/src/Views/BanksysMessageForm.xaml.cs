/*
 * Shows a message for a transaction, built from a description and a transaction id. The control
 * passes itself to its view model, so the view model holds a reference to this control and its
 * public ShowLoadingRing and HideLoadingRing. The ring starts spinning in the constructor. The
 * isLoading flag stops a second animation from starting, and HideLoadingRing resets it. No close
 * or unload handlers are attached here.
 */
using Club_BarTender_Wpf.ViewsModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Club_BarTender_Wpf.Views
{
    /// <summary>
    /// Interaction logic for BanksysMessageForm.xaml
    /// </summary>
    public partial class BanksysMessageForm : BaseUserControl
    {
        private bool isLoading = false;
        private BanksysMessageFormViewModel dataContext = null;

        public BanksysMessageForm(string aDescription, int aTransactionId)
        {
            InitializeComponent();
            // The view is handed to the view model as a constructor argument and is also bound to
            // it as DataContext.
            DataContext = dataContext = new BanksysMessageFormViewModel(aDescription, aTransactionId, this);
            ShowLoadingRing();
        }

        public void ShowLoadingRing()
        {
            try
            {
                // --> ShowLoadingRing
                if (!isLoading)
                {
                    // Show the loading ring
                    LoadingRingContainer.Visibility = Visibility.Visible;

                    // Start the arc animation
                    StartArcAnimation();
                    // StartArcAnimation handles its own exceptions, so the flag is set even if
                    // starting the animation failed.
                    isLoading = true;
                }
                // <-- ShowLoadingRing

            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(ShowLoadingRing));
            }
        }

        public void HideLoadingRing()
        {
            try
            {
                // Hiding does not check isLoading, so repeated calls are harmless, and a later
                // ShowLoadingRing can start the ring again.
                LoadingRingContainer.Visibility = Visibility.Collapsed;

                // Stop the loading ring animation if needed
                StopArcAnimation();
                isLoading = false;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(HideLoadingRing));
            }
        }

        private void StartArcAnimation()
        {
            try
            {
                // A missing or non-rotate transform is replaced so the cast below holds. The new
                // transform rotates about (50, 50) in the path's coordinates.
                if (ArcPath.RenderTransform == null || !(ArcPath.RenderTransform is RotateTransform))
                {
                    // RenderTransform setzen
                    ArcPath.RenderTransform = new RotateTransform { Angle = 0, CenterX = 50, CenterY = 50 };
                }

                // DoubleAnimation für Rotationswinkel von 0 bis 360 Grad
                DoubleAnimation rotationAnimation = new DoubleAnimation
                {
                    From = 0,
                    To = 360,
                    Duration = TimeSpan.FromSeconds(1.5), // Geschwindigkeit der Animation
                    RepeatBehavior = RepeatBehavior.Forever // Endlos wiederholen
                };

                // Animation auf den RotateTransform anwenden
                ((RotateTransform)ArcPath.RenderTransform).BeginAnimation(RotateTransform.AngleProperty, rotationAnimation);
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(StartArcAnimation));
            }
        }

        private void StopArcAnimation()
        {
            // Animation stoppen, falls benötigt (optional)
            try
            {
                RotateTransform rotateTransform = ArcPath.RenderTransform as RotateTransform;
                if (rotateTransform != null)
                {
                    // Removing the animation returns Angle to its base value; a new
                    // RotateTransform created above starts at 0.
                    rotateTransform.BeginAnimation(RotateTransform.AngleProperty, null); // Animation stoppen
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(StopArcAnimation));
            }
        }
    }
}
