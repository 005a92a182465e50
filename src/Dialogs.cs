/*
 * Three modal WinForms dialogs are built from the shared DialogLayout helpers, which place
 * captioned text boxes in 28 px rows and finish each form with OK and Cancel buttons. The controls
 * are public fields, so the code that shows a dialog fills the read-only CDB box and reads the
 * typed values after ShowDialog returns, and the tests set them directly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlnoLor
{
    /// <summary>
    /// Asks for the clinical username and password that activate the product on this PC
    /// </summary>
    public class fnActivateProduct : Form
    {
        /// <summary>
        /// Read-only so the user sees but cannot change the CDB; in the activation tests it shows
        /// the databaseName "5001" passed to InitializeWithID.
        /// </summary>
        public TextBox tbCDB;
        public TextBox tbUserName;
        public TextBox tbPassword;
        public Label lblInformation;

        public fnActivateProduct()
        {
            Text = "Activate Product";
            tbCDB = DialogLayout.AddField(this, "CDB", 0, false);
            tbCDB.ReadOnly = true;
            tbUserName = DialogLayout.AddField(this, "Clinical username", 1, false);
            tbPassword = DialogLayout.AddField(this, "Clinical password", 2, true);
            // Stays hidden until the caller sets its text and makes it visible. The tests read it
            // on the second showing after a wrong password. At y 100 with height 30 it ends at
            // 130, just above the buttons at 135.
            lblInformation = new Label { Location = new Point(12, 100), Size = new Size(320, 30), ForeColor = Color.Red, Visible = false };
            Controls.Add(lblInformation);
            DialogLayout.AddButtons(this, 135);
        }
    }

    /// <summary>
    /// Asks for the partner product username and password of a user who has none
    /// </summary>
    public class fnSetPassword : Form
    {
        public TextBox tbUserName;
        public TextBox tbCDB;
        public TextBox tbPassword;

        public fnSetPassword()
        {
            Text = "Set Partner Product Password";
            tbCDB = DialogLayout.AddField(this, "CDB", 0, false);
            tbCDB.ReadOnly = true;
            tbUserName = DialogLayout.AddField(this, "Username", 1, false);
            tbPassword = DialogLayout.AddField(this, "Password", 2, true);
            // With no information label, the buttons move up to 100, which gives a client height
            // of 135.
            DialogLayout.AddButtons(this, 100);
        }
    }

    /// <summary>
    /// Asks whether the user is to be logged on automatically through ALTATEC Web
    /// </summary>
    public class fnAutoLogon : Form
    {
        public CheckBox cbYes;

        public fnAutoLogon()
        {
            Text = "Automatic Logon";
            cbYes = new CheckBox { Text = "log on automatically", Location = new Point(12, 12), AutoSize = true };
            Controls.Add(cbYes);
            // One check box at y 12 leaves room for the buttons at 45; the caller reads
            // cbYes.Checked after OK.
            DialogLayout.AddButtons(this, 45);
        }
    }

    internal static class DialogLayout
    {
        internal static TextBox AddField(Form form, String caption, int row, bool masked)
        {
            // The label sits 3 px lower than its box so the texts line up; row 2 puts the box at y
            // 68 and its label at y 71.
            form.Controls.Add(new Label { Text = caption, Location = new Point(12, 15 + row * 28), AutoSize = true });
            TextBox box = new TextBox { Location = new Point(130, 12 + row * 28), Width = 200 };
            if (masked)
                box.PasswordChar = '*';
            form.Controls.Add(box);
            return box;
        }

        internal static void AddButtons(Form form, int top)
        {
            // Setting DialogResult on each button makes a click close the form and return that
            // result from ShowDialog, with no click handlers.
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(174, top) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(255, top) };
            form.Controls.Add(ok);
            form.Controls.Add(cancel);
            // Enter triggers OK and Escape triggers Cancel.
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MaximizeBox = form.MinimizeBox = false;
            // The height is top plus 35 to leave a margin under the buttons, so top 135 gives 345
            // x 170. Call AddButtons last, once the caller knows how low its own controls reach.
            form.ClientSize = new Size(345, top + 35);
        }
    }
}
