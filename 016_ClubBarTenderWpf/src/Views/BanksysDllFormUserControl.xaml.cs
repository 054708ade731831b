/*
 * Shows progress and outcome for a transaction created from a member id and an amount. The loading
 * ring starts spinning as soon as the control is constructed. When the view model raises
 * RequestHideLoading, the ring stops and either the success or the alert image appears, depending
 * on IsTransactionDone. RequestClose closes the host window stored in Tag, and Unloaded detaches
 * both view-model handlers and itself. The ring is a path rotated by an endless angle animation on
 * a RotateTransform.
 */
using Club_BarTender_Wpf.ViewsModel;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace Club_BarTender_Wpf.Views
{
    /// <summary>
    /// Interaction logic for BanksysDllFormUserControl.xaml
    /// </summary>
    public partial class BanksysDllFormUserControl : BaseUserControl
    {
        private BanksysDllFormUserControlViewModel dataContext = null;
        /// <summary>
        /// True while the ring animation runs. It stops ShowLoadingRing from starting a second
        /// animation on top of the first.
        /// </summary>
        private bool isLoading = false;

        public BanksysDllFormUserControl(int aMemberId, double aAmount)
        {
            InitializeComponent();
            dataContext = new BanksysDllFormUserControlViewModel(aMemberId, aAmount);
            DataContext = dataContext;
            dataContext.RequestClose += DataContext_RequestClose;
            dataContext.RequestHideLoading += DataContext_RequestHideLoading;
            this.Unloaded += BanksysDllFormUserControl_Unloaded;
            // Called after the handlers are attached, so the ring is visible from the first render
            // until the view model asks to hide it.
            ShowLoadingRing();
        }

        private void DataContext_RequestHideLoading()
        {
            try
            {
                // The ring is hidden before the images are switched, so it never sits over the
                // outcome.
                HideLoadingRing();
                if (dataContext != null)
                {
                    // If dataContext is null, only the ring is hidden and neither image changes.
                    if (dataContext.IsTransactionDone)
                    {
                        ImgSuccess.Visibility = Visibility.Visible;
                        ImgAlert.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        ImgSuccess.Visibility = Visibility.Collapsed;
                        ImgAlert.Visibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception ex) 
            {
                HandleGeneralError(ex, nameof(DataContext_RequestHideLoading));
            }
        }

        private void BanksysDllFormUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // → Event deregistrieren, damit das ViewModel und alles, was daran hängt,
                //   vom GC freigeräumt werden kann.
                if (dataContext != null)
                {
                    dataContext.RequestClose -= DataContext_RequestClose;
                    dataContext.RequestHideLoading -= DataContext_RequestHideLoading;
                }

                // Unsubscribe diese UserControl-Methode
                this.Unloaded -= BanksysDllFormUserControl_Unloaded;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(BanksysDllFormUserControl_Unloaded));
            }
        }

        private void DataContext_RequestClose()
        {
            try
            {
                // --> DataContext_RequestClose
                if (this.Tag != null)
                {
                    Window window = this.Tag as Window;
                    if (window != null)
                    {
                        window.Close();
                    }
                }
                // <-- DataContext_RequestClose
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(DataContext_RequestClose));
            }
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
                    // StartArcAnimation catches its own exceptions, so the flag becomes true even
                    // when starting the animation failed.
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
                // Hiding is unconditional, with no isLoading check, so it may be called while
                // already hidden. Resetting the flag lets a later ShowLoadingRing start again.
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
                // Any transform that is not a RotateTransform is replaced, so the cast below
                // always succeeds. An existing RotateTransform is reused with its own center,
                // while a new one rotates about (50, 50) in the path's coordinates.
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
                    // Passing null removes the animation, so Angle returns to its non-animated
                    // base value and the arc stops turning.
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
