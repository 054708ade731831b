/*
 * Builds a club's outgoing mail content and mail connections: a complete HTML message body, a
 * short HTML footer, outbox rows with optional stored attachments, an SMTP client and a Microsoft
 * Graph client set up from club parameters. It also exposes a cached feed list, a member check-in
 * count and the club's access entries. Most members read club settings through GetParameterValue
 * with the club Id and reach shared services through ConnectedUser. HtmlEmail's markup keeps
 * bracketed club tokens until its last step hands it to ReplaceWithClubInfo. No shown member sends
 * mail itself; SendEMail only writes an outbox row.
 */
using Azure.Identity;
using Microsoft.Graph;
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{

	public partial class Club : BaseImageEntity, IImageEntity
	{
		#region Properties
		/// <summary>
		/// Builds a whole HTML mail as one string: inline CSS, a hidden preheader, a 600px table
		/// with logo, heading, greeting, body text, an optional button, and a footer with social
		/// links, club address and legal links. aHeader, aText, aButtonText and aButtonUrl are
		/// concatenated as given, so any markup in them is rendered. With an empty aLanguageId
		/// every label uses its built-in fallback. aButtonUrl must not be null because its Length
		/// is read.
		/// </summary>
		public string HtmlEmail(string aHeader, string aFullname, string aText, string aButtonText = "", string aButtonUrl = "", string aLanguageId = "")
		{
			// Looks a label up for aLanguageId and returns aFallback when no language is given or
			// the lookup gives nothing usable. A result equal to the key itself, compared
			// case-insensitively, counts as untranslated: if Translate returns "lblUnsubscribe"
			// for that key, the text "Unsubscribe" is used instead.
			string MailText(string aKey, string aFallback)
			{
				// Returns before any resource lookup, so ConnectedUser.LanguageResources is only
				// touched when a language is requested.
				if (string.IsNullOrWhiteSpace(aLanguageId))
				{
					return aFallback;
				}

				string lTranslated = this.ConnectedUser.LanguageResources.Translate(aKey, aLanguageId);
				if (!string.IsNullOrWhiteSpace(lTranslated) && !string.Equals(lTranslated, aKey, StringComparison.OrdinalIgnoreCase))
				{
					return lTranslated;
				}

				return aFallback;
			}

			string lMailHello = MailText("lblMailHello", "Hi {0},");
			// A greeting may or may not contain a {0} slot for the name: "Hi {0}," with aFullname
			// "Full Name" gives "Hi Full Name,", while a translation "Hallo" without the slot
			// gives "Hallo Full Name".
			string lMailHelloText = lMailHello.Contains("{0}") ? string.Format(lMailHello, aFullname) : lMailHello + " " + aFullname;
			string lTermsAndConditions = MailText("lblTermsAndConditions", "Algemene voorwaarden");
			string lUnsubscribeText = MailText("lblUnsubscribe", "Unsubscribe");
			string lOutStr = "";
			// This first preheader div is empty and is hidden both by its inline style and by the
			// .preheader rule defined below.
			lOutStr += "<DIV class='preheader' style=\"FONT-SIZE: 0px; COLOR: #ffffff; DISPLAY: none; LINE-HEIGHT: 0px\"></DIV>";
			// Declares support for both light and dark colour schemes, which the
			// prefers-color-scheme block further down builds on.
			lOutStr += "<STYLE type=text/css>:root {";
			lOutStr += "        color-scheme: light dark;";
			lOutStr += "        supported-color-schemes: light dark";
			lOutStr += "      }";
			lOutStr += "</STYLE>";
			// Registers one font family at weights 400 to 900 from web font files; the font stacks
			// below fall back to system sans-serif fonts where these cannot load.
			lOutStr += "<style type=\"text/css\">@font-face {";
			lOutStr += "        font-family: 'Inter';";
			lOutStr += "        src: url(\"https://fonts.gstatic.com/s/inter/v1/UcCO3FwrK3iLTeHuS_fvQtMwCp50KnMw2boKoduKmMEVuLyfAZ9hjp-Ek-_EeA.woff\") format(\"woff\");";
			lOutStr += "        font-weight: 400;";
			lOutStr += "        font-style: normal;";
			lOutStr += "        font-display: swap";
			lOutStr += "      }";
			lOutStr += "      @font-face {";
			lOutStr += "        font-family: 'Inter';";
			lOutStr += "        src: url(\"https://fonts.gstatic.com/s/inter/v1/UcCO3FwrK3iLTeHuS_fvQtMwCp50KnMw2boKoduKmMEVuI6fAZ9hjp-Ek-_EeA.woff\") format(\"woff\");";
			lOutStr += "        font-weight: 500;";
			lOutStr += "        font-style: normal;";
			lOutStr += "        font-display: swap";
			lOutStr += "      }";
			lOutStr += "      @font-face {";
			lOutStr += "        font-family: 'Inter';";
			lOutStr += "        src: url(\"https://fonts.gstatic.com/s/inter/v1/UcCO3FwrK3iLTeHuS_fvQtMwCp50KnMw2boKoduKmMEVuGKYAZ9hjp-Ek-_EeA.woff\") format(\"woff\");";
			lOutStr += "        font-weight: 600;";
			lOutStr += "        font-style: normal;";
			lOutStr += "        font-display: swap";
			lOutStr += "      }";
			lOutStr += "      @font-face {";
			lOutStr += "        font-family: 'Inter';";
			lOutStr += "        src: url(\"https://fonts.gstatic.com/s/inter/v1/UcCO3FwrK3iLTeHuS_fvQtMwCp50KnMw2boKoduKmMEVuFuYAZ9hjp-Ek-_EeA.woff\") format(\"woff\");";
			lOutStr += "        font-weight: 700;";
			lOutStr += "        font-style: normal;";
			lOutStr += "        font-display: swap";
			lOutStr += "      }";
			lOutStr += "      @font-face {";
			lOutStr += "        font-family: 'Inter';";
			lOutStr += "        src: url(\"https://fonts.gstatic.com/s/inter/v3/UcCO3FwrK3iLTeHuS_fvQtMwCp50KnMw2boKoduKmMEVuDyYAZ9hjp-Ek-_EeA.woff\") format(\"woff\");";
			lOutStr += "        font-weight: 800;";
			lOutStr += "        font-style: normal;";
			lOutStr += "        font-display: swap";
			lOutStr += "      }";
			lOutStr += "      @font-face {";
			lOutStr += "        font-family: 'Inter';";
			lOutStr += "        src: url(\"https://fonts.gstatic.com/s/inter/v3/UcCO3FwrK3iLTeHuS_fvQtMwCp50KnMw2boKoduKmMEVuBWYAZ9hjp-Ek-_EeA.woff\") format(\"woff\");";
			lOutStr += "        font-weight: 900;";
			lOutStr += "        font-style: normal;";
			lOutStr += "        font-display: swap";
			lOutStr += "      }";
			lOutStr += "      html,";
			lOutStr += "      body {";
			lOutStr += "        margin: 0 auto !important;";
			lOutStr += "        height: 100% !important;";
			lOutStr += "        width: 100% !important;";
			lOutStr += "        font-family: 'Inter', 'Helvetica Neue', Helvetica, Arial, sans-serif;";
			lOutStr += "        text-rendering: optimizeLegibility;";
			lOutStr += "        -webkit-font-smoothing: antialiased";
			lOutStr += "      }";
			lOutStr += "      body {";
			// The mso- prefixed rules here and below only matter to clients that understand that
			// vendor prefix and are ignored by others.
			lOutStr += "        mso-line-height-rule: exactly";
			lOutStr += "      }";
			lOutStr += "      * {";
			lOutStr += "        -ms-text-size-adjust: 100%;";
			lOutStr += "        -webkit-text-size-adjust: 100%";
			lOutStr += "      }";
			lOutStr += "      div[style*=\"margin: 16px 0\"] {";
			lOutStr += "        margin: 0 !important";
			lOutStr += "      }";
			lOutStr += "      table,";
			lOutStr += "      td {";
			lOutStr += "        mso-table-lspace: 0 !important;";
			lOutStr += "        mso-table-rspace: 0 !important";
			lOutStr += "      }";
			// Fixed, collapsed tables with zero spacing keep the 600px layout from widening
			// through cell gaps or auto sizing.
			lOutStr += "      table {";
			lOutStr += "        border-spacing: 0 !important;";
			lOutStr += "        border-collapse: collapse !important;";
			lOutStr += "        table-layout: fixed !important;";
			lOutStr += "        margin: 0 auto !important";
			lOutStr += "      }";
			lOutStr += "      img {";
			lOutStr += "        -ms-interpolation-mode: bicubic";
			lOutStr += "      }";
			lOutStr += "      h1,";
			lOutStr += "      h2,";
			lOutStr += "      h3,";
			lOutStr += "      div,";
			lOutStr += "      p,";
			lOutStr += "      img,";
			lOutStr += "      a,";
			lOutStr += "      li {";
			lOutStr += "        font-family: 'Inter', 'Helvetica Neue', Helvetica, Arial, sans-serif !important";
			lOutStr += "      }";
			lOutStr += "      a[href^=tel] {";
			lOutStr += "        color: #AAA;";
			lOutStr += "        text-decoration: none";
			lOutStr += "      }";
			lOutStr += "      .full {";
			lOutStr += "        max-width: 960px";
			lOutStr += "      }";
			// The .preheader rule hides the element in every way at once (no display, zero size,
			// zero opacity, overflow hidden, mso-hide), since clients differ in which property
			// they honour.
			lOutStr += "      .preheader {";
			lOutStr += "        display: none;";
			lOutStr += "        font-size: 1px;";
			lOutStr += "        line-height: 1px;";
			lOutStr += "        max-height: 0;";
			lOutStr += "        max-width: 0;";
			lOutStr += "        opacity: 0;";
			lOutStr += "        overflow: hidden;";
			lOutStr += "        mso-hide: all;";
			lOutStr += "        font-family: sans-serif";
			lOutStr += "      }";
			lOutStr += "      img a+a {";
			lOutStr += "        margin-left: 10px !important";
			lOutStr += "      }";
			lOutStr += "      a+a {";
			lOutStr += "        margin-left: 10px !important";
			lOutStr += "      }";
			lOutStr += "      p a+a {";
			lOutStr += "        margin-left: 0 !important";
			lOutStr += "      }";
			lOutStr += "      .button {";
			lOutStr += "        margin-top: 5px !important;";
			lOutStr += "        margin-bottom: 5px !important";
			lOutStr += "      }";
			lOutStr += "      .mobile-banner {";
			lOutStr += "        display: none";
			lOutStr += "      }";
			lOutStr += "      .mobile-spacer {";
			lOutStr += "        height: 60px";
			lOutStr += "      }";
			lOutStr += "      .show-mobile {";
			lOutStr += "        display: none";
			lOutStr += "      }";
			lOutStr += "      .block {";
			lOutStr += "        display: block";
			lOutStr += "      }";
			// The dark logo shows by default; the white one replaces it under a .dark ancestor or
			// inside the dark-scheme media query.
			lOutStr += "      .logo-dark {";
			lOutStr += "        display: block";
			lOutStr += "      }";
			lOutStr += "      .logo-white {";
			lOutStr += "        display: none";
			lOutStr += "      }";
			lOutStr += "      .dark .logo-text,";
			lOutStr += "      .dark .bg-image-text {";
			lOutStr += "        color: #fff !important";
			lOutStr += "      }";
			lOutStr += "      .dark .logo-dark {";
			lOutStr += "        display: none";
			lOutStr += "      }";
			lOutStr += "      .dark .logo-white {";
			lOutStr += "        display: block !important";
			lOutStr += "      }";
			// In dark mode backgrounds turn near-black and text white, with div.key forced back to
			// black text.
			lOutStr += "      @media(prefers-color-scheme:dark) {";
			lOutStr += "        body {";
			lOutStr += "          background: #111 !important";
			lOutStr += "        }";
			lOutStr += "        h1,";
			lOutStr += "        h2,";
			lOutStr += "        h3,";
			lOutStr += "        div,";
			lOutStr += "        p,";
			lOutStr += "        img,";
			lOutStr += "        li,";
			lOutStr += "        .logo-text {";
			lOutStr += "          color: #fff !important";
			lOutStr += "        }";
			lOutStr += "        .container {";
			lOutStr += "          background: #111 !important";
			lOutStr += "        }";
			lOutStr += "        div.key {";
			lOutStr += "          color: #000 !important";
			lOutStr += "        }";
			lOutStr += "        .logo-dark {";
			lOutStr += "          display: none !important";
			lOutStr += "        }";
			lOutStr += "        .logo-white {";
			lOutStr += "          display: block !important";
			lOutStr += "        }";
			lOutStr += "        .bg-box {";
			lOutStr += "          background: #121212 !important";
			lOutStr += "        }";
			lOutStr += "        .line {";
			lOutStr += "          color: #444 !important";
			lOutStr += "        }";
			lOutStr += "      }";
			// Three device-width bands set a minimum container width per screen size; a 390px-wide
			// device falls in the 375 to 413 band, so it gets min-width 375px plus extra .line
			// padding.
			lOutStr += "      @media only screen and (min-device-width:320px) and (max-device-width:374px) {";
			lOutStr += "        .container {";
			lOutStr += "          min-width: 320px !important";
			lOutStr += "        }";
			lOutStr += "      }";
			lOutStr += "      @media only screen and (min-device-width:375px) and (max-device-width:413px) {";
			lOutStr += "        .container {";
			lOutStr += "          min-width: 375px !important";
			lOutStr += "        }";
			lOutStr += "        .line {";
			lOutStr += "          padding: 40px 0 !important";
			lOutStr += "        }";
			lOutStr += "      }";
			lOutStr += "      @media only screen and (min-device-width:414px) {";
			lOutStr += "        .container {";
			lOutStr += "          min-width: 414px !important";
			lOutStr += "        }";
			lOutStr += "      }";
			// At 600px and narrower the container drops its fixed width for 100%, stacked columns
			// become full-width blocks, the h1 shrinks from 48px to 38px and buttons span the full
			// width.
			lOutStr += "      @media screen and (max-width:600px) {";
			lOutStr += "        .container {";
			lOutStr += "          width: 100% !important;";
			lOutStr += "          margin: auto !important";
			lOutStr += "        }";
			lOutStr += "        .stacked {";
			lOutStr += "          display: block !important;";
			lOutStr += "          width: 100% !important;";
			lOutStr += "          max-width: 100% !important";
			lOutStr += "        }";
			lOutStr += "        .stack {";
			lOutStr += "          display: block !important;";
			lOutStr += "          float: none !important";
			lOutStr += "        }";
			lOutStr += "        .upsell,";
			lOutStr += "        .hero {";
			lOutStr += "          margin: 0 auto !important;";
			lOutStr += "          width: 92% !important";
			lOutStr += "        }";
			lOutStr += "        .mobile-banner {";
			lOutStr += "          display: block";
			lOutStr += "        }";
			lOutStr += "        .mobile-spacer {";
			lOutStr += "          height: 40px";
			lOutStr += "        }";
			lOutStr += "        .hide-mobile {";
			lOutStr += "          display: none";
			lOutStr += "        }";
			lOutStr += "        .show-mobile {";
			lOutStr += "          display: block";
			lOutStr += "        }";
			lOutStr += "        .bg-box {";
			lOutStr += "          padding: 40px !important";
			lOutStr += "        }";
			lOutStr += "        h1 {";
			lOutStr += "          font-size: 38px !important;";
			lOutStr += "          line-height: 1.15em !important";
			lOutStr += "        }";
			lOutStr += "        h2 {";
			lOutStr += "          font-size: 24px !important;";
			lOutStr += "          line-height: 1.15em !important";
			lOutStr += "        }";
			lOutStr += "        .button {";
			lOutStr += "          margin: 5px 0 !important;";
			lOutStr += "          width: 100% !important";
			lOutStr += "        }";
			lOutStr += "      }";
			lOutStr += "</style>";
			lOutStr += "<div>";
			// The second preheader holds a long run of zero-width non-joiner and non-breaking
			// space pairs inside a hidden div.
			lOutStr += "<DIV class='preheader' style=\"FONT-SIZE: 0px; COLOR: #ffffff; DISPLAY: none; LINE-HEIGHT: 0px\">";
			// This entity run is split across two string literals in the middle of "&nbsp;"; both
			// halves must be kept together or a broken entity shows up in the preview.
			lOutStr += "<DIV>\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&n";
			lOutStr += "bsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;\u200C&nbsp;</DIV></DIV>";
			// Outer layout table, 600px wide and centred; its container class is what the media
			// queries above resize.
			lOutStr += "<TABLE role=presentation class=container cellSpacing=0 cellPadding=0 width=600 align=center border=0 valign=\"top\" borderradius=\"0\">";
			lOutStr += "<TBODY>";
			lOutStr += "<TR>";
			lOutStr += "<TD style=\"PADDING-BOTTOM: 10px; PADDING-TOP: 10px; PADDING-LEFT: 40px; PADDING-RIGHT: 40px\" vAlign=top align=left>";
			lOutStr += "<TABLE role=presentation height=\"100%\" cellSpacing=0 cellPadding=0 width=\"100%\" align=left border=0 valign=\"top\" borderradius=\"0\">";
			lOutStr += "<TBODY>";
			lOutStr += "<TR>";
			// The logo links to [CLUBWEBSITE] and shows [CLUBLOGOURL]; these bracket tokens stay
			// in the markup until the final ReplaceWithClubInfo call.
			lOutStr += "<TD style=\"WIDTH: 60px; PADDING-BOTTOM: 10px\" vAlign=middle align=left><A style=\"TEXT-DECORATION: underline; FONT-FAMILY: 'Inter', 'Helvetica Neue', Helvetica, Arial, sans-serif; COLOR: #0099ff\" href=\"[CLUBWEBSITE]\" target=_blank><IMG alt=\"clublogo\"  class=logo style=\"HEIGHT: 60px\" src=\"[CLUBLOGOURL]\"></A></TD>";
			lOutStr += "<TD style=\"PADDING-BOTTOM: 10px\" vAlign=middle align=left>";
			lOutStr += "<P>&nbsp;</P></TD></TR></TBODY></TABLE></TD></TR>";
			lOutStr += "<TR>";
			lOutStr += "<td style=\"PADDING-BOTTOM: 10px; PADDING-TOP: 10px; PADDING-LEFT: 40px; PADDING-RIGHT: 40px\" valign=\"top\" align=\"left\">";
			// aHeader goes straight into the h1 at 48px and weight 800, which the narrow-screen
			// rule reduces to 38px.
			lOutStr += "<h1 style=\"FONT-SIZE: 48px; FONT-FAMILY: 'Inter', 'Helvetica Neue', Helvetica, Arial, sans-serif; WIDTH: 100%; FONT-WEIGHT: 800; COLOR: #000; MARGIN: 0px; LETTER-SPACING: -0.03em; LINE-HEIGHT: 1.15em\">" + aHeader + "</h1></td></tr>";
			lOutStr += "<tr>";
			lOutStr += "<td style=\"PADDING-BOTTOM: 10px; PADDING-TOP: 10px; PADDING-LEFT: 40px; PADDING-RIGHT: 40px\" valign=\"top\" align=\"left\">";
			lOutStr += "<p style=\"FONT-SIZE: 18px; FONT-FAMILY: 'Inter', 'Helvetica Neue', Helvetica, Arial, sans-serif; FONT-WEIGHT: 400; COLOR: #000; TEXT-ALIGN: left; MARGIN: 0px; LETTER-SPACING: 0px; LINE-HEIGHT: 1.6em; text-rendering: optimizeLegibility\">" + lMailHelloText + "</p>";
			// An empty non-breaking paragraph gives a blank line between the greeting and the body
			// text.
			lOutStr += "<p style=\"FONT-SIZE: 18px; FONT-FAMILY: 'Inter', 'Helvetica Neue', Helvetica, Arial, sans-serif; FONT-WEIGHT: 400; COLOR: #000; TEXT-ALIGN: left; MARGIN: 0px; LETTER-SPACING: 0px; LINE-HEIGHT: 1.6em; text-rendering: optimizeLegibility\">&nbsp;</p>";
			lOutStr += "<p style=\"FONT-SIZE: 18px; FONT-FAMILY: 'Inter', 'Helvetica Neue', Helvetica, Arial, sans-serif; FONT-WEIGHT: 400; COLOR: #000; TEXT-ALIGN: left; MARGIN: 0px; LETTER-SPACING: 0px; LINE-HEIGHT: 1.6em; text-rendering: optimizeLegibility\">" + aText + "</p>";
			// The button row is only written when a URL is given; an empty aButtonText with a URL
			// still yields a blank 200px blue button.
			if (aButtonUrl.Length > 0)
			{
				lOutStr += "<tr>";
				lOutStr += "<td style=\"PADDING-BOTTOM: 0px; PADDING-TOP: 10px; PADDING-LEFT: 40px; PADDING-RIGHT: 40px\" valign=\"top\" align=\"left\">";
				lOutStr += "<p style=\"TEXT-ALIGN: center\"><a class=\"button\" style=\"FONT-SIZE: 18px; TEXT-DECORATION: none; BORDER-TOP: #0099ff 1px solid; FONT-FAMILY: 'Inter', 'Helvetica Neue', Helvetica, Arial, sans-serif; BORDER-RIGHT: #0099ff 1px solid; WIDTH: 200px; VERTICAL-ALIGN: middle; BORDER-BOTTOM: #0099ff 1px solid; FONT-WEIGHT: 600; COLOR: #ffffff; TEXT-ALIGN: center; BORDER-LEFT: #0099ff 1px solid; DISPLAY: inline-block; LINE-HEIGHT: 50px; BACKGROUND-COLOR: #0099ff; border-radius: 40px; text-size-adjust: none\" href=\"" + aButtonUrl + "\" target=\"_blank\">" + aButtonText + "</a></p>";
				lOutStr += "<p>&nbsp;</p></td></tr>";
			}
			// Footer block: social icon links to the club's bracket tokens, a separator line, the
			// address line, the contact line and the terms and unsubscribe links.
			lOutStr += "<tr>";
			lOutStr += "<td style=\"PADDING-BOTTOM: 10px; PADDING-TOP: 10px; PADDING-LEFT: 40px; PADDING-RIGHT: 40px\" valign=\"top\" align=\"left\">";
			lOutStr += "<div style=\"PADDING-BOTTOM: 30px; PADDING-TOP: 60px; PADDING-LEFT: 0px; PADDING-RIGHT: 0px\">";
			lOutStr += "<div style=\"MARGIN-BOTTOM: 20px; BORDER-BOTTOM: #eee 1px solid; PADDING-BOTTOM: 20px; PADDING-TOP: 0px; PADDING-LEFT: 0px; PADDING-RIGHT: 0px\">";
			lOutStr += "<p style=\"FONT-SIZE: 14px; FONT-FAMILY: 'Inter', 'Helvetica Neue', Helvetica, Arial, sans-serif; FONT-WEIGHT: 400; COLOR: rgb(170,170,170); TEXT-ALIGN: center; MARGIN: 0px; LETTER-SPACING: 0px; LINE-HEIGHT: 20px; text-rendering: optimizelegibility\"><a href=\"[CLUBFACEBOOK]\" target=\"_blank\"><img title=\"Facebook\" style=\"HEIGHT: 30px; WIDTH: 30px\" alt=\"Facebook\" src=\"https://static.mailassets.example/images/facebook2x.png\"></a>&nbsp;<a href=\"[CLUBINSTAGRAM]\" target=\"_blank\"><img title=\"Instagram\" style=\"HEIGHT: 30px; WIDTH: 30px\" alt=\"Instagram\" src=\"https://static.mailassets.example/images/instagram2x.png\"></a>&nbsp;<a href=\"[CLUBWEBSITE]\" target=\"_blank\"><img title=\"Web Site\" style=\"HEIGHT: 30px; WIDTH: 30px\" alt=\"Website\" src=\"https://static.mailassets.example/images/website2x.png\"></a></p></div>";
			lOutStr += "<p style=\"FONT-SIZE: 14px; FONT-FAMILY: 'Inter', 'Helvetica Neue', Helvetica, Arial, sans-serif; FONT-WEIGHT: 400; COLOR: #aaaaaa; MARGIN: 0px; LETTER-SPACING: 0px; LINE-HEIGHT: 20px; text-rendering: optimizeLegibility\">[CLUBNAME], [CLUBADDRESS], [CLUBZIP], [CLUBCITY], Belgium<br></p>";
			lOutStr += "<p style=\"FONT-SIZE: 14px; FONT-FAMILY: 'Inter', 'Helvetica Neue', Helvetica, Arial, sans-serif; FONT-WEIGHT: 400; COLOR: #aaaaaa; MARGIN: 0px; LETTER-SPACING: 0px; LINE-HEIGHT: 20px; text-rendering: optimizeLegibility\">[CLUBWEBSITE] -&nbsp;[CLUBEMAIL] -&nbsp;[CLUBPHONENUMBER]</p>";
			// The unsubscribe link points at /newsletter under [CLUBBASEURL]; both link labels
			// come from MailText above.
			lOutStr += "<p style=\"FONT-SIZE: 14px; FONT-FAMILY: 'Inter', 'Helvetica Neue', Helvetica, Arial, sans-serif; FONT-WEIGHT: 400; COLOR: #aaaaaa; MARGIN: 0px; LETTER-SPACING: 0px; LINE-HEIGHT: 20px; text-rendering: optimizeLegibility\"><a href=\"[CLUBTERMSANDCONDITIONS]\" rel=\"noopener\" target=\"_blank\">" + lTermsAndConditions + "</a>&nbsp;|&nbsp;<a href=\"[CLUBBASEURL]/newsletter\" rel=\"noopener\" target=\"_blank\">" + lUnsubscribeText + "</a></p></div></td></tr></tbody></table></div>";
			lOutStr = lOutStr ?? "";
			lOutStr = lOutStr ?? "";
			// Runs only after the full markup, footer included, is assembled, so every bracket
			// token above is present when the string goes through ReplaceWithClubInfo; the second
			// argument is null here.
			lOutStr = this.ReplaceWithClubInfo(lOutStr, null);
			return lOutStr;
		}
		/// <summary>
		/// Short signature block: the club Description in a paragraph, then the club image served
		/// from the base URL at /Home/ShowClubImage/ with ClubMemberId, not Id.
		/// </summary>
		public string HtmlEmailFooter
		{
			get
			{
				string lUrl = this.ConnectedUser.GetBaseUrl(Id);
				// With an empty base URL the image source becomes the literal marker text followed
				// by /Home/ShowClubImage/, not a root-relative path.
				if (lUrl.Length == 0)
				{
					lUrl = "PLEASE_FILL_IN_WEB_BASEURL_CORE";
				}
				return String.Format("</br></br><p>{0}</p><p><img alt=\"clublogo\" src='{1}/Home/ShowClubImage/{2}' /></p>", this.Description, lUrl, this.ClubMemberId);
			}
		}
		/// <summary>
		/// Creates the club's feed list on the first call and caches it in mFeeds; later calls
		/// return that cached instance whatever aType they pass, so the first call's type holds
		/// until set_Feeds replaces it.
		/// </summary>
		public Feeds get_Feeds(Feed.FeedType aType = Feed.FeedType.Community)
		{
			if (mFeeds == null)
			{
				// The list is built for this club's Id under the current ConnectedUser.
				mFeeds = new Feeds(this.ConnectedUser, aType, Id, 0);
			}
			return mFeeds;
		}
		/// <summary>
		/// Replaces the cached feed list directly; setting null makes the next get_Feeds call build
		/// a fresh one.
		/// </summary>
		public void set_Feeds(Feed.FeedType aType, Feeds value)
		{
			mFeeds = value;
		}
		/// <summary>
		/// Records a mail for the club's address, or an override, as a row in the outbox table
		/// instead of sending it; an attachment, when given, is stored first so the row can point
		/// at its file id.
		/// </summary>
		public void SendEMail(string aSubject, string aText, string aFileName = "", byte[] aFileContent = null
			, string overruleEmailAddress = "")
		{
			// Addresses of three characters or fewer count as absent and the method returns
			// without writing anything, even when an override address is supplied.
			if (this.Email.Length <= 3) return;

			int? lFileId = null;
			// Any non-null array triggers storage, an empty one included; aFileName is stored as
			// given.
			if (null != aFileContent)
			{
				// The next id is fetched first and reused for the insert, so the stored file and
				// the outbox row share the same lFileId.
				lFileId = this.ConnectedUser.EmailFileFactory.SelectNextFileId();
				this.ConnectedUser.EmailFileFactory.Insert((int)lFileId, 1, aFileName, aFileContent);
			}

			string eMail = this.Email;
			// The override also needs more than three characters; the default "" keeps the club
			// address.
			if (overruleEmailAddress.Length > 3)
			{
				eMail = overruleEmailAddress;
			}

			// The adapter from TableAdapters is disposed by the using block right after the single
			// insert.
			using (var lOutboxTableAdapter = this.TableAdapters.OutBoxTableAdapter)
			{
				// Among the positional values are subject, body, recipient, the club's Now, the
				// machine name, the club Id, the file id and the current employee's full name,
				// which is null when there is no current employee.
				lOutboxTableAdapter.Insert(
					0
					, aSubject
					, aText
					, eMail
					, this.Now
					, ""
					, ComputerName
					, true
					, 0
					, ""
					, this.Id
					, null
					, ""
					, false
					, null
					, null
					, false
					, null
					, lFileId
					, null
					, null
					, null
					, null
					, null
					, null
					, null
					, null
					, ConnectedUser.CurrentEmployee?.FullName);
			}
		}

		/// <summary>
		/// Returns the member adapter's count for this club, passing the DateTime aDays through
		/// unchanged.
		/// </summary>
		public int? CountCheckInActiveBeforeDays(DateTime aDays)
		{
			using (var lAdp = this.TableAdapters.MemberTableAdapter)
			{

				return (int?)lAdp.CountCheckInActiveBeforeDays(this.Id, aDays);

			}
		}
		/// <summary>
		/// Creates a new SmtpClient from this club's mail_* parameters on every read; SmtpClient is
		/// disposable, so the caller owns and disposes each one.
		/// </summary>
		public System.Net.Mail.SmtpClient MailClient
		{
			get
			{
				// Sets the process-wide security protocol to TLS 1.2 on every read, which affects
				// other connections in the process as well as this client.
				System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
				var lUserName = this.GetParameterValue("mail_username", Id);
				var lPassword = this.GetParameterValue("mail_password", Id);
				var lHost = this.GetParameterValue("mail_host_out", Id);
				// A missing, non-numeric, zero or negative port falls back to 25: "587" gives 587,
				// while "abc" or "0" give 25.
				if (!int.TryParse(this.GetParameterValue("mail_host_out_port", Id), out int lPort) || lPort <= 0)
				{
					lPort = 25;
				}

				// SSL is enabled only when mail_enable_ssl is exactly "1"; values such as "true"
				// or "yes" leave it off.
				var lSmtpClient = new System.Net.Mail.SmtpClient(lHost, lPort)
				{
					EnableSsl = this.GetParameterValue("mail_enable_ssl", Id) == "1",
					Credentials = new System.Net.NetworkCredential(lUserName, lPassword)
				};

				return lSmtpClient;
			}
		}

		/// <summary>
		/// Picks a Graph client: when the club has its own mail_app_id, a dedicated client is built
		/// from club credentials; otherwise the shared client from ConnectedUser is returned.
		/// </summary>
		public Microsoft.Graph.GraphServiceClient GraphServiceClient
		{
			get
			{
				if (this.GetParameterValue("mail_app_id", Id).Length > 0)
				{
					var lAppId = this.GetParameterValue("mail_app_id", Id);
					var lAppUserName = this.GetParameterValue("mail_username", Id);
					var lAppPassword = this.GetParameterValue("mail_password", Id);

					// ClientSecretCredential takes tenant id, client id and secret in that order,
					// so mail_username serves as the tenant id, mail_app_id as the client id and
					// mail_password as the secret; HTTP options come from ConnectedUser.
					var lClientSecretCredential = new
						Azure.Identity.ClientSecretCredential(lAppUserName,
						lAppId, lAppPassword, ConnectedUser.Http11AzureOptions());
					// A new credential and client are created on every read of this property.
					return ConnectedUser.CreateGraphClient(lClientSecretCredential);
				}
				return this.ConnectedUser.GraphServiceClientTorveNo;
			}
		}
		/// <summary>
		/// Returns the access entries that apply to this club: those with OwnerId 0, which match
		/// every club, and those owned by this club's Id, in collection order.
		/// </summary>
		public List<ClubAccess> AccessList()
		{

			List<ClubAccess> lList = new List<ClubAccess>();
			// Locks the shared collection during enumeration; copying into a new list lets callers
			// use the result without holding the lock.
			lock (ConnectedUser.Clubs.ClubAccesses)
			{
				foreach (ClubAccess a in ConnectedUser.Clubs.ClubAccesses)
				{
					if (a.OwnerId == 0)
					{
						lList.Add(a);
						continue;
					}
					if (a.OwnerId == this.Id)
					{
						lList.Add(a);
						continue;
					}
				}
			}
			return lList;
		}
		#endregion

	}
}
