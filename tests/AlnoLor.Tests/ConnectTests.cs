using System;
using Xunit;

namespace AlnoLor.Tests
{
    [Collection("Interop")]
    public class ConnectTests
    {
        [Fact]
        public void LogonWithPartnerLoginGivesSession()
        {
            string sessionId;
            object initializeOutcome, logonOutcome;
            PatientAccessALTATECWeb api = InteropStandIn.Connect("jbrown.partner", "Partner#1", out sessionId, out initializeOutcome, out logonOutcome);
            object xml, error, outcome;
            api.GetPatientDemographics(sessionId, 1002, out xml, out error, out outcome);
            Assert.Equal("1", logonOutcome.ToString());
            Assert.Contains("<Forename>Tom</Forename>", xml.ToString());
        }
    }
}
