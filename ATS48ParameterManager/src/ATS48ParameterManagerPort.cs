#region Usings
using ARA = ArchitectureLayer.Architecture;
using PM_ARA = ParametersManager.Architecture;
using PM_VAL = ParametersManager.Valorizations;
using PM_ATT = ParametersManager.Valorizations.Attributes;
using PM_GRP = ParametersManager.Valorizations.Groups;
using PM_PAR = ParametersManager.Valorizations.Parameters;
using SysDvc = SystemDevice;
#endregion

namespace ATS48ParameterManager
{
   /// <summary>
   /// Port of the Parameter Manager brick.
   /// </summary>
   public class ATS48ParameterManagerPort :
      PM_ARA.ParametersManagerPort,
      IATS48ParameterManagerPort
   {
      #region Private members
      #region Elements

      /// <summary>
      /// The brick is part of the port.
      /// </summary>
      readonly ATS48ParameterManagerBrick ats48ParameterManagerBrick;
      #endregion
      #endregion

      #region Constructors
      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="myParametersManagerBrick">The brick it will belong to.</param>
      /// <param name="myPortOwner">The component it belongs it.</param>
      public ATS48ParameterManagerPort(PM_ARA.ParametersManagerBrick myParametersManagerBrick,
                                      ARA.IArchitectureElement myPortOwner) :
         base(myParametersManagerBrick, myPortOwner)
      {
         // The "as" cast gives null when the brick passed in is not an ATS48ParameterManagerBrick.
         // The constructor still succeeds, and every member below then throws
         // NullReferenceException on its first call, so the port must be built with that brick
         // type.
         ats48ParameterManagerBrick = myParametersManagerBrick as ATS48ParameterManagerBrick;
      }
      #endregion

      #region Public 
      /// <summary>
      /// Gets an attribute from its mnemonic (in the device parameters).
      /// </summary>
      /// <param name="mnemo">The attribute's mnemonic.</param>
      /// <returns>The corresponding attribute.</returns>
      /// <see cref="IATS48ParameterManagerPort.GetAttribute"/>
      public PM_ATT.IAttribute GetAttribute(string mnemo)
      {
         // Every member of this port forwards to the brick unchanged; lookups, conversions and the
         // handling of unknown or null mnemonics are all decided by the brick.
         return ats48ParameterManagerBrick.GetAttribute(mnemo);
      }

      /// <summary>
      /// Gets a parameter's decimal number.
      /// </summary>
      /// <param name="mnemo">The parameter's mnemonic.</param>
      /// <returns>The number of decimals.</returns>
      /// <see cref="IATS48ParameterManagerPort.GetDecimalNb"/>
      public short GetDecimalNb(string mnemo)
      {
         // A short count of decimal places. It is returned as stored; it is not applied to any
         // value here.
         return ats48ParameterManagerBrick.GetDecimalNb(mnemo);
      }

      /// <summary>
      /// Gets a parameter's display value.
      /// </summary>
      /// <param name="mnemo">The parameter's mnemonic.</param>
      /// <returns>The attribute corresponding to the display value.</returns>
      /// <see cref="IATS48ParameterManagerPort.GetDisplayValue"/>
      public PM_ATT.IAttribute GetDisplayValue(string mnemo)
      {
         // Returns the attribute object, not its content; read or convert it through the
         // attribute.
         return ats48ParameterManagerBrick.GetDisplayValue(mnemo);
      }

      /// <summary>
      /// Gets an element from its mnemonic
      /// </summary>
      /// <param name="mnemo">The element's mnemonic.</param>
      /// <returns>The corresponding element</returns>
      /// <see cref="IATS48ParameterManagerPort.GetElementByMnemo"/>
      public PM_VAL.IElement GetElementByMnemo(string mnemo)
      {
         return ats48ParameterManagerBrick.GetElementByMnemo(mnemo);
      }

      /// <summary>
      /// Gets a group from its mnemonic.
      /// </summary>
      /// <param name="mnemo">The group's mnemonic.</param>
      /// <returns>The corresponding group.</returns>
      /// <see cref="IATS48ParameterManagerPort.GetGroup"/>
      public PM_GRP.IGroup GetGroup(string mnemo)
      {
         return ats48ParameterManagerBrick.GetGroup(mnemo);
      }

      /// <summary>
      /// Gets a parameter's maximum value.
      /// </summary>
      /// <param name="mnemo">The parameter's mnemonic.</param>
      /// <returns>The attribute corresponding to the maximum value.</returns>
      /// <see cref="IATS48ParameterManagerPort.GetMaxValue"/>
      public PM_ATT.IAttribute GetMaxValue(string mnemo)
      {
         return ats48ParameterManagerBrick.GetMaxValue(mnemo);
      }

      /// <summary>
      /// Gets a parameter's minimum value.
      /// </summary>
      /// <param name="mnemo">The parameter's mnemonic.</param>
      /// <returns>The attribute corresponding to the minimum value.</returns>
      /// <see cref="IATS48ParameterManagerPort.GetMinValue"/>
      public PM_ATT.IAttribute GetMinValue(string mnemo)
      {
         return ats48ParameterManagerBrick.GetMinValue(mnemo);
      }

      /// <summary>
      /// Gets a parameter from its mnemonic.
      /// </summary>
      /// <param name="mnemo">The parameter's mnemonic.</param>
      /// <returns>The corresponding parameter.</returns>
      /// <see cref="IATS48ParameterManagerPort.GetParameter"/>
      public PM_PAR.IParameter GetParameter(string mnemo)
      {
         // Lookups in this port are by mnemonic only; pass a code such as ParameterATS48.ACC, not
         // a full path.
         return ats48ParameterManagerBrick.GetParameter(mnemo);
      }

      /// <summary>
      /// Gets a parameter's value.
      /// </summary>
      /// <param name="mnemo">The parameter's mnemonic.</param>
      /// <returns>The attribute corresponding to the value.</returns>
      /// <see cref="IATS48ParameterManagerPort.GetValue"/>
      public PM_ATT.IAttribute GetValue(string mnemo)
      {
         return ats48ParameterManagerBrick.GetValue(mnemo);
      }

      /// <summary>
      /// Gets a parameter's value as an unsigned integer.
      /// </summary>
      /// <param name="mnemo">The parameter's mnemonic.</param>
      /// <returns>The value as an ushort.</returns>
      /// <see cref="IATS48ParameterManagerPort.GetValueAsInt"/>
      public ushort GetValueAsInt(string mnemo)
      {
         // The result is ushort, so it is always between 0 and 65535; a value outside that range
         // cannot be returned as is.
         return ats48ParameterManagerBrick.GetValueAsInt(mnemo);
      }

      /// <summary>
      /// Gets a parameter value as a string.
      /// </summary>
      /// <param name="mnemo">The parameter's mnemonic.</param>
      /// <returns>The value as a string.</returns>
      /// <see cref="IATS48ParameterManagerPort.GetValueAsString"/>
      public string GetValueAsString(string mnemo)
      {
         return ats48ParameterManagerBrick.GetValueAsString(mnemo);
      }

      /// <summary>
      /// Sets a parameter's value.
      /// </summary>
      /// <param name="mnemo">The parameter's mnemonic.</param>
      /// <param name="sender">The client.</param>
      /// <param name="value">The parameter's value.</param>
      /// <see cref="IATS48ParameterManagerPort.SetValue"/>
      public void SetValue(string mnemo, object sender, object value)
      {
         // sender is passed through unchanged so the brick can tell who wrote the value.
         ats48ParameterManagerBrick.SetValue(mnemo, sender, value);
      }
      #endregion

   }
}
