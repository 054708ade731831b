// Stand-in for Net.Sf.Pkcs11: a PKCS#11 module (such as the eID middleware) with its slots. No card reader or
// token is present here, so a module lists no slot holding a token.
using System;

namespace Net.Sf.Pkcs11
{
    public class Token
    {
        internal Token(Slot aSlot)
        {
            Slot = aSlot;
        }

        public Slot Slot { get; }
    }

    public class Slot
    {
        internal Slot(Module aModule, int aSlotId)
        {
            Module = aModule;
            SlotId = aSlotId;
        }

        public Module Module { get; }

        public int SlotId { get; }

        /// <summary>
        /// The token in this slot, or null when the slot is empty.
        /// </summary>
        public Token Token => null;
    }

    public class Module : IDisposable
    {
        private Module(string aLibraryName)
        {
            LibraryName = aLibraryName;
        }

        public string LibraryName { get; }

        /// <summary>
        /// Loads the named PKCS#11 library.
        /// </summary>
        public static Module GetInstance(string aLibraryName)
        {
            if (string.IsNullOrEmpty(aLibraryName))
            {
                throw new ArgumentException("No PKCS#11 library named.", nameof(aLibraryName));
            }

            return new Module(aLibraryName);
        }

        /// <summary>
        /// The slots of the module; with aTokenPresent only those holding a token. There are no readers here.
        /// </summary>
        public Slot[] GetSlotList(bool aTokenPresent)
        {
            return new Slot[0];
        }

        public void Dispose()
        {
        }
    }
}
