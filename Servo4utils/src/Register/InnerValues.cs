using System.Globalization;

namespace Servo4utils.Register
{
  /// <summary>
  /// Represents an "Register Value".
  /// </summary>
  /// <remarks>
  /// This class as an abstract base to proceed internally to register value
  /// manipulation and provides interface to external use.
  /// </remarks>
  public abstract class InnerValue
  {
    /// <summary>
    /// Type and id are fixed. Only Value changes, through derived classes.
    /// </summary>
    private readonly string id;
    private readonly string type;
    private string value;

    /// <summary>
    /// Initializes a new instance of the <see>
    ///                                       <cref>InnerValue</cref>
    ///                                     </see> class.
    /// </summary>
    /// <param key="type">The type.</param>
    /// <param key="id">The id.</param>
    /// <param key="value">The value.</param>
    /// <remarks>
    /// Class construction is protected in order to decurage external
    /// use.
    /// </remarks>
    protected InnerValue(string type, string id, string value)
    {
      this.type = type;
      this.id = id;
      this.value = value;
    }

    /// <summary>
    /// Gets the "edited" value.
    /// </summary>
    /// <value>
    /// The "edited" value under the format "{Register Value type}#{Value id}#{Current value}".
    /// </value>
    public string AsEditedValue
    {
      // With type "BIT", id "B3" and value "True", this gives "BIT#B3#True". The parts are not
      // escaped, so a "#" inside the id or value makes the string ambiguous.
      get { return type + "#" + id + "#" + value; }
    }

    /// <summary>
    /// Gets the "displayed" value.
    /// </summary>
    /// <value>The "displayed" value.</value>
    /// <remarks>
    /// Function has to be implemented by the derived class.
    /// As a result the string returned by that function must be
    /// human readable.
    /// </remarks>
    public abstract string AsDisplayedValue { get; }

    /// <summary>
    /// Gets the id.
    /// </summary>
    /// <value>The id.</value>
    public string Id
    {
      get { return id; }
    }

    /// <summary>
    /// Gets the type.
    /// </summary>
    /// <value>The type.</value>
    public string Type
    {
      get { return type; }
    }

    /// <summary>
    /// Gets theValue.
    /// </summary>
    /// <value>The value.</value>
    public string Value
    {
      get { return value; }
      // Derived classes must keep Value and their typed copy in sync. Each setter here updates
      // both.
      protected set
      {
        this.value = value;
      }
    }

    /// <summary>
    /// <inherits />
    /// </summary>
    /// <param key="newValue"><inheritdoc />
    /// </param>
    /// <returns>
    /// <inheritdoc />
    /// </returns>
    public abstract bool ChangeFrom(string newValue);
  }

  /// <summary>
  /// Represents a "Bit Register Value".
  /// </summary>
  /// <remarks>
  /// Class used to perform operation on bits of the own Register Value.
  /// </remarks>
  public class BitValue : InnerValue
  {
    /// <summary>
    /// The type of register value.
    /// </summary>
    public const string TYPE = "BIT";
    private bool boolValue;

    /// <summary>
    /// Initializes a new instance of the <see>
    ///                                       <cref>BitValue</cref>
    ///                                     </see> class.
    /// </summary>
    /// <param key="bitId">The bit id.</param>
    /// <param key="value">The value.</param>
    public BitValue(string bitId, string value)
      : base(TYPE, bitId, value)
    {
      string val = value.ToLowerInvariant();
      // The text compares equal to "true" ignoring case. Any other text, including "1", counts as
      // false. A null value throws.
      boolValue = val == true.ToString().ToLowerInvariant();
    }

    /// <summary>
    /// <inherits />
    /// </summary>
    /// <value><inheritdoc />
    /// </value>
    public override string AsDisplayedValue
    {
      // A set bit shows its id and a cleared bit shows an empty string, so joined bits list only
      // the set ones.
      get { return boolValue ? Id : string.Empty; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="BitValue" /> is value.
    /// </summary>
    /// <value><em>true</em> if value; otherwise, <em>false</em>.</value>
    public bool BoolValue
    {
      get { return boolValue; }
      set
      {
        boolValue = value;
        // The stored text becomes "True" or "False", whatever spelling was passed in.
        Value = (boolValue).ToString(CultureInfo.InvariantCulture);
      }
    }

    /// <summary>
    /// <inherits />
    /// </summary>
    /// <param key="newValue"><inheritdoc />
    /// </param>
    /// <returns>
    /// <inheritdoc />
    /// </returns>
    public override bool ChangeFrom(string newValue)
    {
      BoolValue = (newValue.ToLowerInvariant() == true.ToString().ToLowerInvariant());
      // Always reports success, because unrecognized text is taken as false.
      return true;
    }
  }

  /// <summary>
  /// Represents a "Field Register Value".
  /// </summary>
  /// <remarks>
  /// Class used to perform operation on the value of the Field.
  /// </remarks>
  public class FieldValue : InnerValue
  {
    /// <summary>
    /// The type of Register Value.
    /// </summary>
    public const string TYPE = "FIELD";
    private uint fieldValue;

    /// <summary>
    /// Initializes a new instance of the <see>
    ///                                       <cref>FieldValue</cref>
    ///                                     </see> class.
    /// </summary>
    /// <param key="fieldId">The field id.</param>
    /// <param key="value">The value.</param>
    public FieldValue(string fieldId, string value)
      : base(TYPE, fieldId, value)
    {
      // If parsing fails, the raw text stays as Value while the numeric value is 0.
      if (!ChangeFrom(value))
      {
        fieldValue = 0;
      }
    }

    /// <summary>
    /// <inherits />
    /// </summary>
    /// <value><inheritdoc />
    /// </value>
    public override string AsDisplayedValue
    {
      get { return Id + "(" + Value + ")"; }
    }

    /// <summary>
    /// Gets UInt32Value.
    /// </summary>
    /// <value>The actual value of the field as UInt32.</value>
    public uint UInt32Value
    {
      get { return fieldValue; }
    }

    /// <summary>
    /// <inherits />
    /// </summary>
    /// <param key="newValue"><inheritdoc />
    /// </param>
    /// <returns>
    /// <inheritdoc />
    /// </returns>
    public override bool ChangeFrom(string newValue)
    {
      ConvertToInt64Result result = ServoUtils.GetInt64ValueInvariant(newValue);
      // Only a number that fits 32 unsigned bits is taken; a negative or larger one is refused.
      bool success = result.Success && result.Value >= 0 && result.Value <= uint.MaxValue;
      if (success)
      {
        fieldValue = (uint) result.Value;
        // Value is updated only when parsing succeeds, so on failure the previous text is kept.
        Value = newValue;
      }
      return success;
    }
  }
}
