using System.Collections.Generic;
using System.Linq;

namespace TorveNo
{
    // One authorisation right. Key identifies it and Property is the matching
    // AccessGroup flag. Requires lists every right that has to be on before
    // this one may be switched on.
    internal sealed class AuthorisationRightDef
    {
        public AuthorisationRightDef(string aKey, string aProperty, string aLabel, params string[] aRequires)
        {
            Key = aKey;
            Property = aProperty;
            Label = aLabel;
            // An explicit null is stored as an empty array, so Requires can always be enumerated.
            Requires = aRequires ?? new string[0];
        }

        public string Key { get; }
        public string Property { get; }
        public string Label { get; }
        public string[] Requires { get; }

        // Only shown while vouchers are in use.
        public bool VouchersOnly { get; set; }

        // Only shown while forms are in use.
        public bool FormsOnly { get; set; }
    }

    // One block on a part: an optional main right followed by its dependents.
    internal sealed class AuthorisationSectionDef
    {
        /// <summary>
        /// Main may be null. Rights are copied into a new list.
        /// </summary>
        public AuthorisationSectionDef(string aTitle, AuthorisationRightDef aMain, params AuthorisationRightDef[] aRights)
        {
            Title = aTitle;
            Main = aMain;
            Rights = aRights.ToList();
        }

        public string Title { get; }
        public AuthorisationRightDef Main { get; }
        public List<AuthorisationRightDef> Rights { get; }

        public IEnumerable<AuthorisationRightDef> All
        {
            get
            {
                // Without a main right, only the listed rights are returned. With one, it comes
                // first.
                if (Main == null)
                    return Rights;

                return new[] { Main }.Concat(Rights);
            }
        }
    }
}
