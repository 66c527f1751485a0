using System;
using System.Threading;
using ParametersManager.Valorizations.Attributes;
using Servo4Debug;

namespace Servo4utils
{
  /// <summary>
  /// Encapsulates the "ChangeFrom" methods for attributes.
  /// </summary>
  /// <remarks>
  /// This class allows to encapsulate the "ChangeFrom" method for attributes in order to call it asynchronously and to manage the autoremoval.
  /// </remarks>
  public class AttributeChanger
  {
    /// <summary>
    /// Supplies the text written after a change unless mySilent is set; "%1" is replaced by the
    /// attribute's displayed value, padded to 10 characters.
    /// </summary>
    private readonly string debugInfo;
    private readonly bool mySilent;
    /// <summary>
    /// Written by the worker thread and read by Execute once sent is signaled or the wait ends.
    /// </summary>
    private bool attributeSuccessfullyChanged;
    private ManualResetEvent executed;
    private IAttribute myAttribute;
    private string myAttributePath;
    private bool myAutoDelete;
    private object myValue;
    private ManualResetEvent sent;

    /// <summary>
    /// Initialize a new instance of the AttributeChanger class.
    /// </summary>
    /// <param key="attribute">The attribute for which the ChangeFrom method will be executed.</param>
    /// <param key="value">The new value for the attribute specified.</param>
    /// <param key="debugInfo">An informative message for debug purpose ; "%1" is replaced by the displayed value of the attribute.</param>
    public AttributeChanger(IAttribute attribute,
                            object value,
                            string debugInfo)
    {
      // A null attribute is kept, and ChangeAttribute then reports failure instead of calling
      // ChangeFrom.
      myAttribute = attribute;

      if (myAttribute != null)
      {
        // The path is cached so timeout messages can still name the attribute after auto-delete
        // clears myAttribute.
        myAttributePath = myAttribute.Path;
      }
      else
      {
        // ReSharper disable HeuristicUnreachableCode
        myAttributePath = "refernece to Attribute was null";
        // ReSharper restore HeuristicUnreachableCode
      }

      myValue = value;
      myAutoDelete = true;
      this.debugInfo = debugInfo;
    }

    /// <summary>
    /// Initialize a new instance of the AttributeChanger class.
    /// </summary>
    /// <param key="attribute">The attribute for which the ChangeFrom method will be executed.</param>
    /// <param key="value">The new value for the attribute specified.</param>
    /// <param key="debugInfo">An informative message for debug purpose ; "%1" is replaced by the displayed value of the attribute.</param>
    /// <param key="autoDelete"><em>true</em> the attribute will be deleted by the garbage collector.
    /// <em>false</em> the attribute is not yet not ready to be deleted</param>
    public AttributeChanger(IAttribute attribute,
                            object value,
                            string debugInfo,
                            bool autoDelete)
    {
      myAttribute = attribute;

      if (myAttribute != null)
      {
        myAttributePath = myAttribute.Path;
      }
      else
      {
        // ReSharper disable HeuristicUnreachableCode
        myAttributePath = "refernece to Attribute was null";
        // ReSharper restore HeuristicUnreachableCode
      }

      myValue = value;
      myAutoDelete = autoDelete;
      this.debugInfo = debugInfo;
    }

    /// <summary>
    /// Initialize a new instance of the AttributeChanger class.
    /// </summary>
    /// <param key="attribute">The attribute for which the ChangeFrom method will be executed.</param>
    /// <param key="value">The new value for the attribute specified.Silent Mode</param>
    /// <param key="silent"><em>true</em> the attribute write change in debug output. <em>false</em> don't write</param>
    public AttributeChanger(IAttribute attribute,
                            object value,
                            bool silent)
    {
      myAttribute = attribute;

      if (myAttribute != null)
      {
        myAttributePath = myAttribute.Path;
      }
      else
      {
        // ReSharper disable HeuristicUnreachableCode
        myAttributePath = "refernece to Attribute was null";
        // ReSharper restore HeuristicUnreachableCode
      }

      myValue = value;
      mySilent = silent;
      myAutoDelete = true;
      debugInfo = "AttributeChanger : attribute " + myAttributePath + " set to %1";
    }

    /// <summary>
    /// Initialize a new instance of the AttributeChanger class.
    /// </summary>
    /// <param key="attribute">The attribute for which the ChangeFrom method will be executed.</param>
    /// <param key="value">The new value for the attribute specified.Silent Mode</param>
    /// <param key="silent"><em>true</em> the attribute write change in debug output. <em>false</em> don't write</param>
    /// <param key="autoDelete"><em>true</em> the attribute will be deleted by the garbage collector.
    /// <em>false</em> the attribute is not yet not ready to be deleted</param>
    public AttributeChanger(IAttribute attribute,
                            object value,
                            bool silent,
                            bool autoDelete)
    {
      myAttribute = attribute;

      if (myAttribute != null)
      {
        myAttributePath = myAttribute.Path;
      }
      else
      {
        // ReSharper disable HeuristicUnreachableCode
        myAttributePath = "refernece to Attribute was null";
        // ReSharper restore HeuristicUnreachableCode
      }

      myValue = value;
      mySilent = silent;
      myAutoDelete = autoDelete;
      debugInfo = "AttributeChanger : attribute " + myAttributePath + " set to %1";
    }

    /// <summary>
    /// Start the "ChangeFrom" execution of the managed attribute.
    /// </summary>
    /// <param key="postMessageLike">
    /// <em>true</em> return directly <em>false</em> waits to get a result or a timeout from the managed attribute ChangeFrom methods.
    /// </param>
    /// <returns>
    /// <em>true</em> the method starts the execution of the managed attribute ChangeFrom method.
    /// <em>false</em> when something has gone wrong.
    /// </returns>
    /// <remarks>
    /// This is the method to call to change the attribute value.
    /// If postMessageLike is set to <em>false</em> then the method waits a certain time to get a result from
    /// the ChangeFrom method of the managed attribute.
    /// </remarks>
    public bool Execute(bool postMessageLike)
    {
      // In post-message mode the result starts as true and the event starts signaled, so Execute
      // returns at once without waiting for ChangeFrom.
      attributeSuccessfullyChanged = postMessageLike;
      sent = new ManualResetEvent(postMessageLike);
      LaunchChangeAttribute();
      // WaitOne returns true when sent is signaled, so the error below is written only after 10 s
      // pass without a signal.
      bool signaled = sent.WaitOne(10000);
      if (!signaled)
      {
        DebugOutput.WriteError("AttributeChanger : ChangeFrom leaded to a timeout for " + myAttributePath);
      }
      // After a timeout this holds whatever the worker has written so far: the initial value or
      // the ChangeFrom result.
      return attributeSuccessfullyChanged;
    }

    /// <summary>
    /// Start the "ChangeFrom" execution of the managed attribute.
    /// </summary>
    /// <param key="postMessageLike">
    /// <em>true</em> return directly <em>false</em> waits to get a result or a timeout from the managed attribute ChangeFrom methods.
    /// </param>
    /// <param key="value">The new value for the managed attribute.</param>
    /// <returns>
    /// <em>true</em> the method starts the execution of the managed attribute ChangeFrom method.
    /// <em>false</em> when something has gone wrong.
    /// </returns>
    /// <remarks>
    /// This is the method to call to change the attribute value with a new value.
    /// If postMessageLike is set to <em>false</em> then the method waits a certain time to get a result from
    /// the ChangeFrom method of the managed attribute.
    /// </remarks>
    public bool Execute(bool postMessageLike, object value)
    {
      // Must be stored before Execute starts the worker threads, which read myValue.
      myValue = value;
      return Execute(postMessageLike);
    }

    /// <summary>
    /// Execute the "ChangeFrom" of the managed attribute method and compute informations.
    /// </summary>
    private void ChangeAttribute()
    {
      if (myAttribute != null)
      {
        // The changer passes itself as the first argument of ChangeFrom.
        attributeSuccessfullyChanged = myAttribute.ChangeFrom(this, myValue);
      }
      else
      {
        // ReSharper disable HeuristicUnreachableCode
        DebugOutput.WriteError("AttributeChanger: myAttribute == null !!!");
        // ReSharper restore HeuristicUnreachableCode
        attributeSuccessfullyChanged = false;
      }

      // Releases the watchdog in DoChangeAttribute as soon as ChangeFrom returns, before logging
      // and clean-up.
      executed.Set();

      if (!mySilent && myAttribute !=null)
      {
        DebugOutput.WriteDebug(debugInfo.Replace("%1", myAttribute.AsDisplayedValue().PadLeft(10)));
      }

      if (myAutoDelete)
      {
        // Dropping the reference lets the attribute be collected while this changer is still
        // alive.
        myAttribute = null;
      }

      // Signaled last, so Execute reads the final result only after logging and auto-delete are
      // done.
      sent.Set();
    }

    /// <summary>
    /// Launch ChangeAttribute to another thread so that the caller can 
    /// become blocked until executed is signaled.
    /// </summary>
    private void DoChangeAttribute()
    {
      // A new event for every run, so a signal left from an earlier run cannot release this wait.
      executed = new ManualResetEvent(false);
      ThreadStart threadDelegate = ChangeAttribute;
      var thread = new Thread(threadDelegate);
      thread.Start();
      // Only logs a hang: the thread running ChangeFrom keeps running after 10 s.
      bool signaled = executed.WaitOne(10000);
      if (!signaled)
      {
        DebugOutput.WriteError("AttributeChanger : ChangeFrom is frozen for more than 10s for attribute " + myAttributePath);
      }
    }

    /// <summary>
    /// Start the "ChangeFrom" execution.
    /// </summary>
    private void LaunchChangeAttribute()
    {
      // An extra thread keeps the 10 s watchdog wait off the caller's thread, so post-message
      // callers are never blocked.
      ThreadStart threadDelegate = DoChangeAttribute;
      var thread = new Thread(threadDelegate);
      thread.Start();
    }
  }
}
