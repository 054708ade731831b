/*
 * Draws one selectable payment-method button and keeps the current choice in the
 * CalculationViewModel found in the clicked panel's DataContext. Buttons bound to that same view
 * model see one another's choice. A click reads the payment method from the panel's Tag and, for
 * the credit method, first checks that articles have been added and that credit is enabled. It
 * then highlights, switches or clears the selection, repainting the previously chosen panel
 * through the stored StackPanel reference. Every handler swallows its exceptions, so a failed step
 * leaves the visuals and the selection as they were at that point.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Club_BarTender_Wpf.Customs
{
  public partial class PayMethodButtonCustomLayout : UserControl
  {
    // ------------------- DEPENDENCY PROPERTIES -------------------
    public static readonly DependencyProperty PayMethodNameProperty =
        DependencyProperty.Register("PayMethodName", typeof(string), typeof(PayMethodButtonCustomLayout),
        new PropertyMetadata(string.Empty));  // Do not update UI here!

    /// <summary>
    /// CLR wrapper over PayMethodNameProperty; reading and writing go through the
    /// dependency-property store, so XAML bindings and this accessor see the same value.
    /// </summary>
    public string PayMethodName
    {
      get => (string)GetValue(PayMethodNameProperty);
      set => SetValue(PayMethodNameProperty, value);
    }

    /// <summary>
    /// Sets the icon shown in the PayImage element; any exception from the assignment is swallowed
    /// and the old image stays.
    /// </summary>
    public void SetImage(BitmapImage image)
    {
      try
      {
        PayImage.Source = image;
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Registered under the name "PayMethodTag", which must match the wrapper below for XAML
    /// bindings to resolve; the default is null.
    /// </summary>
    public static readonly DependencyProperty PayTagProperty =
                DependencyProperty.Register("PayMethodTag", typeof(object), typeof(PayMethodButtonCustomLayout),
                new PropertyMetadata(null));  // Do not update UI here!

    public object PayMethodTag
    {
      get => GetValue(PayTagProperty);
      set => SetValue(PayTagProperty, value);
    }
    // -------------------------------------------------------------

    public PayMethodButtonCustomLayout()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Shows the hand cursor only when the event comes from a StackPanel; any other sender leaves
    /// the cursor unchanged.
    /// </summary>
    private void UserControl_MouseEnter(object sender, MouseEventArgs e)
    {
      try
      {
        if (sender is StackPanel)
        {
          Cursor = Cursors.Hand;
        }
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Restores the arrow cursor, under the same StackPanel-only condition as the enter handler.
    /// </summary>
    private void UserControl_MouseLeave(object sender, MouseEventArgs e)
    {
      try
      {
        if (sender is StackPanel)
        {
          Cursor = Cursors.Arrow;
        }
      }
      catch (Exception ex)
      {
      }
    }

    private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
    {
      try
      {
        // The Tag and DataContext are read from the clicked StackPanel, not from this control; if
        // either cast fails, the click does nothing.
        if (sender is StackPanel csender)
        {
          var viewmodel = csender.DataContext as Club_BarTender_Wpf.ViewsModel.CalculationViewModel;
          if (viewmodel != null)
          {
            var payMethod = csender.Tag as Club_BarTender_Wpf.Models.PayMentMethods;
            if (payMethod != null)
            {
              //Controlo Se está habilitado o Botão Credit
              var app = (App)Application.Current;
              // The credit method is recognised by comparing extraInfo with the translated label
              // text, so the check depends on the current translation. When it matches, the click
              // is ignored if there are no added articles or the credit button is disabled.
              if ((payMethod.extraInfo == app.Translate("LBLCREDIT")) && (app.CurrentMainViewModel != null))
              {
                if (app.CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem == null || app.CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem.Count == 0) return;
                if (!app.CurrentMainViewModel.IsPayWithCreditButtonEnabled) return;
              }

              // Four cases follow. Nothing selected and no stored panel: select this one. No
              // method but a stored panel: dim that panel and select this one. Same Tag clicked
              // again: deselect it. Otherwise: move the selection from the stored panel to this
              // one.
              if (viewmodel.SelectedSinglePayMethod == null && viewmodel.previouslySelectedStack == null)
              {
                viewmodel.SelectedSinglePayMethod = payMethod;
                viewmodel.previouslySelectedStack = csender;

                //UPDATE DE IMAGEM Do botão
                MainFrame.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#6C3DFA");
                MainFrame.BorderThickness = new Thickness(2);
              }
              else if (viewmodel.SelectedSinglePayMethod == null && viewmodel.previouslySelectedStack != null)
              {
                //UPDATE PREVIOUS ELEMENT
                var lastsender = viewmodel.previouslySelectedStack.Children[0] as Border;
                // The stored panel's first child is expected to be its Border frame; if it is not,
                // only the selection moves and the old frame keeps its look.
                if (lastsender != null)
                {
                  lastsender.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#555555");
                  lastsender.BorderThickness = new Thickness(1);
                  TextBlock textBlock = getTextblock(lastsender);
                  if (textBlock != null)
                  {
                    textBlock.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#AAAAAA");
                  }
                }

                viewmodel.SelectedSinglePayMethod = payMethod;
                viewmodel.previouslySelectedStack = csender;

                //UPDATE DE IMAGEM
                MainFrame.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#6C3DFA");
                MainFrame.BorderThickness = new Thickness(2);
              }
              else if (viewmodel.SelectedSinglePayMethod.Tag == payMethod.Tag && viewmodel.previouslySelectedStack != null)
              {
                // Clearing both fields returns the view model to the nothing-selected state, so
                // the next click takes the first branch.
                viewmodel.SelectedSinglePayMethod = null;
                viewmodel.previouslySelectedStack = null;
                //UPDATE DE IMAGEM
                MainFrame.BorderBrush = Brushes.Transparent;
                MainFrame.BorderThickness = new Thickness(2);

                //UPDATE TEXTO BOTÃO
                TextBlock textBlock = getTextblock(MainFrame);
                if (textBlock != null)
                {
                  textBlock.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#AAAAAA");
                }
              }
              else
              {
                //UPDATE PREVIOUS ELEMENT
                var lastsender = viewmodel.previouslySelectedStack.Children[0] as Border;
                // Here the old frame is made transparent at thickness 2 instead of grey at
                // thickness 1, so its outline keeps the same size as the selected frame.
                if (lastsender != null)
                {
                  lastsender.BorderBrush = Brushes.Transparent;
                  lastsender.BorderThickness = new Thickness(2);
                  TextBlock textBlock = getTextblock(lastsender);
                  if (textBlock != null)
                  {
                    textBlock.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#AAAAAA");
                  }
                }

                viewmodel.SelectedSinglePayMethod = payMethod;
                viewmodel.previouslySelectedStack = csender;

                //UPDATE DE IMAGEM
                MainFrame.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#6C3DFA");
                MainFrame.BorderThickness = new Thickness(2);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
      }
    }


    //AUXILIAR FUNCTIONS
    private TextBlock getTextblock(Border mainFrame)
    {
      // Walks a fixed layout: Border, its StackPanel child, the first nested StackPanel, the first
      // Grid, the StackPanel in grid column 1, and then its first TextBlock. Null comes back if
      // any level is missing or an exception occurs, and callers skip the recolouring in that
      // case.
      try
      {
        if (mainFrame != null)
        {
          var parentStack = mainFrame.Child as StackPanel;
          if (parentStack != null)
          {
            var stackPanel = parentStack.Children.OfType<StackPanel>().FirstOrDefault();
            if (stackPanel != null)
            {
              var grid = stackPanel.Children.OfType<Grid>().FirstOrDefault();
              if (grid != null)
              {
                var twoStackPanel = grid.Children.OfType<StackPanel>().FirstOrDefault(sp => Grid.GetColumn(sp) == 1);
                if (twoStackPanel != null)
                {
                  return twoStackPanel.Children.OfType<TextBlock>().FirstOrDefault();
                }
              }
            }
          }
        }
        return null;
      }
      catch (Exception ex)
      {
        return null;
      }
    }
  }
}
