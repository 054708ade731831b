// Stand-in for Onova.Models: the callers import this namespace and call nothing in it, so it holds only the
// answer of an update check, which here never finds an update.
using System;

namespace Onova.Models
{
    internal sealed class CheckForUpdatesResult
    {
        public bool CanUpdate => false;

        public Version LastVersion => null;
    }
}
