/*
 * Routes a tapped POS item to the right entry flow and builds the options popup for items that
 * carry info options. ProcessSelectedPosItem ignores null or inactive items and adds price-prompt
 * or plain items straight away. Items with info options get a popup of selectable cards from
 * PosItemInfoDesign. Items with sub-items get a cached dialog window or a newly built sub-item
 * popup. While the options popup is open, Infolistlist_SelectionChanged keeps the shared Infolist
 * (chosen option texts) and InfolistPriceChange (sum of their extra amounts) in step with the
 * cards the user checks and unchecks.
 */
using Drabezo.TorveNo.BusinessLayer;
using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Views;
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;


namespace Club_BarTender_Wpf.ViewsModel
{
    public partial class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// Entry point for a selected item; every error is caught and passed to HandleGeneralError
        /// under this method's name, so a failure never propagates to the caller.
        /// </summary>
        public void ProcessSelectedPosItem(PosItem lpositem)
        {
            try
            {
                SetCheckBalance(true);
                // Infolist is replaced before the null/active check, so even an ignored item
                // leaves an empty option list behind.
                Infolist = new ObservableCollection<string>();
                if (lpositem == null || !lpositem.Active)
                {
                    return;
                }
                #region ASKPRICE
                // A price-prompt item skips the sub-item and option checks entirely;
                // AskPricepositem is cleared first and the item goes to AddPosItem.
                if (lpositem.AskPrice)
                {
                    AskPricepositem = null;
                    AddPosItem(lpositem);
                }
                #endregion

                else
                {
                    // The three count tests below are separate ifs, but as written their
                    // conditions exclude each other: no sub-items and no options, no sub-items
                    // with options, or any sub-items.
                    if (lpositem.SubItems.SubItems.Count == 0 && lpositem.Infos.Infos.Count == 0)
                    {
                        AddPosItem(lpositem);
                    }
                    if (lpositem.SubItems.SubItems.Count == 0 && lpositem.Infos.Infos.Count > 0)
                    {
                        // The option state is reset before the popup is built so the selection
                        // handler starts counting from zero. For example, an earlier total of 1.50
                        // must not carry over into the next item.
                        Infolist = new ObservableCollection<string>();
                        InfolistPriceChange = 0.00M;
                        infolistpositem = null;
                        // infolistpositem is cleared before the popup is designed and set only
                        // afterwards, so it ends up pointing at the item whose options are shown.
                        var newContent = PosItemInfoDesign(lpositem);
                        infolistpositem = lpositem;

                        // PosItemInfoDesign returns null when building the layout throws, in which
                        // case no popup is shown and the item is not added.
                        if(newContent != null)
                        {
                            ShowPopup(newContent, true, true);
                        }
                    }
                    if (lpositem.SubItems.SubItems.Count > 0)
                    {
                        PosItem item = null;
                        if (lpositem != null)
                        {
                            item = lpositem;
                        }
                        dialogWindow = new Window();
                        // Sub-item dialogs are cached by the item's Description, so two items that
                        // share a description get the same cached window. ShowDialog is modal and
                        // blocks here until that window closes.
                        if (HelpCachedSubItemContent.ContainsKey(item.Description))
                        {
                            dialogWindow = HelpCachedSubItemContent[item.Description];
                            dialogWindow.ShowDialog();
                        }
                        else
                        {
                            // With no cached window, the sub-item layout is built and shown as a
                            // popup instead of a dialog.
                            var newContent = Item_PosItem_SubItems_SubItemsDesign(lpositem);
                            #region ADD TO CANVAS
                            if (newContent != null)
                            {
                                ShowPopup(newContent, false, false);
                            }
                            #endregion
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "ProcessSelectedPosItem");
            }
        }

        /// <summary>
        /// Parses the box's text as a decimal and rounds it to two places inside a try block;
        /// failures go to HandleGeneralError.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                TextBox textBox = (TextBox)sender;

                // Probeer de ingevoerde tekst om te zetten naar een numerieke waarde
                if (!String.IsNullOrEmpty(textBox.Text) && Decimal.TryParse(textBox.Text, out decimal number))
                {
                    // Rond de numerieke waarde af op twee decimalen
                    decimal roundedNumber = Math.Round(number, 2);
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "TextBox_TextChanged");
            }
        }
        /// <summary>
        /// Builds the options popup: a fixed-width, vertically scrolling column with a translated
        /// title above a multi-select list holding one card per info option. Returns null if
        /// anything in the construction throws.
        /// </summary>
        public ScrollViewer PosItemInfoDesign(PosItem item)
        {
            try
            {
                PosItem lpositem = item;

                ScrollViewer scrollViewer = new ScrollViewer
                {
                    Margin = new Thickness(0, 10, 0, 0), // Left, Top, Right, Bottom
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Visible,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Width = 300
                };

                // Multiple selection mode lets each click toggle a card independently, so several
                // options can be chosen at once. Each toggle raises SelectionChanged with the card
                // in AddedItems or RemovedItems.
                ListView personContainer = new ListView
                {
                    SelectionMode = SelectionMode.Multiple,
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                // The item container style removes the list's own selection chrome. It sets
                // transparent background and border, turns off the focus visual, and uses a
                // template that is only a bare Border around the content. This way the cards draw
                // their selected state themselves, in Infolistlist_SelectionChanged.
                Style itemStyle = new Style(typeof(ListViewItem));
                itemStyle.Setters.Add(new Setter(ListView.BackgroundProperty, Brushes.Transparent));
                itemStyle.Setters.Add(new Setter(ListView.BorderBrushProperty, Brushes.Transparent));
                itemStyle.Setters.Add(new Setter(Control.FocusVisualStyleProperty, null));

                // The template is parsed from XAML text on every call. Its Border binds Background
                // and BorderBrush to the item container, so the transparent setters and triggers
                // above and below control what shows behind each card.
                var template = (ControlTemplate)System.Windows.Markup.XamlReader.Parse(@"
            <ControlTemplate TargetType='ListViewItem' xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' 
                             xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>
                <Border x:Name='Border' Background='{TemplateBinding Background}' BorderBrush='{TemplateBinding BorderBrush}' BorderThickness='0'>
                    <ContentPresenter HorizontalAlignment='Stretch' VerticalAlignment='Center'/>
                </Border>
            </ControlTemplate>");

                itemStyle.Setters.Add(new Setter(ListView.TemplateProperty, template));

                // Without these triggers, a selected or focused item would get a highlight behind
                // the card. They keep both states transparent.
                var trigger = new Trigger { Property = ListBoxItem.IsSelectedProperty, Value = true };
                trigger.Setters.Add(new Setter(ListView.BackgroundProperty, Brushes.Transparent));
                trigger.Setters.Add(new Setter(ListView.BorderBrushProperty, Brushes.Transparent));

                itemStyle.Triggers.Add(trigger);

                var focusTrigger = new Trigger() { Property = UIElement.IsFocusedProperty, Value = true };
                focusTrigger.Setters.Add(new Setter(ListView.BackgroundProperty, Brushes.Transparent));
                focusTrigger.Setters.Add(new Setter(ListView.BorderBrushProperty, Brushes.Transparent));
                itemStyle.Triggers.Add(focusTrigger);

                personContainer.ItemContainerStyle = itemStyle;
                // SetResourceReference resolves the list background as a dynamic resource, so it
                // follows the resource when the theme's dictionaries change.
                personContainer.SetResourceReference(ListView.BackgroundProperty, "SelectedItemBackGround");

                personContainer.SelectionChanged += Infolistlist_SelectionChanged;

                // The null-conditional chain makes a missing item or option list produce an empty
                // card list with the title still shown, rather than an exception.
                if (lpositem?.Infos?.Infos != null)
                {
                    foreach (var info in lpositem.Infos.Infos)
                    {
                        string text;

                        // Options with no extra charge show only their text. Otherwise the amount
                        // is appended, e.g. InfoText "Ice" with ExtraAmount 0.5 gives "Ice
                        // (+0.5)".
                        if (info.ExtraAmount == 0.00M)
                        {
                            text = info.InfoText;
                        }
                        else
                        {
                            text = $"{info.InfoText} (+{info.ExtraAmount})";
                        }

                        Border insideBorder = new Border
                        {
                            CornerRadius = new CornerRadius(7.0),
                            BorderThickness = new Thickness(1),
                            Padding = new Thickness(5),
                            Margin = new Thickness(5),
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Center,
                            Width = 250,
                            BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E0E2E5")),
                            Background = Brushes.White,
                        };
                        // Scale transform voor pop-animatie
                        ScaleTransform scaleTransform = new ScaleTransform(1.0, 1.0);
                        // Each card gets its own ScaleTransform, which the hover lambdas below
                        // capture. Centring the origin at (0.5, 0.5) makes the card grow from its
                        // middle instead of its top-left corner.
                        insideBorder.RenderTransform = scaleTransform;
                        insideBorder.RenderTransformOrigin = new Point(0.5, 0.5);

                        // Muis-events voor scale-animatie
                        insideBorder.MouseEnter += (s, e) =>
                        {
                            // The animation only sets To, so it starts from the current scale.
                            // Moving the pointer off halfway through reverses smoothly from
                            // wherever the scale is.
                            if (s is Border border)
                            {
                                border.Cursor = Cursors.Hand;
                                var animation = new DoubleAnimation
                                {
                                    To = 1.03,
                                    Duration = TimeSpan.FromMilliseconds(150),
                                    EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseOut }
                                };
                                // The same animation instance drives both axes, so the card keeps
                                // its proportions while growing 3% over 150 ms.
                                scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, animation);
                                scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, animation);
                            }
                        };

                        insideBorder.MouseLeave += (s, e) =>
                        {
                            if (s is Border border)
                            {
                                // Leaving the card animates both axes back to 1.0 and restores the
                                // arrow cursor.
                                border.Cursor = Cursors.Arrow;
                                var animation = new DoubleAnimation
                                {
                                    To = 1.0,
                                    Duration = TimeSpan.FromMilliseconds(150),
                                    EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseOut }
                                };
                                scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, animation);
                                scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, animation);
                            }
                        };

                        StackPanel insideStackPanel = new StackPanel
                        {
                            Orientation = Orientation.Horizontal,
                            VerticalAlignment = VerticalAlignment.Center, // Zorgt voor uitlijnen in het midden
                            HorizontalAlignment = HorizontalAlignment.Left
                        };

                        // Vinkje-indicator
                        Grid checkCircle = new Grid
                        {
                            Width = 16,
                            Height = 16,
                            Margin = new Thickness(8, 0, 10, 0), // Extra ruimte tussen vinkje en tekst
                            VerticalAlignment = VerticalAlignment.Center
                        };

                        Ellipse circle = new Ellipse
                        {
                            Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#C3C3CD")),
                            StrokeThickness = 1.5,
                            Fill = Brushes.Transparent
                        };

                        // The check path starts hidden. It becomes visible only when the selection
                        // handler receives this card in AddedItems.
                        Path check = new Path
                        {
                            Visibility = Visibility.Hidden,
                            Stroke = Brushes.White,
                            StrokeThickness = 1.8,
                            StrokeStartLineCap = PenLineCap.Round,
                            StrokeEndLineCap = PenLineCap.Round,
                            StrokeLineJoin = PenLineJoin.Round,
                            Data = Geometry.Parse("M 3.5,8 L 6.5,11 L 12.5,5")
                        };

                        // The selection handler finds these parts by type rather than by name. It
                        // takes the first Grid in the StackPanel, and the first Ellipse and Path
                        // inside that Grid. Adding another control of one of those types before
                        // them would change what the handler restyles.
                        checkCircle.Children.Add(circle);
                        checkCircle.Children.Add(check);
                        insideStackPanel.Children.Add(checkCircle);

                        // Tekstblok
                        TextBlock textBlock = new TextBlock
                        {
                            Text = text,
                            FontSize = 18,
                            FontWeight = FontWeights.SemiBold,
                            VerticalAlignment = VerticalAlignment.Center, // Zorgt voor verticale centrale uitlijning
                            HorizontalAlignment = HorizontalAlignment.Left,
                            Padding = new Thickness(5),
                            Tag = info.ExtraAmount,
                            Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#111111"))
                        };

                        // The option's extra amount is stored in the TextBlock's Tag. The
                        // selection handler reads it back from there to adjust
                        // InfolistPriceChange, so Tag must stay a number convertible with
                        // Convert.ToDecimal.
                        insideStackPanel.Children.Add(textBlock);
                        insideBorder.Child = insideStackPanel;
                        // The Border itself is the list item, so SelectionChanged reports Border
                        // objects, not the PosItem infos.
                        personContainer.Items.Add(insideBorder);
                    }

                }
                // Creëer een StackPanel om de titel en personContainer te groeperen
                StackPanel optionsGroup = new StackPanel
                {
                    Orientation = Orientation.Vertical
                };

                // Creëer een TextBlock voor de titel "Opties"
                var labelOptions = new TextBlock
                {
                    Text = Translate("lblOptions"), // Haal de vertaling op
                    FontSize = 20,
                    FontWeight = FontWeights.Bold,
                    Margin = new Thickness(25, 0, 5, 10), // Iets onder de titel toevoegen
                    HorizontalAlignment = HorizontalAlignment.Left
                };
                // The title foreground is also a dynamic resource reference, unlike the card text,
                // which uses fixed brushes.
                labelOptions.SetResourceReference(TextBlock.ForegroundProperty, "Foreground");

                // Voeg de titel toe aan de container
                optionsGroup.Children.Add(labelOptions);

                // Voeg de ListView toe aan dezelfde container als de titel
                optionsGroup.Children.Add(personContainer);

                // Stel het ScrollViewer-element in met deze container
                scrollViewer.Content = optionsGroup;

                return scrollViewer;
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Restyles each card that was selected or deselected and keeps Infolist and
        /// InfolistPriceChange in step. For example, checking options tagged 0.50 and 1.00 gives
        /// 1.50, and unchecking the first leaves 1.00.
        /// </summary>
        private void Infolistlist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                SolidColorBrush selectedBorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#006CBE"));
                SolidColorBrush selectedCircleFill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#EBF2FF"));

                SolidColorBrush defaultCircleStroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#C3C3CD"));

                SolidColorBrush defaultBorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E0E2E5"));

                // AddedItems and RemovedItems hold the Border cards added to the list in
                // PosItemInfoDesign. Anything else is skipped by the type checks.
                foreach (var added in e.AddedItems)
                {
                    if (added is Border border)
                    {
                        if (border.Child is StackPanel stackPanel)
                        {
                            var textBlock = stackPanel.Children.OfType<TextBlock>().FirstOrDefault();
                            var checkCircle = stackPanel.Children.OfType<Grid>().FirstOrDefault();
                            var circle = checkCircle?.Children.OfType<Ellipse>().FirstOrDefault();
                            var check = checkCircle?.Children.OfType<Path>().FirstOrDefault();

                            // Instellen van de geselecteerde achtergrond en rand
                            border.Background = selectedCircleFill;
                            // The selected card uses the accent brush for its border, the circle
                            // fill and stroke, and the text, so the check drawn in the circle
                            // stands out on the filled circle.
                            border.BorderBrush = selectedBorderBrush;

                            // Selecteer de cirkel en stel achtergrond en rand in
                            if (circle != null)
                            {
                                circle.Fill = selectedBorderBrush;
                                circle.Stroke = selectedBorderBrush;
                            }

                            // Toon alleen de check-path bij selectie
                            if (check != null)
                            {
                                check.Visibility = Visibility.Visible;
                            }

                            // Stel de tekstkleur in
                            if (textBlock != null)
                            {
                                textBlock.Foreground = selectedBorderBrush;
                            }

                            // Toevoegen aan Infolist en prijsaanpassing
                            if (textBlock != null && !Infolist.Contains(textBlock.Text))
                            {
                                // An option text is added only when it is not already in Infolist.
                                // If two options have the same text and both are selected, the
                                // second one neither appears twice nor adds its amount.
                                Infolist.Add(textBlock.Text);
                                InfolistPriceChange += Convert.ToDecimal(textBlock.Tag);
                            }
                        }
                    }
                }

                // Deselection undoes each visual change made on selection, returning the card to
                // the same look it was built with.
                foreach (var removed in e.RemovedItems)
                {
                    if (removed is Border border)
                    {
                        if (border.Child is StackPanel stackPanel)
                        {
                            var textBlock = stackPanel.Children.OfType<TextBlock>().FirstOrDefault();
                            var checkCircle = stackPanel.Children.OfType<Grid>().FirstOrDefault();
                            var circle = checkCircle?.Children.OfType<Ellipse>().FirstOrDefault();
                            var check = checkCircle?.Children.OfType<Path>().FirstOrDefault();

                            // Terugzetten naar standaard
                            border.Background = Brushes.White;
                            border.BorderBrush = defaultBorderBrush;

                            // Reset de cirkel (stroke/fill)
                            if (circle != null)
                            {
                                circle.Fill = Brushes.Transparent;
                                circle.Stroke = defaultCircleStroke;
                            }

                            // Verberg de check-path
                            if (check != null)
                            {
                                check.Visibility = Visibility.Hidden;
                            }

                            // Zet de tekstkleur terug
                            if (textBlock != null)
                            {
                                textBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#111111"));
                            }

                            // Uit Infolist verwijderen en prijs aanpassen
                            if (textBlock != null && Infolist.Contains(textBlock.Text))
                            {
                                // The text is removed and its amount subtracted only when the text
                                // is present. This mirrors the add branch, so a text that was
                                // never added never lowers the total.
                                Infolist.Remove(textBlock.Text);
                                InfolistPriceChange -= Convert.ToDecimal(textBlock.Tag);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Infolistlist_SelectionChanged");
            }
        }
    }
}
