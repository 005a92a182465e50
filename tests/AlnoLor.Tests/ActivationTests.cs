using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace AlnoLor.Tests
{
    /// <summary>
    /// Product activation through the three dialogs; the clinical system always refuses it
    /// </summary>
    [Collection("Interop")]
    public class ActivationTests
    {
        private static object Initialize(out object outcome, out object error)
        {
            object cdb, productName, version, loginId, session;
            // Only the result, outcome and error are returned to the tests; the other out values
            // are dropped.
            return new PatientAccessALTATECWeb().InitializeWithID(0, InteropStandIn.Address, "", "", "5001", InteropStandIn.ProductId,
                out cdb, out productName, out version, out loginId, out error, out outcome, out session);
        }

        // Mono's message box is a form that keeps its text in this field
        private static string MessageText(Form box)
        {
            // GetField returns null when no such field exists, so on a runtime whose message box
            // lacks it this throws NullReferenceException.
            return (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
        }

        [Fact]
        public async Task CancelledActivationFails()
        {
            object outcome, error;
            // Cancelling the first dialog ends activation at once.
            Task dialogs = Dialogs.Answer(form => form.DialogResult = DialogResult.Cancel);
            object result = Initialize(out outcome, out error);
            await dialogs;
            Assert.Equal(0, result);
            Assert.Equal("3", outcome);
            Assert.Equal("Invalid Product ID or Product not sucessfully activated", error);
        }

        [Fact]
        public async Task ActivationOfUserWithoutPartnerLoginEndsInRefusal()
        {
            List<string> seen = new List<string>();
            object outcome, error;
            // The handlers are listed in the order the dialogs are expected: activation, a
            // set-password dialog answered with no password, the message that follows, the
            // set-password dialog again, auto logon, and a final message box.
            Task dialogs = Dialogs.Answer(
                form =>
                {
                    fnActivateProduct activate = (fnActivateProduct)form;
                    seen.Add(activate.tbCDB.Text);
                    activate.tbUserName.Text = "swhite";
                    activate.tbPassword.Text = "Clinic#3";
                    form.DialogResult = DialogResult.OK;
                },
                form =>
                {
                    fnSetPassword setPassword = (fnSetPassword)form;
                    // Checks that the set-password dialog arrives with the clinical username and
                    // the CDB already filled in.
                    seen.Add(setPassword.tbUserName.Text + "/" + setPassword.tbCDB.Text);
                    form.DialogResult = DialogResult.OK;
                },
                form => { seen.Add(MessageText(form)); form.DialogResult = DialogResult.OK; },
                form =>
                {
                    fnSetPassword setPassword = (fnSetPassword)form;
                    setPassword.tbPassword.Text = "Partner#3";
                    form.DialogResult = DialogResult.OK;
                },
                form => { ((fnAutoLogon)form).cbYes.Checked = true; form.DialogResult = DialogResult.OK; },
                form => { seen.Add(MessageText(form)); form.DialogResult = DialogResult.OK; });
            object result = Initialize(out outcome, out error);
            await dialogs;
            Assert.Equal(new[] { "5001", "swhite/5001", "Username/password needs to be set",
                "Product activation refused: this clinical system registers no partner product users" }, seen);
            Assert.Equal(0, result);
            Assert.Equal("3", outcome);
            Assert.Equal("Invalid Product ID or Product not sucessfully activated", error);
        }

        [Fact]
        public async Task WrongClinicalPasswordAsksAgain()
        {
            string information = null;
            object outcome, error;
            Task dialogs = Dialogs.Answer(
                form =>
                {
                    fnActivateProduct activate = (fnActivateProduct)form;
                    activate.tbUserName.Text = "jbrown";
                    activate.tbPassword.Text = "wrong";
                    form.DialogResult = DialogResult.OK;
                },
                form =>
                {
                    fnActivateProduct activate = (fnActivateProduct)form;
                    // On the second showing, the label should be visible with the invalid-password
                    // text; null here would mean it stayed hidden.
                    information = activate.lblInformation.Visible ? activate.lblInformation.Text : null;
                    form.DialogResult = DialogResult.Cancel;
                });
            Initialize(out outcome, out error);
            await dialogs;
            Assert.Equal("An invalid username/password has been entered.  Please enter a valid username/password", information);
            Assert.Equal("3", outcome);
        }
    }
}
