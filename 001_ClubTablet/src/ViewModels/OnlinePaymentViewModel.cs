/*
 * Holds the state of an online payment view: a public flag, paymentsucceeded, which starts false,
 * and an optional list of integers, AbosNotToSelect, handed in through the constructor.
 */
using ClubTablet.Base;
using ClubTablet.Models;
using System.Collections.Generic;
using System.Net.Http;
using System.Windows;

using Drabezo.TorveNo.BusinessLayer;
using ClubTablet.Views;
using ClubTablet.Customs;

namespace ClubTablet.ViewModels
{
    public class OnlinePaymentViewModel : BaseViewModel
    {

        // The current address
        private string currentaddress;
        public bool paymentsucceeded = false;
        private List<int> AbosNotToSelect;
        public OnlinePaymentViewModel( List<int> abosnottoselect = null)
        {
            // The list is stored as given, so a call without an argument leaves it null.
            this.AbosNotToSelect = abosnottoselect;
        }
    }
}
