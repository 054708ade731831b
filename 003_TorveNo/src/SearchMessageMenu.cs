/*
 * Opens a context menu under an anchor element with actions to send an SMS, an e-mail or a
 * notification to the selected members. The selected ids are fetched only when an item is clicked,
 * filtered to distinct positive values, and an empty result shows a warning. Exceptions from a
 * send action are shown as warnings. The employee's rights decide which items appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    internal static class SearchMessageMenu
    {
        public static void Show(
            FrameworkElement aAnchor,
            ConnectedUser aUser,
            Func<IEnumerable<int>> aSelectedMemberIds,
            bool aNotificationNeedsUpdateRight = true)
        {
            // Without an anchor or a user, no menu opens.
            if (aAnchor == null || aUser == null)
                return;

            var lEmployee = aUser.CurrentEmployee;
            var lOwner = Window.GetWindow(aAnchor);

            var lMenu = new ContextMenu
            {
                PlacementTarget = aAnchor,
                Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom,
            };

            // Local helper that adds one item; each item reads the selection only when clicked, so
            // it reflects the selection at that moment.
            void Item(string aKey, string aFallback, string aIcon, Action<List<int>> aSend)
            {
                var lItem = new MenuItem { Header = T.Or(aKey, aFallback) };
                try
                {
                    // An icon that fails to load is dropped and the item keeps its text.
                    lItem.Icon = new Image { Source = AppIcons.Source(aIcon, null), Width = 16, Height = 16 };
                }
                catch
                {
                    // icoon mist — de tekst blijft
                }
                lItem.Click += (s, e) =>
                {
                    // Example: a selection of [3, 0, 3, -1, 7] becomes [3, 7]; a null selector
                    // yields no ids.
                    var lIds = (aSelectedMemberIds?.Invoke() ?? Enumerable.Empty<int>())
                        .Where(i => i > 0).Distinct().ToList();

                    if (lIds.Count == 0)
                    {
                        MessageDialog.Warn(lOwner, T.Get("msgNoRowsSelected"));
                        return;
                    }

                    try
                    {
                        aSend(lIds);
                    }
                    catch (Exception ex)
                    {
                        MessageDialog.Warn(lOwner, ex.Message);
                    }
                };
                lMenu.Items.Add(lItem);
            }

            // SMS is offered only when the employee has AllowSms.
            if (lEmployee?.AllowSms == true)
                Item("lblSendSMS", "SMS versturen", "Sales/SMS3.png",
                     ids => MessageComposer.ToMembers(lOwner, aUser, ids, MessageKind.Sms));

            Item("lblSendEmail", "E-mail versturen", "Sales/New_message.png",
                 ids => MessageComposer.ToMembers(lOwner, aUser, ids, MessageKind.Email));

            // The notification item appears without a rights check when
            // aNotificationNeedsUpdateRight is false and otherwise needs AllowMemberUpdate; the
            // same flag picks the icon.
            if (!aNotificationNeedsUpdateRight || lEmployee?.AllowMemberUpdate == true)
                Item("lblsendnotification", "Notificatie versturen",
                     aNotificationNeedsUpdateRight ? "Search/chat32.png" : "Sales/cp_app_2.png",
                     ids => PushMessageWindow.ForMembers(lOwner, aUser, ids));

            // The menu opens below the anchor and is not kept after this call.
            lMenu.IsOpen = true;
        }
    }
}
