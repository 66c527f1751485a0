/*
 * Builds a Windows Forms window around the operate-panel controls. The spin control's increment
 * and decrement events only report its current text, and Step writes the clamped next value back
 * into it. Both text and validation events refresh a status label. The Add button hosts a
 * ParamSelectParameterDialog in a modal form and hands it the supported and used lists. It then
 * merges the codes the dialog returns into used and rewrites the used label, so the used list is
 * the state shared by the dialog, AddParameters and ShowUsed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ATS48OperatePanel;

namespace OperateExample
{
    /// <summary>
    /// The operate controls at work: a setting whose spin buttons step its value, the parameter selection
    /// dialog (parameters already used are greyed) and two logic input rows.
    /// </summary>
    public class Program : Form
    {
        /// <summary>
        /// Each entry is "code : label"; the code before the colon is what ShowUsed prints and what
        /// AddParameters matches the dialog's returned codes against.
        /// </summary>
        private readonly List<string> supported = new List<string>
        {
            "In : Motor rated current", "ILt : Current limit", "ACC : Acceleration time", "tQ0 : Initial torque",
            "dEC : Deceleration time", "EdC : End of deceleration", "StY : Type of stop", "brC : Braking level",
            "tHP : Motor thermal protection", "LUL : Underload threshold", "tUL : Underload time"
        };
        /// <summary>
        /// Starts with three of the supported entries; it is given to the dialog through
        /// SetUserData and grown only by AddParameters.
        /// </summary>
        private readonly List<string> used = new List<string> { "In : Motor rated current", "ACC : Acceleration time", "dEC : Deceleration time" };
        private readonly SpinEditControl acceleration = new SpinEditControl { Location = new Point(150, 20), Value = "15 s" };
        private readonly Label accelerationState = new Label { Location = new Point(290, 24), AutoSize = true };
        private readonly Label usedLabel = new Label { Location = new Point(150, 70), AutoSize = true };

        public Program()
        {
            Text = "Operate controls";
            ClientSize = new Size(560, 190);
            Button add = new Button { Text = "Add...", Location = new Point(20, 64) };
            add.Click += AddParameters;
            Controls.Add(new Label { Text = "ACC (1-60 s)", Location = new Point(20, 24), AutoSize = true });
            Controls.AddRange(new Control[] { acceleration, accelerationState, add, usedLabel });
            acceleration.OnIncrement += (s, e) => Step(e.Value, 1);
            acceleration.OnDecrement += (s, e) => Step(e.Value, -1);
            acceleration.TextChanged += (s, e) => ShowState();
            // Validated fires when focus leaves the spin control, so the label is refreshed again
            // once ControlValidated may have changed without any new text.
            acceleration.Validated += (s, e) => ShowState();
            AddInput(110, "LI3", "Logic input 3", "LIA : Freewheel stop", "Active");
            AddInput(140, "LI4", "Logic input 4", "LIL : Limp mode", "Inactive");
            ActiveControl = add;
            // Both labels are filled here before any event has fired; the empty answer makes the
            // used label start as "Used: In, ACC, dEC".
            ShowState();
            ShowUsed("");
        }

        private void AddInput(int top, string code, string label, string assignment, string state)
        {
            Controls.Add(new LITerminalParameterControl { Location = new Point(15, top), ParamCodeText = code, ParamLongLabelText = label, ParamAssignmentText = assignment, ParamActivationLabelText = state });
        }

        /// <summary>The spin buttons only ask; the value is stepped here, within 1-60.</summary>
        private void Step(string text, int step)
        {
            int value;
            // Text that does not parse once GetValueWithoutUnit has removed the unit leaves the
            // value unchanged. Otherwise "15 s" incremented gives "16 s", "60 s" incremented stays
            // "60 s", and "1 s" decremented stays "1 s".
            if (int.TryParse(SpinEditControl.GetValueWithoutUnit(text), out value))
                acceleration.Value = Math.Max(1, Math.Min(60, value + step)) + " s";
        }

        private void ShowState()
        {
            accelerationState.Text = "text \"" + acceleration.Value + "\", " + (acceleration.ControlValidated ? "validated" : "not validated yet");
        }

        private void ShowUsed(string answer)
        {
            // Only the part before the colon is shown, with spaces trimmed: "ACC : Acceleration
            // time" gives "ACC".
            usedLabel.Text = answer + "Used: " + string.Join(", ", used.Select(p => p.Split(':')[0].Trim()));
        }

        /// <summary>Shows the dialog as the operate view would and adds the codes it returns.</summary>
        private void AddParameters(object sender, EventArgs e)
        {
            ParamSelectParameterDialog dialog = new ParamSelectParameterDialog { Dock = DockStyle.Fill };
            dialog.SetUserData(supported, used);
            // The host form takes the dialog's size before the dialog is docked into it. The using
            // block disposes the host once the modal ShowDialog returns, and only then is the
            // dialog's result read.
            using (Form box = new Form { Text = "Select parameters", ClientSize = dialog.Size, StartPosition = FormStartPosition.CenterScreen })
            {
                box.Controls.Add(dialog);
                box.ShowDialog(this);
            }
            // Anything but an object array in the first slot of Result is treated as a cancel: the
            // fallback has one element, so no codes are added and the answer shown is "Cancel".
            object[] result = dialog.Result[0] as object[] ?? new object[] { "Cancel" };
            // Only a two-element result carries a code list, in its first element. The answer text
            // is taken from the last element whatever the length.
            List<string> codes = result.Length == 2 ? (List<string>)result[0] : new List<string>();
            // Entries are added in supported order, and one already in used is skipped, so
            // choosing ACC again adds nothing; a returned code with no supported entry is ignored.
            used.AddRange(supported.Where(p => codes.Contains(p.Split(':')[0].Trim()) && !used.Contains(p)));
            ShowUsed(result[result.Length - 1] + " " + string.Join(", ", codes) + ". ");
        }

        [STAThread]
        public static void Main()
        {
            Application.Run(new Program());
        }
    }
}
