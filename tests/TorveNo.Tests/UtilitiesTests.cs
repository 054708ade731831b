using Drabezo.Utilities.SmartCard;
using Xunit;

namespace TorveNo.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void CardNative_ListReaders_ListsThisMachinesReadersThroughPcsc()
        {
            var card = new CardNative();
            try
            {
                string[] readers = card.ListReaders();

                // This machine has no card reader attached (and may run no PC/SC service): an empty list, no exception.
                Assert.NotNull(readers);
                Assert.Empty(readers);
            }
            finally
            {
                card.ReleaseContext();
            }
        }
    }
}
