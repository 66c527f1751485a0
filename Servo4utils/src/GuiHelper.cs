using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Languages;
using Servo4Debug;

namespace Servo4utils
{
  /// <summary>
  /// GuiHelper.
  /// </summary>
  /// <remarks>Class to permit to change control attributes from threads ; the changes are transmitted to the thread in
  /// charge of display.</remarks>
  public class GuiHelper
  {
    /// <summary>
    /// Represent a delegation for updating of progress information string.
    /// </summary>
    /// <param key="progressText">Current state to display.</param>
    /// <param key="progressValue">Current state in percentage.</param>
    public delegate void UpdateProgressInfoDelegate(string progressText, int progressValue);

    /// <summary>
    /// Provide a delegation subscription to listen to <see cref="UpdateProgressInfoDelegate" />.
    /// </summary>
    /// <param key="subscribedHandler">The handler method to call.</param>
    public delegate void UpdateProgressInfoDelegateSubscribed(UpdateProgressInfoDelegate subscribedHandler);

    /// <summary>
    /// Changes the control visible.
    /// </summary>
    /// <param key="controlToInvoke">The control to invoke.</param>
    /// <param key="controlToChange">The control to change.</param>
    /// <param key="value">if set to <c>true</c> [value].</param>
    public static void ChangeControlVisible(Control controlToInvoke, Control controlToChange, bool value)
    {
      // InvokeRequired is checked on controlToInvoke, not on the control being changed. Both must
      // belong to the same UI thread.
      if (controlToInvoke.InvokeRequired)
      {
        // BeginInvoke queues the call and returns at once. The change takes effect later on the UI
        // thread, and the caller is never blocked. The method calls itself again on that thread,
        // where InvokeRequired is false.
        controlToInvoke.BeginInvoke(new ChangeControlVisibleDelegate(ChangeControlVisible),
                                    controlToInvoke, controlToChange, value);
        return;
      }

      // Runs only on the thread that owns the controls.
      controlToChange.Visible = value;
    }

    /// <summary>
    /// Changes the control text.
    /// </summary>
    /// <param key="controlToInvoke">The control to invoke.</param>
    /// <param key="controlToChange">The control to change.</param>
    /// <param key="text">The text.</param>
    public static void ChangeControlText(Control controlToInvoke, Control controlToChange, string text)
    {
      // Same marshal-then-recurse pattern as ChangeControlVisible. The text may be applied after
      // this method returns.
      if (controlToInvoke.InvokeRequired)
      {
        controlToInvoke.BeginInvoke(new ChangeControlTextDelegate(ChangeControlText),
                                    controlToInvoke, controlToChange, text);
        return;
      }

      controlToChange.Text = text;
    }

    /// <summary>
    /// Changes the control tag.
    /// </summary>
    /// <param key="controlToInvoke">The control to invoke.</param>
    /// <param key="controlToChange">The control to change.</param>
    /// <param key="text">The text.</param>
    public static void ChangeControlTag(Control controlToInvoke, Control controlToChange, string text)
    {
      // Tag is set to a string here. Code that reads Tag should expect that type.
      if (controlToInvoke.InvokeRequired)
      {
        controlToInvoke.BeginInvoke(new ChangeTagDelegate(ChangeControlTag),
                                    controlToInvoke, controlToChange, text);
        return;
      }

      controlToChange.Tag = text;
    }

    /// <summary>
    /// Changes the background color of TableLayoutPanel.
    /// </summary>
    /// <param key="controlToInvoke">The control to invoke.</param>
    /// <param key="tableLayoutPanel">The TableLayoutPanel control to change.</param>
    /// <param key="color">The color.</param>
    public static void ChangeTableLayoutPanelBackColor(Control controlToInvoke, TableLayoutPanel tableLayoutPanel, Color color)
    {
      // Takes a TableLayoutPanel so the delegate signature matches this method exactly when
      // re-entered through BeginInvoke.
      if (controlToInvoke.InvokeRequired)
      {
        controlToInvoke.BeginInvoke(new ChangeTableLayoutPanelBackColorDelegate(ChangeTableLayoutPanelBackColor),
                                    controlToInvoke, tableLayoutPanel, color);
        return;
      }

      tableLayoutPanel.BackColor = color;
    }

    /// <summary>
    /// Changes the image of PictureBox.
    /// </summary>
    /// <param key="controlToInvoke">The control to invoke.</param>
    /// <param key="pictureBoxToChange">The PictureBox control to change.</param>
    /// <param key="image">Image.</param>
    public static void ChangePictureBoxImage(Control controlToInvoke, PictureBox pictureBoxToChange, Image image)
    {
      // The image object is passed by reference, not copied. The caller must not dispose it while
      // the PictureBox may still draw it.
      if (controlToInvoke.InvokeRequired)
      {
        controlToInvoke.BeginInvoke(new ChangeImageDelegate(ChangePictureBoxImage),
                                    controlToInvoke, pictureBoxToChange, image);
        return;
      }

      pictureBoxToChange.Image = image;
    }

    /// <summary>
    /// Changes the control enabled.
    /// </summary>
    /// <param key="controlToInvoke">The control to invoke.</param>
    /// <param key="controlToChange">The control to change.</param>
    /// <param key="value">The value.</param>
    public static void ChangeControlEnabled(Control controlToInvoke, Control controlToChange, bool value)
    {
      // Calls queued this way run in the order they were posted to the UI thread.
      if (controlToInvoke.InvokeRequired)
      {
        controlToInvoke.BeginInvoke(new ChangeControlEnabledDelegate(ChangeControlEnabled),
                                    controlToInvoke, controlToChange, value);
        return;
      }

      controlToChange.Enabled = value;
    }

    /// <summary>
    /// Changes the checkbox checked value.
    /// </summary>
    /// <param key="controlToInvoke">The control to invoke.</param>
    /// <param key="checkBoxToChange">The checkbox control to change.</param>
    /// <param key="value">New checked value.</param>
    public static void ChangeCheckBoxChecked(Control controlToInvoke, CheckBox checkBoxToChange, bool value)
    {
      // Setting Checked on the UI thread raises the checkbox's change events there.
      if (controlToInvoke.InvokeRequired)
      {
        controlToInvoke.BeginInvoke(new ChangeCheckBoxCheckedDelegate(ChangeCheckBoxChecked),
                                    controlToInvoke, checkBoxToChange, value);
        return;
      }

      checkBoxToChange.Checked = value;
    }

    /// <summary>
    /// Changes the background color.
    /// </summary>
    /// <param key="controlToInvoke">The control to invoke.</param>
    /// <param key="control">The control.</param>
    /// <param key="color">The color.</param>
    public static void ChangeControlBackColor(Control controlToInvoke, Control control, Color color)
    {
      // Same pattern as ChangeTableLayoutPanelBackColor, for any control.
      if (controlToInvoke.InvokeRequired)
      {
        controlToInvoke.BeginInvoke(new ChangeControlBackColorDelegate(ChangeControlBackColor),
                                    controlToInvoke, control, color);
        return;
      }

      control.BackColor = color;
    }

    /// <summary>
    /// Changes the combobox selected text.
    /// </summary>
    /// <param key="controlToInvoke">The control to invoke.</param>
    /// <param key="comboBoxToChange">The combobox control to change.</param>
    /// <param key="text">New text to select.</param>
    public static void ChangeComboBoxSelectedText(Control controlToInvoke, ComboBox comboBoxToChange, string text)
    {
      // SelectedText replaces the text selected in the combobox edit area. It does not pick an
      // item from the list.
      if (controlToInvoke.InvokeRequired)
      {
        controlToInvoke.BeginInvoke(new ChangeComboBoxSelectedTextDelegate(ChangeComboBoxSelectedText),
                                    controlToInvoke, comboBoxToChange, text);
        return;
      }

      comboBoxToChange.SelectedText = text;
    }

    /// <summary>
    /// Defines the thread language culture.
    /// </summary>
    /// <param key="kernel">The kernel which contains the service architecture.</param>
    public static void SetCurrentUICulture(IKernel kernel)
    {
      // A null control always takes the branch that sets the culture.
      SetCurrentUICulture(kernel, null);
    }

    /// <summary>
    /// Defines the thread language culture.
    /// </summary>
    /// <param key="kernel">The kernel which contains the service architecture.</param>
    /// <param key="controlToInvoke">The invoked control.</param>
    /// <remarks>
    /// If parameter controlToInvoke is null then the evaluation is not executed and
    /// if controlToInvoke is not equal to null then its InvokeRequired is interrogate to proceed.
    /// </remarks>
    public static void SetCurrentUICulture(IKernel kernel, Control controlToInvoke)
    {
      // The culture is changed only when the caller is off the UI thread, or no control is given.
      // The UI thread's culture is left as it is.
      if (controlToInvoke == null || controlToInvoke.InvokeRequired)
      {
        string languageId = string.Empty;
        var languageManagers = kernel.ElementsProvider.GetElements<ILanguagesManager>();

        // Only the first language manager is used. With none registered, the id stays empty and
        // nothing changes.
        if (languageManagers.Count > 0)
        {
          languageId = languageManagers[0].GetCurrentLanguageId();
        }
        if (!string.IsNullOrEmpty(languageId))
        {
          // The language id is parsed as an integer culture identifier. A non-numeric id makes
          // Convert.ToInt32 throw, and an unknown number makes GetCultureInfo throw.
          int langId = Convert.ToInt32(languageId);
          CultureInfo newCulture = CultureInfo.GetCultureInfo(langId);

          DebugOutput.WriteDebug(string.Format("SetCurrentUICulture: newlangId=[{0}] oldCulture=[{1}] newCulture=[{2}]",
                                 langId, Thread.CurrentThread.CurrentUICulture, newCulture));

          // Affects only the calling thread, so every worker thread that needs localized resources
          // must call this itself.
          Thread.CurrentThread.CurrentUICulture = newCulture;
        }
        else
        {
          DebugOutput.WriteDebug("SetCurrentUICulture: languageId is null or empty.");
        }
      }
      else
      {
        DebugOutput.WriteDebug("SetCurrentUICulture: InvokeRequired = false");
      }
    }

    #region Nested type: ChangeCheckBoxCheckedDelegate

    /// <summary>
    /// Each private delegate matches the signature of its public method exactly. BeginInvoke needs
    /// that match to call the method again.
    /// </summary>
    private delegate void ChangeCheckBoxCheckedDelegate(Control controlToInvoke, CheckBox checkBoxToChange, bool value);

    #endregion

    #region Nested type: ChangeComboBoxSelectedTextDelegate

    private delegate void ChangeComboBoxSelectedTextDelegate(Control controlToInvoke, ComboBox comboBoxToChange, string text);

    #endregion

    #region Nested type: ChangeControlBackColorDelegate

    private delegate void ChangeControlBackColorDelegate(Control controlToInvoke, Control control, Color color);

    #endregion

    #region Nested type: ChangeControlEnabledDelegate

    private delegate void ChangeControlEnabledDelegate(Control controlToInvoke, Control controlToChange, bool value);

    #endregion

    #region Nested type: ChangeControlTextDelegate

    private delegate void ChangeControlTextDelegate(Control controlToInvoke, Control controlToChange, string text);

    #endregion

    #region Nested type: ChangeControlVisibleDelegate

    private delegate void ChangeControlVisibleDelegate(Control controlToInvoke, Control controlToChange, bool value);

    #endregion

    #region Nested type: ChangeImageDelegate

    private delegate void ChangeImageDelegate(Control controlToInvoke, PictureBox pictureBoxToChange, Image image);

    #endregion

    #region Nested type: ChangeTableLayoutPanelBackColorDelegate

    private delegate void ChangeTableLayoutPanelBackColorDelegate(Control controlToInvoke, TableLayoutPanel tableLayoutPanel, Color color);

    #endregion

    #region Nested type: ChangeTagDelegate

    private delegate void ChangeTagDelegate(Control controlToInvoke, Control controlToChange, string text);

    #endregion
  }
}
