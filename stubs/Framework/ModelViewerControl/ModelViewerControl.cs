// Stand-in for the framework's model viewer (outside the project): a tree of the models of parameters
// managers, with the values of their attributes.
using System.Collections.Generic;
using System.Windows.Forms;
using ArchitectureLayer.HMI;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;

namespace ModelViewerControl
{
    /// <summary>
    /// A node a port (its PMId), below it its models and their elements ("PFX#id"); an attribute or property
    /// reads "PFX#id = value" and follows the changes of its value until the models are released.
    /// </summary>
    public class ModelViewerControl : UserScreen
    {
        private readonly TreeView tree = new TreeView { Dock = DockStyle.Fill, Name = "tree" };
        private readonly List<KeyValuePair<IAttribute, IAttributeValueChangedHandler>> followed = new List<KeyValuePair<IAttribute, IAttributeValueChangedHandler>>();

        public ModelViewerControl()
        {
            Controls.Add(tree);
        }

        public void LoadAllPM(List<IParametersManagerPort> ports)
        {
            UiThread.Run(this, () =>
            {
                ReleaseAllPM();
                tree.BeginUpdate();
                foreach (IParametersManagerPort port in ports)
                {
                    TreeNode node = tree.Nodes.Add(port.PMId);
                    foreach (IModel model in port.GetModels())
                        Add(node.Nodes, (Element)model).ExpandAll();
                    node.Expand();
                }
                tree.EndUpdate();
            });
        }

        public void ReleaseAllPM()
        {
            UiThread.Run(this, () =>
            {
                foreach (KeyValuePair<IAttribute, IAttributeValueChangedHandler> attribute in followed)
                    attribute.Key.ValueChanged -= attribute.Value;
                followed.Clear();
                tree.Nodes.Clear();
            });
        }

        private TreeNode Add(TreeNodeCollection nodes, Element element)
        {
            TreeNode node = nodes.Add(Text(element));
            IAttribute attribute = element as IAttribute;
            if (attribute != null)
            {
                IAttributeValueChangedHandler handler = (sender, changed) => UiThread.Run(tree, () => node.Text = Text(element));
                attribute.ValueChanged += handler;
                followed.Add(new KeyValuePair<IAttribute, IAttributeValueChangedHandler>(attribute, handler));
            }
            foreach (Element child in element.GetChildren())
                Add(node.Nodes, child);
            return node;
        }

        private static string Text(Element element)
        {
            IAttribute attribute = element as IAttribute;
            return element.Prefix + "#" + element.Id + (attribute == null ? "" : " = " + attribute.AsString());
        }
    }
}
