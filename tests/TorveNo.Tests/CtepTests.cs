using System;
using Drabezo.TorveNo.Ctep;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>The C-TEP service over the native bridge, on a machine with no payment terminal attached.</summary>
    public class CtepTests
    {
        [Fact]
        public void Start_WithNoTerminalAttached_RunsTheServiceAndRefusesASale()
        {
            var service = CtepService.Instance;
            bool started = false;
            Action onStart = () => started = true;
            service.ServiceStarted += onStart;
            try
            {
                service.Start("9000");

                Assert.True(service.IsStarted);
                Assert.True(started);
                Assert.False(service.IsTerminalConnected);
                Assert.Null(CtepService.RuntimeWarning);
                var ex = Record.Exception(() => { service.SaleAsync(1.00m); }); // refused before any task is made
                Assert.IsType<InvalidOperationException>(ex);
                Assert.Contains("no terminal", ex.Message);
            }
            finally
            {
                service.ServiceStarted -= onStart;
                service.Stop();
            }
            Assert.False(service.IsStarted);
        }
    }
}
