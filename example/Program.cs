using System;
using AlnoLor;

namespace Example
{
    /// <summary>
    /// What a partner product does: initialize, log on, read a patient's demographics.
    /// Usage: mono Example.exe address cdb productId partnerLogin partnerPassword patientNumber
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            PatientAccessALTATECWeb api = new PatientAccessALTATECWeb();
            object cdb, productName, version, loginId, error, outcome, session, xml;

            api.InitializeWithID(0, args[0], "", "", args[1], args[2], out cdb, out productName, out version, out loginId, out error, out outcome, out session);
            Console.WriteLine("InitializeWithID: outcome {0} {1}", outcome, error);

            api.Logon(args[2], args[3], args[4], out session, out error, out outcome);
            Console.WriteLine("Logon: outcome {0} {1}", outcome, error);

            api.GetPatientDemographics((string)session, int.Parse(args[5]), out xml, out error, out outcome);
            Console.WriteLine("GetPatientDemographics: outcome {0} {1}", outcome, error);
            Console.WriteLine(xml);
        }
    }
}
