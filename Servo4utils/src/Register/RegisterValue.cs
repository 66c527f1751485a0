using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;

namespace Servo4utils.Register
{
  /// <summary>
  /// Represents the bits and fields of a register as <see cref="InnerValue" />s.
  /// </summary>
  /// <remarks>
  /// Each inner value names the register child "{type}#{id}" (for example "BIT#B3").
  /// </remarks>
  public class RegisterValue
  {
    /// <summary>
    /// Separates the inner edited values; it must not be "#", which separates their parts.
    /// </summary>
    private const char SEPARATOR = ';';
    private List<InnerValue> values = new List<InnerValue>();

    /// <summary>
    /// Gets the inner values, bits first, then fields.
    /// </summary>
    /// <value>The inner values.</value>
    public IList<InnerValue> Values
    {
      get { return values; }
    }

    /// <summary>
    /// Gets the "edited" value.
    /// </summary>
    /// <value>
    /// The inner edited values joined by ";", for example "BIT#B0#True;FIELD#F1#2".
    /// </value>
    public string AsEditedValue
    {
      get
      {
        List<string> texts = new List<string>();
        foreach (InnerValue value in values)
        {
          texts.Add(value.AsEditedValue);
        }
        return string.Join(SEPARATOR.ToString(), texts.ToArray());
      }
    }

    /// <summary>
    /// Gets the "displayed" value.
    /// </summary>
    /// <value>
    /// The inner displayed values joined by spaces, leaving out the empty ones of cleared bits,
    /// for example "B0 F1(2)".
    /// </value>
    public string AsDisplayedValue
    {
      get
      {
        List<string> texts = new List<string>();
        foreach (InnerValue value in values)
        {
          if (value.AsDisplayedValue.Length > 0)
          {
            texts.Add(value.AsDisplayedValue);
          }
        }
        return string.Join(" ", texts.ToArray());
      }
    }

    /// <summary>
    /// Reads the bits and fields of a register attribute.
    /// </summary>
    /// <param key="registerAttribute">The register attribute; may be null.</param>
    /// <returns><em>false</em> when the attribute is null.</returns>
    public bool InitializeFromAttribute(RegisterBaseAttribute registerAttribute)
    {
      if (registerAttribute == null)
      {
        return false;
      }
      values = new List<InnerValue>();
      foreach (IAttribute bit in registerAttribute.GetBits())
      {
        values.Add(new BitValue(bit.Id, bit.AsString()));
      }
      foreach (IAttribute field in registerAttribute.GetFields())
      {
        values.Add(new FieldValue(field.Id, field.AsString()));
      }
      return true;
    }

    /// <summary>
    /// Reads the inner values from text in the <see cref="AsEditedValue" /> format.
    /// </summary>
    /// <param key="editedValue">The edited value.</param>
    /// <returns>
    /// <em>false</em> when an item is not "{type}#{id}#{value}" with type BIT or FIELD, or a field
    /// value is not a number; the values are then left unchanged.
    /// </returns>
    public bool InitializeFromString(string editedValue)
    {
      List<InnerValue> newValues = new List<InnerValue>();
      foreach (string item in editedValue.Split(SEPARATOR))
      {
        string[] parts = item.Trim().Split('#');
        if (parts.Length != 3)
        {
          return false;
        }
        InnerValue value;
        if (parts[0] == BitValue.TYPE)
        {
          value = new BitValue(parts[1], false.ToString());
        }
        else if (parts[0] == FieldValue.TYPE)
        {
          value = new FieldValue(parts[1], "0");
        }
        else
        {
          return false;
        }
        // ChangeFrom stores a bit as "True" or "False" and refuses a field that is not a number.
        if (!value.ChangeFrom(parts[2]))
        {
          return false;
        }
        newValues.Add(value);
      }
      values = newValues;
      return true;
    }
  }
}
