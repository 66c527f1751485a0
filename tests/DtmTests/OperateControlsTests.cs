/*
 * Drives two operate-panel controls through their child controls, as a user would: the parameter
 * selection dialog and the spin edit. Each test fills the shared form and shows it, finds children
 * by name anywhere in the control tree, and clicks buttons or sets texts. Where the tree view
 * gives no public way to act, it calls the protected handlers by reflection. Results come from the
 * dialog's Result array or from events the test records. xUnit builds a new instance for each
 * test, so each test gets its own form and disposes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ATS48OperatePanel;
using Syncfusion.Windows.Forms.Tools;
using Xunit;

namespace DtmTests
{
    public class OperateControlsTests
    {
        /// <summary>
        /// The dialog lists these entries; each tree node's text begins with the code, a space and
        /// the rest of the entry.
        /// </summary>
        private static readonly List<string> Supported = new List<string> { "ACC : Acceleration", "dEC : Deceleration", "LUL : Underload threshold", "tUL : Underload time" };

        /// <summary>
        /// Holds every control under test; each test disposes it through its using block.
        /// </summary>
        private readonly Form form = new Form();

        private T Find<T>(string name) where T : Control
        {
            // Searches the form's whole control tree, and Single fails the test unless exactly one
            // control has that name.
            return (T)form.Controls.Find(name, true).Single();
        }

        private ParamSelectParameterDialog ShowDialog(params string[] used)
        {
            ParamSelectParameterDialog dialog = new ParamSelectParameterDialog();
            dialog.SetUserData(Supported, used.ToList());
            form.Controls.Add(dialog);
            form.Show();
            return dialog;
        }

        private TreeNodeAdv Node(string code)
        {
            // Adds a space to the code so that a code only matches a node whose text starts with
            // that exact code.
            return Find<TreeViewAdv>("tVParameter").Nodes.Single(n => n.Text.StartsWith(code + " "));
        }

        /// <summary>
        /// Mimics a user who types the text and then clicks Find Next once.
        /// </summary>
        private void Search(string text)
        {
            Find<TextBox>("tbSearch").Text = text;
            Find<Button>("btnFindNext").PerformClick();
        }

        [Fact]
        public void ParameterDialogReturnsTheCodesFoundAndChosenButNotTheUsedOnes()
        {
            using (form)
            {
                ParamSelectParameterDialog dialog = ShowDialog("ACC : Acceleration");
                TreeViewAdv tree = Find<TreeViewAdv>("tVParameter");
                // An entry passed as used shows in gray, and selecting it leaves Add disabled.
                Assert.Equal(Color.Gray, Node("ACC").TextColor);
                tree.SelectedNode = Node("ACC");
                Assert.False(Find<Button>("btnAddOrSelect").Enabled);

                // The search is expected to ignore case: "UNDER" matches "Underload threshold", so
                // LUL, the first match in list order, is selected.
                Search("UNDER");
                Assert.Equal(Node("LUL"), tree.SelectedNode);
                Find<Button>("btnAddOrSelect").PerformClick();
                // Result[0] holds the chosen codes without their descriptions, then "OK"; the
                // click also hides the form.
                Assert.Equal(new object[] { new List<string> { "LUL" }, "OK" }, (object[])dialog.Result[0]);
                Assert.False(form.Visible);
            }
        }

        [Fact]
        public void FindStepsThroughTheMatchesAndWrapsAndTurnsRedOnNone()
        {
            using (form)
            {
                ShowDialog();
                TreeViewAdv tree = Find<TreeViewAdv>("tVParameter");
                // The first match is LUL, so the extra click moves on to tUL, and the click after
                // that wraps back to LUL.
                Search("under");
                Find<Button>("btnFindNext").PerformClick();
                Assert.Equal(Node("tUL"), tree.SelectedNode);
                Find<Button>("btnFindNext").PerformClick();
                Assert.Equal(Node("LUL"), tree.SelectedNode);
                Search("xyz");
                Assert.Equal(Color.Red, Find<TextBox>("tbSearch").ForeColor);
                // Emptying the search text disables Find Next.
                Find<TextBox>("tbSearch").Text = "";
                Assert.False(Find<Button>("btnFindNext").Enabled);
            }
        }

        [Fact]
        public void DoubleClickOnAUsedParameterAddsNothing()
        {
            using (form)
            {
                ParamSelectParameterDialog dialog = ShowDialog("ACC : Acceleration");
                TreeViewAdv tree = Find<TreeViewAdv>("tVParameter");
                tree.SelectedNode = Node("ACC");
                // OnDoubleClick is protected, so it is called by reflection, as a real
                // double-click would call it; on a used entry it leaves Result[0] null.
                typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { EventArgs.Empty });
                Assert.Null(dialog.Result[0]);
                Find<Button>("btnCancel").PerformClick();
                // Cancel leaves the single entry "Cancel" in Result[0].
                Assert.Equal(new object[] { "Cancel" }, (object[])dialog.Result[0]);
            }
        }

        [Fact]
        public void AUsedParameterAmongSeveralChosenKeepsAddDisabled()
        {
            using (form)
            {
                ShowDialog("ACC : Acceleration");
                TreeViewAdv tree = Find<TreeViewAdv>("tVParameter");
                tree.SelectedNode = Node("ACC");
                // As a Ctrl+click adds a node to the selection.
                typeof(TreeViewAdv).GetMethod("ChangeSelection", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { Node("LUL"), true });
                Assert.Equal(2, tree.SelectedNodes.Count);
                // Two nodes are selected and one of them is used, so Add stays disabled.
                Assert.False(Find<Button>("btnAddOrSelect").Enabled);
            }
        }

        [Fact]
        public void SpinEditAsksToStepItsTextShownWithoutUnitAndCountsItValidatedOnceLeft()
        {
            using (form)
            {
                // The value carries a unit, which the control leaves out of its stepping events
                // and its text.
                SpinEditControl spin = new SpinEditControl { Value = "15 s" };
                List<string> asked = new List<string>();
                List<string> texts = new List<string>();
                spin.OnIncrement += (s, e) => asked.Add("+" + e.Value);
                spin.OnDecrement += (s, e) => asked.Add("-" + e.Value);
                // Records Value at each change of the text, so the list shows what Value reports
                // at each change.
                spin.TextChanged += (s, e) => texts.Add(spin.Value);
                form.Controls.Add(spin);
                form.Show();

                // The arrows ask the owner to step through events carrying the current value,
                // "15", without changing it, and the value stays validated.
                Find<SpinEditExt>("spinEditExt").UpButton();
                Find<SpinEditExt>("spinEditExt").DownButton();
                Assert.Equal(new[] { "+15", "-15" }, asked);
                Assert.True(spin.ControlValidated);

                // Typing in the inner text box raises TextChanged; the list expects "15", then
                // "20", and the value then counts as not validated.
                Find<TextBox>("psTextBox").Text = "20";
                Assert.Equal(new[] { "15", "20" }, texts);
                Assert.False(spin.ControlValidated);
                // Validating the form's children marks the value as validated again.
                form.ValidateChildren();
                Assert.True(spin.ControlValidated);
            }
        }
    }
}
