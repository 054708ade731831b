/*
 * Window that hosts a WebView2 browser so the current member can pay unpaid items online, and that
 * drives the web pages by running script clicks. Window_Loaded starts the WebView2 core. Once the
 * core is ready, the unpaid-items page is loaded. SourceChanged stores each address in
 * currentaddress, and NavigationCompleted compares that address with known pages to deselect
 * excluded subscriptions, submit the form, pick a payment method or decide whether payment
 * succeeded. paymentsucceeded is public, so the caller reads the outcome after the window closes.
 */
using ClubTablet.ViewModels;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Web.WebView2.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Windows;
using static ClubTablet.Views.MemberChoice;

namespace ClubTablet.Views
{ /// <summary>
  /// Interaction logic for OnlinePayment.xaml
  /// </summary>
    public partial class OnlinePayment : Window
    {
        /// <summary>
        /// Set to true on reaching the purchase-processing page, or on the member page when no
        /// relevant subscription has a remainder left.
        /// </summary>
        public bool paymentsucceeded = false;
        private string currentaddress;
        /// <summary>
        /// Ids of subscriptions to leave out of the payment. Null or empty means everything
        /// outstanding is paid.
        /// </summary>
        private List<int> AbosNotToSelect;
        public OnlinePayment(List<int> abosnottoselect = null)
        {
            InitializeComponent();
            AbosNotToSelect = abosnottoselect;
        }
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // This call only starts initialization. The page itself is loaded in the
                // InitializationCompleted handler.
                await WebBrowserPayment.EnsureCoreWebView2Async();
            }
            catch
            {

            }
            
        }
        private void WebBrowserPayment_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)

        {
            try
            {
                // If initialization fails, no page is loaded and the window stays empty until the
                // user cancels it.
                if (!e.IsSuccess)
                {
                    return;
                }

                // The session cookie for the web shop host is deleted before navigating, so no
                // earlier browser session is sent along with the member's auto-logon page.
                WebBrowserPayment.CoreWebView2.CookieManager.DeleteCookies("ASP.NET_SessionId", "https://cloud.torvito.be");
                string url = GlobalValues.CurrentMember.WebshopUnpaidUrl;
                WebBrowserPayment.Source = new Uri(url);
            }
            catch
            {

            }

        }

        private void WebBrowserPayment_SourceChanged(object sender, CoreWebView2SourceChangedEventArgs e)
        {
            currentaddress = WebBrowserPayment.Source?.ToString();
        }
        private async void WebBrowserPayment_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            try
            {
                // A success flagged during an earlier navigation closes the window on the next
                // completed navigation.
                if (paymentsucceeded == true)
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        this.Close();
                    }));
                }

                if (currentaddress != null && currentaddress.ToString().Contains($"cloud.torvito.be/ALBEMEX/AutoLogon/Unpaid/"))
                {
                    if (AbosNotToSelect != null && AbosNotToSelect.Any())
                    {
                        // The element for each excluded id is clicked once, in list order, before
                        // the submit button. This way those clicks take effect in the form that
                        // gets submitted.
                        foreach (var item in AbosNotToSelect)
                        {
                            await WebBrowserPayment.CoreWebView2.ExecuteScriptAsync("document.querySelectorAll(\"[data-id='"+item.ToString()+"']\")[0].click();");
                        }
                    }
                    var result = await WebBrowserPayment.CoreWebView2.ExecuteScriptAsync("document.getElementsByClassName('submit_btn btn_color')[0].click();");
                }

                // On the provider's method-selection page, one fixed method button is clicked
                // automatically, but only when the total to pay now is below 1500. Otherwise the
                // user picks the method.
                if (currentaddress != null && currentaddress.ToString().Contains("www.mollie.com") && currentaddress.ToString().Contains("select-method") && GlobalValues.totalamountpaynow < (decimal)1500)
                {
                    var result = await WebBrowserPayment.CoreWebView2.ExecuteScriptAsync("document.getElementsByClassName('grid-button-mistercash')[0].click();");
                }

                if (currentaddress != null && currentaddress.ToString().Contains($"cloud.torvito.be/ALBEMEX/Purchase/ProcessUnpaid"))
                {
                    paymentsucceeded = true;
                }

                // On the member page, subscriptions are reloaded and success is decided. For
                // example, with excluded ids {5}, an unpaid subscription 5 with remainder 20 still
                // counts as paid when all other subscriptions are at 0.
                if (currentaddress != null && currentaddress.ToString().Contains($"torvito.be/ALBEMEX/Member") )
                {
                    GlobalValues.CurrentMember.Subscriptions.Refresh();
                    if (AbosNotToSelect != null && AbosNotToSelect.Any())
                    {
                        if (!GlobalValues.CurrentMember.Subscriptions.Items.Where(t => AbosNotToSelect.Contains(t.Id) == false && t.Remainder > 0m).Any())
                        {
                            paymentsucceeded = true;
                        }
                    }
                    else
                    {
                        if (!GlobalValues.CurrentMember.Subscriptions.Items.Where(t => t.Remainder > 0m).Any())
                        {
                            paymentsucceeded = true;
                        }
                    }
                    // The window closes on the member page whether or not the payment was judged
                    // successful.
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        this.Close();
                    }));
                }
            }

            catch (Exception ee)
            {

            }

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
