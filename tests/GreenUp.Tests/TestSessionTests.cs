using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace GreenUp.Tests
{
    public class TestSessionTests
    {
        [Fact]
        public void TheVersionTappedTenTimesThenConfirmedOpensTheSimulatedHome()
        {
            using (var host = new HostSession(new Dictionary<string, string> { ["GREENUP_SIGNIN_CANCEL"] = "1" }))
            {
                foreach (var _ in Enumerable.Range(0, 10))
                    host.Tap("Label: 1.0.0");
                Assert.Contains("SimpleConfirmationPopupPage", host.Screen);
                host.Tap("Button: Turn on");
                host.WaitFor("== Home");
            }
        }
    }
}
