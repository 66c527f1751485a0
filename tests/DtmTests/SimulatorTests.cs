/*
 * Drives a frame window through its command interface to check that the simulator tab shows one
 * tree root per parameter-model brick. The tests also check that the tab keeps those roots in step
 * with modules loaded later, and that releasing the kernel empties it. xUnit builds a new instance
 * for each test, so every test gets its own FrameWindow field and disposes it in a using block.
 * The Gui and Tree properties look the brick and the control up again on each read, so they
 * reflect the kernel's state at that moment.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ArchitectureLayer.Architecture;
using Frame;
using GUIManager.Architecture;
using ParametersManager.Architecture;
using Xunit;

namespace DtmTests
{
    public class SimulatorTests
    {
        private const string Panel = "DeviceView.TabsPanel.SimulatorPanel";

        private readonly FrameWindow frame = new FrameWindow("ATS48", new Dictionary<string, string>());

        private GUIManagerBrick Gui
        {
            get { return frame.Dtm.Kernel.ElementsProvider.GetElements<GUIManagerBrick>().Single(); }
        }

        private TreeView Tree
        {
            // Single throws unless exactly one TreeView named tree exists anywhere under the
            // panel, so a missing or duplicated control fails the test here.
            get { return Gui.GetPanel(Panel).Controls.Find("tree", true).OfType<TreeView>().Single(); }
        }

        private List<string> Roots()
        {
            return Tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToList();
        }

        private static IEnumerable<string> All(TreeNodeCollection nodes)
        {
            // Depth-first, parent before children: each node's text comes first, followed by every
            // text below it.
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n.Text }.Concat(All(n.Nodes)));
        }

        [Fact]
        public void SimulatorTabShowsEveryParameterModelWithItsValues()
        {
            using (frame)
            {
                frame.Execute("tab " + Panel);
                Assert.Equal("Simulator", Gui.TabsPanel.SelectedTab.Text);
                // The roots must equal the brick ids in the same order the elements provider
                // returns them.
                Assert.Equal(frame.Dtm.Kernel.ElementsProvider.GetElements<ParametersManagerBrick>().Select(b => b.Id), Roots());
                List<string> shown = All(Tree.Nodes).ToList();
                Assert.Contains("MDL#DebugFunctions", shown);
                Assert.Contains("ATB#Drive_Reference = ATS-48D17Q-", shown);
                Assert.Contains("ATB#Value = 15", shown);
            }
        }

        private void LoadModule(string id)
        {
            XmlDocument doc = new XmlDocument();
            // Builds a module holding a single parameter-model brick; the root then asserted for
            // an id X is the device name, X and X.CD.ParameterModel joined by #.
            doc.LoadXml("<Module id='" + id + "'><Brick id='" + id + ".CD.ParameterModel' assembly='Framework' class='ParametersManager.Architecture.ParametersManagerBrick'><Model file='UserFunctions.PM.xml'/></Brick></Module>");
            ((Kernel)frame.Dtm.Kernel).LoadModules(new[] { doc.DocumentElement });
        }

        [Fact]
        public void SimulatorTabFollowsTheArchitectureAtOnceWhenShownElseWhenShownAgain()
        {
            using (frame)
            {
                frame.Execute("tab " + Panel);
                LoadModule("Shown");
                Assert.Contains("ATS48#Shown#Shown.CD.ParameterModel", Roots());

                frame.Execute("tab DeviceView.TabsPanel.ATS48TopologyPanel");
                LoadModule("Hidden");
                // While another tab is selected the tree is not rebuilt; selecting the simulator
                // tab again brings in the root of the module loaded meanwhile.
                Assert.DoesNotContain("ATS48#Hidden#Hidden.CD.ParameterModel", Roots());
                frame.Execute("tab " + Panel);
                Assert.Contains("ATS48#Hidden#Hidden.CD.ParameterModel", Roots());
            }
        }

        [Fact]
        public void ReleasingTheSimulatorRemovesItsTabAndModel()
        {
            using (frame)
            {
                frame.Execute("tab " + Panel);
                GUIManagerBrick gui = Gui;
                // The brick and the tree are captured before Release, so the assertions inspect
                // these same objects rather than looking them up again through the released
                // kernel.
                TreeView tree = Tree;
                ParametersManagerBrick functions = frame.Dtm.Element<ParametersManagerBrick>("ATS48#FunctionModule#FunctionModule.CD.ParameterModel");
                ((ArchitectureLayer.Architecture.Kernel)frame.Dtm.Kernel).Release();
                Assert.Null(gui.TabsPanel.GetPage("Simulator", "SimulatorTabPage"));
                Assert.Null(functions.GetModel("DebugFunctions"));
                Assert.Empty(tree.Nodes);
            }
        }
    }
}
