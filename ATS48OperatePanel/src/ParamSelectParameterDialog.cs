/*
 * Shows parameter names as top-level nodes of a tree, lets the user find and select some of them,
 * and returns the chosen names through Result[0]. SetUserData fills the tree from two string
 * lists: every supported name becomes a node, and any name also in the current list is drawn gray.
 * The search box and Find Next button share searchNodeList, searchParameterCount and
 * searchTextChanged. Together these let each click step to the next node whose text contains the
 * search text. Add, a double-click or Cancel all go through OnButtonClick, which writes the result
 * and then closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces.Control;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Parameters;
using ATS48OperatePanel;
using Syncfusion.Windows.Forms.Tools;
using System.Drawing;
using ParametersManager.Valorizations;

namespace ATS48OperatePanel
{
    public partial class ParamSelectParameterDialog : PSDialogBoxGeneric
    {
        private IList<IParameter> supportedParamList;
        /// <summary>
        /// Matching nodes in tree order, rebuilt by FindByText only after the search text has
        /// changed.
        /// </summary>
        private List<TreeNodeAdv> searchNodeList = new List<TreeNodeAdv>();
        /// <summary>
        /// Set by every edit of the search box and cleared once FindByText has rebuilt
        /// searchNodeList.
        /// </summary>
        private bool searchTextChanged;
        /// <summary>
        /// Index in searchNodeList of the match to show on the next Find Next; it wraps back to 0
        /// after the last match.
        /// </summary>
        private int searchParameterCount;
        private ParametersManagerBrick provider;
        /// <summary>
        /// Text color given in SetUserData to names already in the current list.
        /// </summary>
        private readonly Color _selectedNodeColor = Color.Gray;
        private const string MODEL_PATH = "ATS48#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const string deviceModelName = "DeviceParameters";
        private string groupSupported = string.Empty;
        private List<IParameter> existingMonitoringParamList;
        private List<string> existingMonitoringParamsID;
        private List<IParameter> existingSettingParamList;
        private List<string> existingSettingParamsID;

        private IList<string> supportedParameters;
        private IList<string> currentParameters;

        public ParamSelectParameterDialog()
        {
            InitializeComponent();

            // Pressing Enter in the search box acts like clicking Find Next.
            tbSearch.KeyDown += tbSearch_KeyDown;

            tVParameter.Select();
            tVParameter.DoubleClick += tVParameter_DoubleClick;
            tVParameter.AfterSelect += tVParameter_AfterSelect;
        }

        private void tbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                BtnFindNext_Click(null, null);
            }
        }

        private void tVParameter_AfterSelect(object sender, EventArgs e)
        {
            // Gray text marks a parameter already in use, so Add is enabled only when no selected
            // node is gray. This color check must match the one applied in SetUserData.
            if (tVParameter.SelectedNodes.Count > 0 && !tVParameter.SelectedNodes.Cast<TreeNodeAdv>().Any(n => n.TextColor == _selectedNodeColor))
            {
                btnAddOrSelect.Enabled = true;
            }
            else
            {
                btnAddOrSelect.Enabled = false;
            }
        }

        private void tVParameter_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                if (tVParameter.SelectedNode != null && btnAddOrSelect.Enabled)
                {
                    // A double-click is handled as if Add had been pressed, so only while Add is enabled.
                    OnButtonClick(btnAddOrSelect, EventArgs.Empty);
                }
            }
            catch { }
        }

        private void BtnFindNext_Click(object sender, EventArgs e)
        {
            FindByText();
        }

        /// <summary>
        /// Find matching nodes based on search text
        /// </summary>
        /// <param name="treeNodes"></param>
        private void FindNodes(TreeNodeAdvCollection treeNodes)
        {
            string nodeText;

            // Only the given collection is scanned, not child nodes; SetUserData adds only
            // top-level nodes. A node matches when its text contains the search text, ignoring
            // case.
            foreach (TreeNodeAdv node in treeNodes)
            {
                if (node.Text != null)
                {
                    nodeText = node.Text;
                    if (nodeText.Equals(tbSearch.Text, StringComparison.CurrentCultureIgnoreCase))
                    {
                        searchNodeList.Add(node);
                    }
                    else if (nodeText.ToLower().Contains(tbSearch.Text.ToLower()))
                    {
                        searchNodeList.Add(node);
                    }
                }
            }
        }
      

        // This method ensures that the current element is visible. 
        // You should call this method after changing the selection that is supposed to be visible in some way, but otherwise out of the current scrolling area.
        internal static void _ExpandCurrentNode(TreeNodeAdv node)
        {
            // If the node is hidden, its root is found and the whole branch is expanded so the
            // node can be scrolled into view.
            if (node.IsVisible)
                return;
            while (node.Parent != null)
                node = node.Parent;
            node.ExpandAll();
        }
            
        /// <summary>
        /// Find nodes matching search text provided
        /// </summary>
        private void FindByText()
        {
            //Clear[ Flush the search nodelist if the search text is changed
            if (searchTextChanged && searchNodeList.Count > 0)
            {
                // When the text has changed since the last search, the old matches and index are
                // dropped so the next block rebuilds the list.
                if (searchParameterCount - 1 < 0)
                {
                    searchParameterCount = 0;
                    searchNodeList.Clear();
                }
                else
                {
                    searchParameterCount = 0;
                    searchNodeList.Clear();
                }
            }

            //Highlight the first occurrence for the text being searched and ..
            //.. set the search flag to false.
            // Find the matching nodes and highlight them.
            if (searchParameterCount == 0 && searchTextChanged)
            {
                // The first search after an edit collects matches, selects and scrolls to the
                // first one, and turns the search text red if nothing matched. With no matches,
                // later clicks do nothing until the text changes again.
                if (searchNodeList.Count == 0)
                {
                    FindNodes(tVParameter.Nodes);
                    //  Highlight the first node of the searched list
                    if (searchNodeList.Count > 0)
                    {
                        tbSearch.ForeColor = Color.Black;
                        searchNodeList[searchParameterCount].TreeView.SelectedNode = searchNodeList[searchParameterCount];
                        searchNodeList[searchParameterCount].TreeView.ActiveNode = searchNodeList[searchParameterCount];
                        _ExpandCurrentNode(searchNodeList[searchParameterCount]);
                        searchNodeList[searchParameterCount].TreeView.EnsureVisible(searchNodeList[searchParameterCount].TreeView.ActiveNode);
                    }
                    else
                    {
                        tbSearch.ForeColor = Color.Red;
                    }
                }

                searchTextChanged = false;
                searchParameterCount = 0;
            }
            //  Highlight the rest of the found text in the searched list, 
            //  one at a time on each click of the button.
            else if (searchNodeList.Count > 0)
            {
                searchNodeList[searchParameterCount].TreeView.SelectedNode = searchNodeList[searchParameterCount];
                searchNodeList[searchParameterCount].TreeView.ActiveNode = searchNodeList[searchParameterCount];
                _ExpandCurrentNode(searchNodeList[searchParameterCount]);
                searchNodeList[searchParameterCount].TreeView.EnsureVisible(searchNodeList[searchParameterCount].TreeView.ActiveNode);
            }

            // Moves to the next match or wraps to 0. With 3 matches, the first click shows index 0
            // and sets 1, the next shows 1 and sets 2, and the next shows 2 and wraps to 0. With 1
            // match, the same node is shown again.
            if (searchNodeList.Count - 1 > searchParameterCount)
            {
                searchParameterCount += 1;
            }
            else
            {
                searchParameterCount = 0;
            }
        }

        private void TbSearchText_TextChanged(object sender, EventArgs e)
        {
            tbSearch.ForeColor = Color.Black;
            // Find Next is usable only while there is search text, and any edit forces the next
            // search to rebuild its matches.
            btnFindNext.Enabled = !string.IsNullOrEmpty(tbSearch.Text);
            searchTextChanged = true;         
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            Button button = sender as Button;

            // Only Add and Cancel produce a result; every caller closes the dialog afterwards.
            if (button == btnAddOrSelect)
            {
                ValidateDialog();
            }
            else if (button == btnCancel)
            {
                CancelDialog();
            }

            // Clear list at the end to prevent closing multiple windows
            searchNodeList.Clear();
            CloseDialogBox();
        }

        private void ValidateDialog()
        {
            List<string> selectedParams = new List<string>(tVParameter.SelectedNodes.Count);
            foreach (TreeNodeAdv node in tVParameter.SelectedNodes)
            {
                // The name is the text before the first ':' with spaces trimmed, so "abc : xyz"
                // gives "abc". Text with no ':' is used whole.
                selectedParams.Add(node.Text.Split(':')[0].Trim());
            }
            // Callers get an object array holding a List<string> of names followed by "OK"; the
            // cancel path stores only "Cancel".
            Result[0] = new object[] { selectedParams, "OK" };  
        }

        private void CancelDialog()
        {
            Result[0] = new object[] { "Cancel" };
        }

        #region PSDialogBoxGeneric members
        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            if (userData == null)
            {
                return;
            }

            // Expects the supported names and then the current names, each as a List<string>.
            if (userData.Length == 2)
            {
                this.supportedParameters = userData[0] as List<string>;
                this.currentParameters = userData[1] as List<string>;
            }

            // Add stays disabled until AfterSelect sees a selection that has no gray node.
            btnAddOrSelect.Enabled = false;

            foreach (var item in supportedParameters)
            {
                TreeNodeAdv node = new TreeNodeAdv();
                node.Text = item;

                tVParameter.Nodes.Add(node);
                // Names already in the current list are still shown, but in gray so they cannot be
                // added again.
                if (currentParameters.Contains(item))
                {
                    node.TextColor = _selectedNodeColor;
                }
            }

            // Multi-select lets ValidateDialog return several names at once. Keeping the selection
            // visible and highlighted leaves the picks shown while focus is in the search box.
            tVParameter.SelectionMode = TreeSelectionMode.MultiSelect;
            tVParameter.HideSelection = false;
            tVParameter.InactiveSelectedNodeBackground = new Syncfusion.Drawing.BrushInfo(SystemColors.Highlight);
        }
        #endregion
    }

}
