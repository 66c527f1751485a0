using PM_ATT = ParametersManager.Valorizations.Attributes;
using PM_GRP = ParametersManager.Valorizations.Groups;
using PM_PAR = ParametersManager.Valorizations.Parameters;
using PM_VAL = ParametersManager.Valorizations;
using SysDvc = SystemDevice;

namespace ATS48ParameterManager
{
   /// <summary>
   /// Interface for Parameter Manager's port.
   /// </summary>
   public interface IATS48ParameterManagerPort
   {
      /// <summary>
      /// Gets an attribute from its mnemonic.
      /// </summary>
      /// <param name="mnemo">The attribute's mnemonic.</param>
      /// <returns>The corresponding attribute.</returns>
      PM_ATT.IAttribute GetAttribute(string mnemo);

      /// <summary>
      /// Gets a parameter's number of decimal.
      /// </summary>
      /// <param name="mnemo">The parameter's mnemonic.</param>
      /// <returns>The number of decimal.</returns>
      short GetDecimalNb(string mnemo);

      /// <summary>
      /// Gets a parameter's display value.
      /// </summary>
      /// <param name="mnemo">The parameter's mnemonic.</param>
      /// <returns>The attribute corresponding to the display value.</returns>
      PM_ATT.IAttribute GetDisplayValue(string mnemo);

      /// <summary>
      /// Gets an element from its mnemonic.
      /// </summary>
      /// <param name="mnemo">The element's mnemonic.</param>
      /// <returns>The corresponding element.</returns>
      PM_VAL.IElement GetElementByMnemo(string mnemo);

      /// <summary>
      /// Gets a group from its mnemonic.
      /// </summary>
      /// <param name="mnemo">The group's mnemonic.</param>
      /// <returns>The corresponding group.</returns>
      PM_GRP.IGroup GetGroup(string mnemo);

      /// <summary>
      /// Gets a parameter's maximum value.
      /// </summary>
      /// <param name="mnemo">The parameter's mnemonic.</param>
      /// <returns>The attribute corresponding to the maximum value.</returns>
      PM_ATT.IAttribute GetMaxValue(string mnemo);

      /// <summary>
      /// Gets a parameter's minimum value.
      /// </summary>
      /// <param name="mnemo">The parameter's mnemonic.</param>
      /// <returns>The attribute corresponding to the minimum value.</returns>
      PM_ATT.IAttribute GetMinValue(string mnemo);

      /// <summary>
      /// Gets a parameter from its mnemonic.
      /// </summary>
      /// <param name="mnemo">The parameter's mnemonic.</param>
      /// <returns>The corresponding parameter.</returns>
      PM_PAR.IParameter GetParameter(string mnemo);

      /// <summary>
      /// Gets a parameter's value.
      /// </summary>
      /// <param name="mnemo">The parameter's mnemonic.</param>
      /// <returns>The attribute corresponding to the value.</returns>
      PM_ATT.IAttribute GetValue(string mnemo);

      /// <summary>
      /// Gets a parameter's value as an unsigned integer.
      /// </summary>
      /// <param name="mnemo">The parameter's mnemonic.</param>
      /// <returns>The value as an ushort.</returns>
      ushort GetValueAsInt(string mnemo);

      /// <summary>
      /// Gets a parameter's value as a string.
      /// </summary>
      /// <param name="mnemo">The parameter's mnemonic.</param>
      /// <returns>The value as a string.</returns>
      string GetValueAsString(string mnemo);

      /// <summary>
      /// Sets a parameter's value.
      /// </summary>
      /// <param name="mnemo">The parameter's mnemonic.</param>
      /// <param name="sender">The client's port.</param>
      /// <param name="value">The parameter's value.</param>
      void SetValue(string mnemo, object sender, object value);
   }
}
