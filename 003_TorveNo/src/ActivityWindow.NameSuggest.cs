using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace TorveNo
{
    public partial class ActivityWindow : Window
    {
        private static Brush ThemeBrush(string aKey) => BarDialogParts.Res(aKey);

        // The member field that the suggestion without a picked-callback serves: the one being typed in.
        private int SuggestField => txtMember2.IsKeyboardFocusWithin ? 2 : 1;

        /// <summary>
        /// A search that found one member: a quick row gets its id, a member field of the form links it.
        /// </summary>
        private void PickMemberFromSearch(Action<int> aPicked, int aMemberId)
        {
            if (aPicked != null)
            {
                aPicked(aMemberId);
                return;
            }
            MemberIdChangedOneTwoMode(aMemberId, SuggestField);
        }

        /// <summary>
        /// Several members found for a member field: it is linked only when one name equals the typed text,
        /// or, with aTakeFirst, to the first name found.
        /// </summary>
        private void FillMemberFromNames(ActivityMemberPick[] aNames, bool aTakeFirst)
        {
            if (aNames == null || aNames.Length == 0)
                return;
            int lField = SuggestField;
            string lTyped = ((lField == 1 ? txtMember1 : txtMember2).Text ?? string.Empty).Trim();
            ActivityMemberPick[] lExact = aNames.Where(n => string.Equals(n.Name, lTyped, StringComparison.CurrentCultureIgnoreCase)).ToArray();
            if (lExact.Length == 1)
                MemberIdChangedOneTwoMode(lExact[0].Id, lField);
            else if (aTakeFirst)
                MemberIdChangedOneTwoMode(aNames[0].Id, lField);
        }
    }
}
