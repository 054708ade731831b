/*
 * Window where a signature is drawn with the mouse. The mouse handlers draw white line segments on
 * paintSurface. SignatureViewModel is built from the given Utilities.Signature, receives a
 * reference to that canvas and closes the window through its RequestClose event. Window_Loaded
 * lets the view model prepare the canvas once the window has loaded.
 */
using ClubTablet.Utilities;
using ClubTablet.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;

namespace ClubTablet.Views
{
    /// <summary>
    /// Interaction logic for Signature.xaml
    /// </summary>
    public partial class Signature : Window
    {
        /// <summary>
        /// Start of the next segment. Each move draws a line from here to the pointer and then
        /// moves this point forward, so the segments join into one stroke.
        /// </summary>
        private Point currentPoint;
        private SignatureViewModel dataContext;

        public Signature(Utilities.Signature _sign)
        {
            InitializeComponent();
            this.DataContext = dataContext = new SignatureViewModel(_sign);

            // The canvas is handed to the view model in the constructor, so SetCanvas and the rest
            // of the view model can work on it.
            dataContext.paintSurface = paintSurface;
            dataContext.RequestClose += DataContext_RequestClose;

           
        }

        private void DataContext_RequestClose()
        {
            this.Close();
        }

        private void Canvas_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ButtonState == MouseButtonState.Pressed)
                    currentPoint = e.GetPosition(paintSurface);

            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, "Canvas_MouseDown_1");
            }
        }
        private void Canvas_MouseMove_1(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // Adds one to the count for each segment drawn while the left button is held.
                    dataContext.counter += 1;
                    System.Windows.Shapes.Line line = new System.Windows.Shapes.Line();
                    line.StrokeThickness = 4;
                    line.Stroke = System.Windows.Media.Brushes.White;
                    // For example, starting from (10,10) with the pointer at (14,12), a line from
                    // (10,10) to (14,12) is added and (14,12) becomes the next start point.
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
                dataContext.HandleGeneralError(ex, "Canvas_MouseMove_1");
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {

           dataContext?.SetCanvas();
            
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, "Window_Loaded");
            }
        }
    }
}
