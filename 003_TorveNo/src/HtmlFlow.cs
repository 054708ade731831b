/*
 * Turns a small HTML fragment into a WPF FlowDocument. One regular expression splits the input
 * into comments, tags and text, and a loop reads these tokens in order while keeping four pieces
 * of state: a stack of block collections to write into (the document, then the blocks of each open
 * list item), the open lists with the target depth each began at, the open inline spans, and the
 * current paragraph, which is made only when inline content arrives. Tags the switch does not
 * handle are ignored but their text is kept, and links and pictures are taken up only for http and
 * https addresses.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace TorveNo
{
    // Shows a small, simple part of HTML as text: paragraphs, line breaks, bold and italic, links, lists and pictures.
    // Nothing else is drawn, and nothing in the text can run code.
    internal static class HtmlFlow
    {
        /// <summary>
        /// Group 1 holds the slash of a closing tag, group 2 the tag name, group 3 the attribute
        /// text and group 4 a text run. Comments match first and fill neither name nor text, so
        /// they are dropped; a '&lt;' that starts no tag matches nothing and is left out of the
        /// text.
        /// </summary>
        static readonly Regex Token = new Regex(@"<!--.*?-->|<(/?)([a-zA-Z][a-zA-Z0-9]*)([^>]*)>|([^<]+)",
            RegexOptions.Compiled | RegexOptions.Singleline);
        /// <summary>
        /// A value in double quotes, single quotes or without quotes lands in group 2, 3 or 4.
        /// </summary>
        static readonly Regex Attribute = new Regex(@"([a-zA-Z\-]+)\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.Compiled);
        static readonly Regex Spaces = new Regex(@"\s+", RegexOptions.Compiled);
        // aOpenLink opens a link pressed by the user; a link that is not a web page is not followed
        public static FlowDocument Convert(string aHtml, Action<string> aOpenLink)
        {
            // SetResourceReference makes the foreground follow the "Text" resource, so it changes
            // whenever that resource does.
            FlowDocument lDoc = new FlowDocument { PagePadding = new Thickness(0), FontFamily = new FontFamily("Segoe UI"), FontSize = 13.5, TextAlignment = TextAlignment.Left };
            lDoc.SetResourceReference(FlowDocument.ForegroundProperty, "Text");
            // The bottom of lTargets is the document's own blocks, and it is never popped because
            // each pop checks the count first.
            Stack<BlockCollection> lTargets = new Stack<BlockCollection>(); lTargets.Push(lDoc.Blocks);
            Stack<List> lLists = new Stack<List>();
            Stack<int> lListDepths = new Stack<int>();
            Stack<Span> lInlines = new Stack<Span>();
            Paragraph lParagraph = null;
            void Write(Inline aInline)
            {
                // Inline content goes into the innermost open span, or else into the current
                // paragraph, which is made on demand.
                if (lInlines.Count > 0) { lInlines.Peek().Inlines.Add(aInline); return; }
                EnsureParagraph().Inlines.Add(aInline);
            }
            Paragraph EnsureParagraph()
            {
                if (lParagraph is not null) return lParagraph;
                // A paragraph inside a list item gets a bottom margin of 4, and one at top level
                // gets 10.
                bool lInList = lTargets.Count > 1;
                lParagraph = new Paragraph { Margin = new Thickness(0, 0, 0, lInList ? 4 : 10) };
                lTargets.Peek().Add(lParagraph);
                return lParagraph;
            }
            // The end of a block ends the inline state as well, so a tag that is not closed cannot carry on
            // into the next block.
            void EndInline() { lParagraph = null; lInlines.Clear(); }
            void OpenSpan(Span aSpan)
            {
                Write(aSpan);
                lInlines.Push(aSpan);
            }
            void CloseSpan<TSpan>() where TSpan : Span
            {
                // A closing tag only closes a span when the innermost one is of its kind, and is
                // otherwise ignored. In "<b><i>x</b>y" the </b> finds the italic on top, so y
                // stays bold and italic until the block ends.
                if (lInlines.Count == 0 || lInlines.Peek() is not TSpan) return;
                lInlines.Pop();
            }
            foreach (Match lToken in Token.Matches(aHtml ?? string.Empty))
            {
                if (lToken.Groups[4].Success)
                {
                    // a text between tags; the spaces of HTML are one space
                    string lText = Spaces.Replace(WebUtility.HtmlDecode(lToken.Groups[4].Value), " ");
                    // Entities are decoded before runs of white space become one space. White
                    // space alone between blocks adds nothing, and a paragraph never starts with a
                    // space.
                    if (lParagraph is null && lText.Trim().Length == 0) continue;
                    if (lParagraph is null) lText = lText.TrimStart();
                    Write(new Run(lText));
                    continue;
                }
                // Comments reach this point and are skipped.
                if (!lToken.Groups[2].Success) continue;
                bool lClosing = lToken.Groups[1].Value == "/";
                string lName = lToken.Groups[2].Value.ToLowerInvariant();
                string lAttributes = lToken.Groups[3].Value;
                switch (lName)
                {
                    // Opening and closing div and p tags both end the current paragraph, so the
                    // next text starts a new one.
                    case "div":
                    case "p":
                        EndInline();
                        break;
                    case "h1": case "h2": case "h3": case "h4": case "h5": case "h6":
                        EndInline();
                        // The heading paragraph is made and styled at once, and the text up to the
                        // closing tag, which ends it, goes into it. h1 is 18, h2 16.5 and h3 to h6
                        // 15.
                        if (!lClosing)
                        {
                            Paragraph lHeading = EnsureParagraph();
                            lHeading.FontWeight = FontWeights.SemiBold;
                            lHeading.FontSize = lName == "h1" ? 18 : lName == "h2" ? 16.5 : 15;
                            lHeading.Margin = new Thickness(0, 4, 0, 6);
                        }
                        break;
                    case "br":
                        // A line break outside any paragraph starts one.
                        Write(new LineBreak());
                        break;
                    case "strong": case "b":
                        if (lClosing) CloseSpan<Bold>(); else OpenSpan(new Bold());
                        break;
                    case "em": case "i":
                        if (lClosing) CloseSpan<Italic>(); else OpenSpan(new Italic());
                        break;
                    case "u":
                        if (lClosing) CloseSpan<Underline>(); else OpenSpan(new Underline());
                        break;
                    case "a":
                    {
                        if (lClosing)
                        {
                            // Closing a link pops a Hyperlink or a plain Span. The exact type test
                            // is needed because Bold, Italic and Underline are Spans too and must
                            // not be closed by </a>.
                            if (lInlines.Count > 0 && (lInlines.Peek() is Hyperlink || lInlines.Peek().GetType() == typeof(Span))) lInlines.Pop();
                        }
                        else
                        {
                            string lHref = Attr(lAttributes, "href");
                            // An href that is not an http or https address, including a missing
                            // one, becomes a plain Span, so its text shows without a link and </a>
                            // still finds something to pop.
                            if (!lHref.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !lHref.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                            {
                                OpenSpan(new Span());
                                break;
                            }
                            Hyperlink lLink = new Hyperlink { Cursor = Cursors.Hand, ToolTip = lHref };
                            lLink.SetResourceReference(TextElement.ForegroundProperty, "Accent");
                            // Pressing the link passes its address to aOpenLink, and with no
                            // callback it does nothing.
                            lLink.Click += (s, e) => aOpenLink?.Invoke(lHref);
                            OpenSpan(lLink);
                        }
                        break;
                    }
                    case "ul": case "ol":
                        EndInline();
                        // Closing a list pops it and drops the targets back to the depth noted
                        // when it opened, which also leaves any list item that was not closed. For
                        // example, at top level the depth is 1, an <li> raises it to 2 and </ul>
                        // returns it to 1. A closing tag with no open list is ignored.
                        if (lClosing) { if (lLists.Count > 0) { lLists.Pop(); int lDepth = lListDepths.Pop(); while (lTargets.Count > lDepth) lTargets.Pop(); } break; }
                        {
                            List lList = new List { MarkerStyle = lName == "ol" ? TextMarkerStyle.Decimal : TextMarkerStyle.Disc, Margin = new Thickness(0, 0, 0, 10), Padding = new Thickness(22, 0, 0, 0) };
                            // A list opened inside a list item goes into that item's blocks, which
                            // nests it.
                            lTargets.Peek().Add(lList);
                            lLists.Push(lList);
                            lListDepths.Push(lTargets.Count);
                        }
                        break;
                    case "li":
                        EndInline();
                        // A closing li leaves the item's blocks. An li outside any list is
                        // ignored, and its text goes to the current target.
                        if (lClosing) { if (lTargets.Count > 1) lTargets.Pop(); break; }
                        if (lLists.Count == 0) break;
                        ListItem lItem = new ListItem();
                        lLists.Peek().ListItems.Add(lItem);
                        lTargets.Push(lItem.Blocks);
                        break;
                    case "img":
                    {
                        string lSource = Attr(lAttributes, "src");
                        // Only absolute web addresses are loaded; relative paths and other schemes are skipped.
                        if (string.IsNullOrWhiteSpace(lSource) || !Uri.TryCreate(lSource, UriKind.Absolute, out Uri lUri)) break;
                        // BitmapImage loads the picture from the address, and if making the image
                        // throws, the picture is left out.
                        if (lUri.Scheme != Uri.UriSchemeHttp && lUri.Scheme != Uri.UriSchemeHttps) break;
                        try
                        {
                            // The picture sits in the paragraph as an inline element no wider than
                            // 620.
                            Image lImage = new Image { Source = new BitmapImage(lUri), Stretch = Stretch.Uniform, MaxWidth = 620, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 4, 0, 4) };
                            RenderOptions.SetBitmapScalingMode(lImage, BitmapScalingMode.HighQuality);
                            Write(new InlineUIContainer(lImage));
                        }
                        catch { }
                        break;
                    }
                }
            }
            return lDoc;
        }
        /// <summary>
        /// Returns the first attribute with that name, compared without regard to case, decoded and
        /// trimmed. A missing attribute gives an empty string, which the link and picture checks
        /// then reject.
        /// </summary>
        static string Attr(string aAttributes, string aName)
        {
            foreach (Match lMatch in Attribute.Matches(aAttributes ?? string.Empty))
                if (string.Equals(lMatch.Groups[1].Value, aName, StringComparison.OrdinalIgnoreCase))
                    return WebUtility.HtmlDecode(lMatch.Groups[2].Success ? lMatch.Groups[2].Value : lMatch.Groups[3].Success ? lMatch.Groups[3].Value : lMatch.Groups[4].Value).Trim();
            return string.Empty;
        }
    }
}
