/*
 * Converts parameter attribute values between their stored raw form and the text shown or typed in
 * an editor. On the display side, GetDisplayModeValue and GetEditModeValue send only value-like
 * attributes to GetDisplayedValue. That method prints the raw integer in hex, decimal or binary
 * through RawConversionTools, or else scales it by the unit label's Multiplier and Format, appends
 * the unit, and lets register attributes be rendered field by field. GetRawStringValue runs the
 * reverse path and checks the result on a temporary attribute. WriteEditModeValue and the
 * increment and decrement methods are built on it, and a static dictionary is filled through
 * InitParameterValues.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes.Ranges;
using ParametersManager.Valorizations.Attributes;
using System.Globalization;
using ParametersManager.Valorizations;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;
namespace Servo4utils
{
	public class ParametersUtils
	{
		/// <summary>
		/// Only attributes with one of these ids get unit, multiplier or raw-format handling; any
		/// other attribute keeps its own AsDisplayedValue text.
		/// </summary>
		private static readonly List<string> valueAttributeIds = new List<string> { "Value","FactoryValue", "MaxValue", "MinValue", "ExpertTuneValue" };
		
		/// <summary>
		/// Joined with the unit label name to form the child path looked up under the value
		/// attribute's parent when no unit label is passed in.
		/// </summary>
		private const string ATTRIBUTE_PATH_PREFIX="ATB#";
		private const string ATTRIBUTE_VALUE="Value";
		private const string ATTRIBUTE_FACTORYVALUE="FactoryValue";
		private const string ATTRIBUTE_MAXVALUE="MaxValue";
		private const string ATTRIBUTE_MINVALUE="MinValue";
		private const string ATTRIBUTE_EXPERTTUNEVALUE="ExpertTuneValue";
		private const string ATTRIBUTE_UNITLABEL="UnitLabel";
		/// <summary>
		/// Properties read from the unit label attribute: Multiplier scales raw to user values and
		/// Format is a composite format string applied to the scaled number.
		/// </summary>
		private const string PROPERTY_FORMAT="Format";
		private const string PROPERTY_MULTIPLIER="Multiplier";

		/// <summary>
		/// USER shows the scaled value with its unit; the other three show the raw integer in that
		/// base, with no multiplier and no unit.
		/// </summary>
		public enum FormatType
		{
			USER,
			HEXADECIMAL,
			DECIMAL,
			BINARY,
		}

		#region To Display format
		/// <summary>
		/// Passes no unit label, so GetDisplayedValue finds one under the attribute's parent, and
		/// uses USER format.
		/// </summary>
		public static string GetDisplayModeValue(IAttribute relatedAttribute, CultureInfo cultureToUse)
		{
			return GetDisplayModeValue(relatedAttribute,null,cultureToUse, FormatType.USER);
		}

		public static string GetDisplayModeValue(IAttribute relatedAttribute, IExtendedAttribute unitLabelAttribute, CultureInfo cultureToUse)
		{
			return GetDisplayModeValue(relatedAttribute,unitLabelAttribute,cultureToUse, FormatType.USER);
		}

		/// <summary>
		/// A null attribute gives an empty string. The unit is appended only for USER format, so
		/// raw hex, decimal or binary text stays bare.
		/// </summary>
		public static string GetDisplayModeValue(IAttribute relatedAttribute, IExtendedAttribute unitLabelAttribute, CultureInfo cultureToUse, FormatType selectedFormat)
		{
			string displayedValue;
			if(relatedAttribute != null)
			{
				displayedValue=relatedAttribute.AsDisplayedValue();
				string id=relatedAttribute.Id;
				if(valueAttributeIds.Contains(id))
				{
					bool includingUnit=(selectedFormat==FormatType.USER);
					// AsObject is passed as the raw value so the conversions work from the typed
					// value rather than reparsing the displayed text.
					displayedValue=GetDisplayedValue(relatedAttribute, includingUnit, displayedValue, relatedAttribute.AsObject(), cultureToUse, unitLabelAttribute,selectedFormat);
				}
			}
			else
			{
				displayedValue=string.Empty;
			}
			return displayedValue;
		}

		public static string GetDisplayedValue(IAttribute valueAttribute, bool includingUnit, string rawStringValue, object rawValue, CultureInfo cultureToUse, IExtendedAttribute unitAttribute)
		{
			return GetDisplayedValue(valueAttribute,includingUnit,rawStringValue,rawValue,cultureToUse,unitAttribute,FormatType.USER);
		}
		/// <summary>
		/// Steps run in a fixed order. Time parameters return early. A unit label is found, and
		/// dropped when the text is an enum name. Numeric attributes are then reformatted and the
		/// unit is appended. Register attributes are handled last, so their result replaces
		/// anything built before, including the unit suffix. A null attribute returns
		/// rawStringValue unchanged.
		/// </summary>
		public static string GetDisplayedValue(IAttribute valueAttribute, bool includingUnit, string rawStringValue, object rawValue, CultureInfo cultureToUse, IExtendedAttribute unitAttribute, FormatType selectedFormat)
		{
			if(valueAttribute==null)
			{
				return rawStringValue;
			}
			string str=rawStringValue;
			// For these two parent ids the value is read as a count of minutes and returned as
			// elapsed time, skipping all unit and format handling.
			if(valueAttribute.Parent.Id=="ID_ERRMEM_ERRTIME" || valueAttribute.Parent.Id=="ID_P0_08")
			{
				uint errTime=Convert.ToUInt32(rawValue??rawStringValue);
				// The raw value is a count of minutes: TimeSpan(hours, minutes, 0) is built from
				// errTime/60 as hours and errTime%60 as minutes, so 1500 becomes 1:01:00:00 with
				// the parts shown as days, hours, minutes and seconds.
				System.TimeSpan span=new TimeSpan((int)(errTime/60),(int)(errTime%60),0);
				// Days are printed without padding and can run past two digits, while hours,
				// minutes and seconds are always two digits.
				return string.Format("{0}:{1:00}:{2:00}:{3:00} (dd:hh:mm:ss)",span.Days, span.Hours, span.Minutes, span.Seconds);
			}
			IElement parent=valueAttribute.Parent;
			if(unitAttribute==null && parent!=null)
			{
				// The unit label is looked up only when the caller supplied none; a missing child
				// leaves it null and no unit is applied.
				unitAttribute=parent.GetChild(ATTRIBUTE_PATH_PREFIX+ATTRIBUTE_UNITLABEL) as IExtendedAttribute;
			}
			// IF Enum AND STRING => Do not display unit
			IEnumerableAttribute enumerableAttribute=valueAttribute as IEnumerableAttribute;
			// When the text equals one of the enum's display names it is a label, not a number, so
			// clearing the unit also skips the multiplier and format steps below.
			if(enumerableAttribute!=null)
			{
				string[] enumValues=enumerableAttribute.GetPossibleDisplayedValues();
				foreach(string enumValue in enumValues)
				{
					if(str==enumValue)
					{
						unitAttribute=null;
						break;
					}
				}
			}
			if(unitAttribute != null)
			{
				string unit=unitAttribute.AsDisplayedValue();
				// Only incrementable attributes are converted; other attributes keep their text
				// but still get the unit appended when includingUnit is set.
				if(valueAttribute is IIncrementable)
				{
					string outputFormattedRawString;
					// In HEXADECIMAL, DECIMAL or BINARY format this succeeds whenever the value
					// reads as a long, and the raw integer text is used with no multiplier.
					if(RawConversionTools.getFormattedSupportedRawDisplay(cultureToUse,valueAttribute,rawValue,rawStringValue,selectedFormat,out outputFormattedRawString))
					{
						str=outputFormattedRawString;
					}
					else
					{
						// If neither value converts, the exception is logged and val stays 0, so
						// the display shows 0 rather than failing.
						double val=0;
						try{
							if(rawValue!=null)
							{
								val=Convert.ToDouble(rawValue);//Removed bool test because bool is displayed as a string
							}
							else
							{
								// if string cannot be convert to double, then Exception thrown.
								val=Convert.ToDouble(rawStringValue);
							}
						}
						catch(Exception ex)
						{
							Servo4Debug.DebugOutput.WriteException(ex);
						}
						double multiplier=1;
						DoubleAttribute multiplierProperty=unitAttribute.GetProperty(PROPERTY_MULTIPLIER) as DoubleAttribute;
						if(multiplierProperty!=null)
						{
							multiplier=multiplierProperty.Value;
						}
						// optional
						string format=string.Empty;
						IAttribute formatProperty=unitAttribute.GetProperty(PROPERTY_FORMAT);
						if(formatProperty!=null)
						{
							format=formatProperty.AsDisplayedValue();
						}
						// compute
						val*=multiplier;
						
						// A Format is applied only for a specific culture; with a neutral culture
						// or no Format the plain double ToString is used.
						if(format!=string.Empty && cultureToUse.IsNeutralCulture==false)
						{
							str=string.Format(cultureToUse,format,val);
						}
						else
						{
							str=val.ToString(cultureToUse);
						}
					}
				}
				if(includingUnit)
				{
					// The unit follows the number after a single space.
					str=str+" "+unit;
				}
			}
			
			RegisterBaseAttribute registerAttribute=valueAttribute as RegisterBaseAttribute;
			if(registerAttribute!=null)
			{
				string outputFormattedRawString;
				if(RawConversionTools.getFormattedSupportedRawDisplay(cultureToUse,registerAttribute,rawValue,rawStringValue,selectedFormat,out outputFormattedRawString))
				{
					str=outputFormattedRawString;
				}
				else
				{
					// A RegisterValue splits the register into its named fields and produces both
					// display and edit text.
					Servo4utils.Register.RegisterValue registerValue=new Servo4utils.Register.RegisterValue();
					if(rawStringValue!=null)
					{
						// clone
						Attribute tempRegister=CloneRegisterAttribute(registerAttribute);
						if(tempRegister!=null)
						{
							tempRegister.ChangeFrom(null,Convert.ToInt64(rawStringValue));
							if(registerValue.InitializeFromAttribute(tempRegister as RegisterBaseAttribute))
							{
								if(includingUnit)
								{
									// includingUnit picks the display form; otherwise the edit
									// form is returned.
									str=registerValue.AsDisplayedValue;
								}
								else
								{
									str=registerValue.AsEditedValue;
								}
							}
						}
					}
					else if(registerValue.InitializeFromAttribute(registerAttribute))
					{
						// With no raw string, the register attribute's own current value is
						// rendered.
						str=includingUnit ? registerValue.AsDisplayedValue : registerValue.AsEditedValue;
					}
				}
			}
			return str;
		}

		/// <summary>
		/// Builds a new attribute of the register's generic type, with the id suffixed "_Cloned"
		/// and value "0". Its range is widened to the full unsigned width: ids containing "32" give
		/// [0;4294967295], because -1 cast to uint is 4294967295, and all others give [0;65535].
		/// Returns null when the type is not a GenericRegisterType.
		/// </summary>
		private static Attribute CloneRegisterAttribute(RegisterBaseAttribute registerAttribute)
		{
			Attribute tempRegister=null;
			if(registerAttribute!=null)
			{
				GenericRegisterType type=registerAttribute.DataType as GenericRegisterType;
				if(type!=null)
				{
					tempRegister=type.InstantiateAttribute(registerAttribute.Id+"_Cloned",false,"0");
					// because it doesn't need to be registerValue Type
					// important for bit management
					tempRegister.UpdateRange("[0;"+(uint)((registerAttribute.Value.DataType.Id.Contains("32"))?-1:UInt16.MaxValue)+"]");
				}
			}
			return tempRegister;
		}

		/// <summary>
		/// Each double is turned into text in the given culture and passed as both the string and
		/// the object form. The unit is looked up from the attribute's parent for every value, and
		/// the output keeps the input order.
		/// </summary>
		public static string[] GetDisplayedValues(IAttribute relatedAttribute, IEnumerable<double> rawValues, bool includingUnit, CultureInfo cultureToUse, FormatType selectedFormat)
		{
			List<string> strings=new List<string>();
			foreach(double rawValue in rawValues)
			{
				double val=rawValue;
				string stringVal=Convert.ToString(val,cultureToUse);
				string display=GetDisplayedValue(relatedAttribute,includingUnit,stringVal,val,cultureToUse,null,selectedFormat);
				strings.Add(display);
			}
			return strings.ToArray();
		}
		#endregion
		
		#region To Edit format
		/// <summary>
		/// Turns the edit text back into a raw value, steps it down and formats it again without
		/// the unit. If the text cannot be converted, the old text is returned unchanged. If the
		/// step fails or leaves the range, the current value is shown again.
		/// </summary>
		public static string GetEditModeDecrementedValue(IAttribute relatedAttribute, IExtendedAttribute unitAttribute, string oldEditModeValue, CultureInfo cultureToUse, double step, FormatType selectedFormat)
		{
			string rawStr=GetRawStringValue(relatedAttribute,oldEditModeValue,cultureToUse,unitAttribute,selectedFormat);
			string str=oldEditModeValue;
			if(rawStr!=null)
			{
				string newRawValue=GetEditModeDecrementedValue(relatedAttribute, rawStr, step)??rawStr;
				// The new raw string is passed as both string and object; the multiplier is still
				// applied, but includingUnit is false so no unit is appended.
				str=GetDisplayedValue(relatedAttribute,false,newRawValue,newRawValue,cultureToUse,null, selectedFormat);
			}
			return str;
		}

		/// <summary>
		/// Mirror of the decrement method above, stepping the raw value up by step.
		/// </summary>
		public static string GetEditModeIncrementedValue(IAttribute valueAttribute, IExtendedAttribute unitAttribute, string oldEditModeValue, CultureInfo cultureToUse, double step, FormatType selectedFormat)
		{
			string rawStr=GetRawStringValue(valueAttribute,oldEditModeValue,cultureToUse,unitAttribute,selectedFormat);
			string str=oldEditModeValue;
			if(rawStr!=null)
			{
				string newRawValue=GetEditModeIncrementedValue(valueAttribute, rawStr, step)??rawStr;
				str=GetDisplayedValue(valueAttribute,false,newRawValue,newRawValue, cultureToUse, null, selectedFormat);
			}
			return str;
		}

		public static string GetEditModeValue(IAttribute valueAttribute, IExtendedAttribute unitLabelAttribute, CultureInfo cultureToUse)
		{
			return GetEditModeValue(valueAttribute,unitLabelAttribute,cultureToUse,FormatType.USER);
		}

		/// <summary>
		/// Same filtering as GetDisplayModeValue but never appends the unit, so the text can be
		/// edited and parsed back by GetRawStringValue.
		/// </summary>
		public static string GetEditModeValue(IAttribute valueAttribute, IExtendedAttribute unitLabelAttribute, CultureInfo cultureToUse, FormatType selectedFormat)
		{
			if(valueAttribute==null)
			{
				return string.Empty;
			}
			string displayedValue=valueAttribute.AsDisplayedValue();
			string id=valueAttribute.Id;
			if(valueAttributeIds.Contains(id))
			{
				displayedValue=GetDisplayedValue(valueAttribute,false,valueAttribute.AsDisplayedValue(),valueAttribute.AsObject(),cultureToUse,unitLabelAttribute, selectedFormat);
			}
			return displayedValue;
		}

		/// <summary>
		/// Reverse of GetDisplayedValue: returns the attribute's raw string for the typed text, or
		/// null when the text cannot be read or is refused. An enum display name is returned as
		/// typed. Numeric text is either raw (prefixed hex, binary or decimal) or user text divided
		/// by the multiplier. Register attributes are parsed last and override the earlier result.
		/// </summary>
		public static string GetRawStringValue(IAttribute attribute, string editModeValue, CultureInfo cultureToUse, IExtendedAttribute unitAttribute, FormatType selectedFormat)
		{
			// IF Enum AND STRING => Do not display unit
			if(attribute==null)
			{
				return null;
			}
			string str=null;
			if(unitAttribute==null)
			{
				IElement parent=attribute.Parent;
				unitAttribute=parent.GetChild(ATTRIBUTE_PATH_PREFIX+ATTRIBUTE_UNITLABEL) as IExtendedAttribute;
			}
			IEnumerableAttribute enumerableAttribute=attribute as IEnumerableAttribute;
			if(enumerableAttribute!=null)
			{
				string[] enumValues=enumerableAttribute.GetPossibleDisplayedValues();
				foreach(string enumValue in enumValues)
				{
					if(editModeValue==enumValue)
					{
						str=editModeValue;
						unitAttribute=null;
						break;
					}
				}
			}
			if(unitAttribute!=null)
			{
				if(attribute is IIncrementable)
				{
					string outputHexString;
					double realFormatDoubleValue=0;
					// Prefixed hex, binary or "0d" decimal text is raw input; bare digits are also
					// raw in DECIMAL format; any other text is user input in USER format and
					// invalid otherwise.
					RawConversionTools.InputType inputType=RawConversionTools.convertFormattedSupportedStringToValue(unitAttribute,editModeValue,cultureToUse,selectedFormat,out outputHexString);
					switch(inputType)
					{
						case RawConversionTools.InputType.userInput :
							double realDoubleValue=0;
							// User text is parsed with the given culture; for example, "1.5" with
							// Multiplier 0.001 becomes the raw 1500.
							if(!double.TryParse(editModeValue, NumberStyles.Float, cultureToUse, out realDoubleValue))
							{
								Servo4Debug.DebugOutput.WriteError(String.Format("Bad characters : {0} is not a number for {1}", editModeValue, attribute.Path));
								return str;
							}
							double multiplier=1;
							DoubleAttribute multiplierProperty=unitAttribute.GetProperty(PROPERTY_MULTIPLIER) as DoubleAttribute;
							if(multiplierProperty!=null)
							{
								multiplier=multiplierProperty.Value;
							}
							// Divided
							if(multiplier!=0)
							{
								realFormatDoubleValue=realDoubleValue/multiplier;
							}
							else
							{
								Servo4Debug.DebugOutput.WriteError("Multiplier can not be equal to zero : "+unitAttribute.Path+"|PPT#Multiplier");
								return str;
							}
							break;
						// Raw input skips the multiplier; the hex digits are loaded directly
						// below.
						case RawConversionTools.InputType.rawInput :
							// HexString is what we're going to work with
							break;
						case RawConversionTools.InputType.invalidInput :
							Servo4Debug.DebugOutput.WriteError(String.Format("FormatSupportString doesn't support the input : {0} for {1}", editModeValue, attribute.Path));
							return str;
					}
					// A temporary attribute of the same data type, set to the type's default and
					// range, checks the new value without changing the real attribute.
					DataType datatype=(DataType)attribute.DataType;
					string defaultValue=datatype.GetDefaultValue();
					Attribute tempAttribute=datatype.InstantiateAttribute("temp",false,defaultValue);
					tempAttribute.UpdateRange(datatype.GetRange());
					bool changeOK;
					// An empty hex string means the user path: the scaled double must fit the
					// type's range before it is applied.
					if(String.IsNullOrEmpty(outputHexString))
					{
						changeOK=tempAttribute.Range.IsInRange(realFormatDoubleValue); //It is valid to ignore false results here
						if(changeOK) 
						{ 
							changeOK=tempAttribute.ChangeFrom(attribute, realFormatDoubleValue); 
						}
					}
					else
					{
						changeOK=tempAttribute.ChangeFromHexString(attribute,outputHexString); 
					}
					if(changeOK)
					{
						// AsString gives the raw string form that callers pass to
						// ChangeFromDisplayedString.
						str=tempAttribute.AsString();
					}
				}
			}
			
			RegisterBaseAttribute attributeRegister=attribute as RegisterBaseAttribute;
			if(attributeRegister!=null)
			{
				// Register text is applied to a clone of full unsigned width; a null clone leaves
				// the earlier result as it was.
				Attribute tempRegister=CloneRegisterAttribute(attributeRegister);
				if(tempRegister!=null)
				{
					string outputHexString;
					RawConversionTools.InputType inputType=RawConversionTools.convertFormattedSupportedStringToValue(unitAttribute,editModeValue,cultureToUse,selectedFormat,out outputHexString);
					switch(inputType)
					{
						case RawConversionTools.InputType.userInput :
							// User text is parsed into named fields by RegisterValue; if parsing
							// fails, str keeps its earlier value.
							Servo4utils.Register.RegisterValue registerValue=new Servo4utils.Register.RegisterValue();
							if(registerValue.InitializeFromString(editModeValue))
							{
								foreach(Servo4utils.Register.InnerValue value in registerValue.Values)
								{
									// Each named bit field is written into the cloned register by
									// the path built from its type and id; fields with no match
									// are ignored, and a value that its field refuses makes the
									// whole text invalid.
									IAttribute valueAttribute=tempRegister.GetChild(value.Type+"#"+value.Id) as IAttribute;
									if(valueAttribute!=null && !valueAttribute.ChangeFromString(null,value.Value))
									{
										return str;
									}
								}
								// The raw string is taken only after every matched field has been
								// written.
								str=tempRegister.AsString();
							}
							break;
						case RawConversionTools.InputType.rawInput :
							// Raw input loads the whole register at once from the converted hex
							// digits.
							editModeValue=outputHexString;
							if(tempRegister.ChangeFromHexString(null,editModeValue))
							{
								str=tempRegister.AsString();
							}
							break;
						case RawConversionTools.InputType.invalidInput :
							Servo4Debug.DebugOutput.WriteError(String.Format("FormatSupportString doesn't support the input : {0} for {1}",editModeValue, attribute.Path));
							return str;
					}
				}
			}
			return str;
		}
		
		/// <summary>
		/// Converts the edit text to a raw string and applies it with sender as the origin. Returns
		/// false when the text cannot be converted or the attribute refuses the value.
		/// </summary>
		public static bool WriteEditModeValue(object sender, IAttribute valueAttribute, IExtendedAttribute unitAttribute, string newEditModeValue, CultureInfo cultureToUse, FormatType selectFormat)
		{
			bool result=false;
			string newAttributeValue=GetRawStringValue(valueAttribute,newEditModeValue,cultureToUse,unitAttribute,selectFormat);
			if(newAttributeValue!=null)
			{
				result=valueAttribute.ChangeFromDisplayedString(sender,newAttributeValue);
			}
			return result;
		}
		#endregion

		/// <summary>
		/// Adds a pair to the static dictionary. A duplicate key, or a null key
		/// (ArgumentNullException derives from ArgumentException), is logged and returns false, and
		/// any existing entry is kept.
		/// </summary>
		public static bool InitParameterValues(string parameter, string value)
		{
			bool success=false;
			try
			{
				parameterValues.Add(parameter,value);
				success=true;
			}
			catch(ArgumentException ex)
			{
				Servo4Debug.DebugOutput.WriteException(ex);
			}
			return success;
		}

		#region private
		/// <summary>
		/// Static, so its entries are shared by every caller for the life of the process.
		/// </summary>
		private static Dictionary<string,string> parameterValues=new Dictionary<string, string>();
		private static string GetEditModeDecrementedValue(IAttribute relatedAttribute, string oldEditModeValue, double step)
		{
			return GetEditModeIncDecrementedValue(relatedAttribute,oldEditModeValue,false,step);
		}

		/// <summary>
		/// Copies the attribute into a temporary of its data type and parses the old text into it.
		/// It steps the copy up or down by step and checks the result against the attribute's own
		/// range. Any failed step returns the input text unchanged.
		/// </summary>
		private static string GetEditModeIncDecrementedValue(IAttribute relatedAttribute, string oldEditModeValue, bool increment, double step)
		{
			string str=oldEditModeValue;
			bool valid= relatedAttribute is IIncrementable;
			Attribute tempAttribute=null;
			if(valid)
			{
				DataType datatype=relatedAttribute.DataType as DataType;
				if(datatype!=null)
				{
					tempAttribute=datatype.InstantiateAttribute("temp",false,relatedAttribute.AsString());
					tempAttribute.UpdateRange(datatype.GetRange());
					// Parsing into the temporary also checks the text against the data type's full
					// range.
					valid= tempAttribute.ChangeFromDisplayedString(null,oldEditModeValue);
				}
			}
			if(valid)
			{
				IIncrementable aInc=tempAttribute as IIncrementable;
				if(aInc!=null)
				{
					valid= increment ? aInc.Increment(null,step) : aInc.Decrement(null,step);
				}
			}
			if(valid)
			{
				// The attribute's own Range is checked here, which may be narrower than the type
				// range used above, so a step past an attribute limit is refused.
				valid=relatedAttribute.Range.IsInRange(tempAttribute.AsObject());
			}
			if(valid)
			{
				// Returns the temporary's displayed text; the public callers then reformat it
				// through GetDisplayedValue.
				str=tempAttribute.AsDisplayedValue();
			}
			return str;
		}

		private static string GetEditModeIncrementedValue(IAttribute relatedAttribute, string oldEditModeValue, double step)
		{
			return GetEditModeIncDecrementedValue(relatedAttribute,oldEditModeValue,true,step);
		}
		
		#endregion
		
		#region Raw format
		/// <summary>
		/// Helpers for the three raw formats in both directions: integer to prefixed text for
		/// display, and prefixed text to bare hex digits for input.
		/// </summary>
		internal class RawConversionTools
		{
			public enum InputType
			{
				rawInput=0,
				userInput,
				invalidInput
			}
			private const string PREFIX="PREFIX";
			private const string VALUE="VALUE";
			/// <summary>
			/// Returns true with text for HEXADECIMAL, DECIMAL and BINARY when the value converts
			/// to a long, and false with null for USER or unreadable input.
			/// </summary>
			public static bool getFormattedSupportedRawDisplay(CultureInfo cultureToUse, IAttribute relatedAttribute, object rawValue, string rawStringValue, ParametersUtils.FormatType selectedFormat, out string outputRawString)
			{
				switch(selectedFormat)
				{
					case FormatType.HEXADECIMAL:
					case FormatType.DECIMAL:
					case FormatType.BINARY:
					{
						try
						{
							// The typed value is preferred; the string is parsed only when no
							// object is given.
							long val=(rawValue!=null)?Convert.ToInt64(rawValue):Convert.ToInt64(rawStringValue);
							switch(selectedFormat)
							{
								case FormatType.HEXADECIMAL:
								{
									// The bitness sets the digit count and truncates by cast: -1
									// at 16 bits gives "0xFFFF", at 32 bits "0xFFFFFFFF", and at
									// any other width it prints the full long with minimum digits.
									switch(ServoUtils.GetBitnessOfAttribute(relatedAttribute))
									{
										case 16:
											outputRawString=string.Format(cultureToUse,"0x{0:X4}",(UInt16)(val));
											break;
										case 32:
											outputRawString=string.Format(cultureToUse,"0x{0:X8}",(UInt32)(val));
											break;
										default:
											outputRawString=string.Format(cultureToUse,"0x{0:X}",val);
											break;
									}
								}
									break;
								case FormatType.DECIMAL:
								{
									// Signed attributes reinterpret the low bits, so 65535 at 16
									// bits prints "-1"; unsigned attributes print the long as it
									// is.
									if(ServoUtils.IsAttributeSigned(relatedAttribute))
									{
										switch(ServoUtils.GetBitnessOfAttribute(relatedAttribute))
										{
											case 16:
												outputRawString=((Int16)(val)).ToString(cultureToUse);
												break;
											case 32:
												outputRawString=((Int32)(val)).ToString(cultureToUse);
												break;
											default:
												outputRawString=val.ToString(cultureToUse);
												break;
										}
									}
									else
									{
										outputRawString=val.ToString(cultureToUse);
									}
								}
									break;
								case FormatType.BINARY:
								{
									// Because val is a long, the formatter always emits eight
									// space-separated bytes, most significant first, so 5 becomes
									// "0b" followed by seven "00000000" groups and then
									// "00000101".
									BinaryFormatter formatter=new BinaryFormatter();
									outputRawString=string.Format(formatter,"0b{0:B}",(val));
								}
									break;
								default:
									outputRawString=null;
									break;
							}
							
							return true;
						}
						catch(Exception)
						{
							outputRawString=null;
							// A value that cannot be read as a long returns false, so callers fall
							// back to their own multiplier formatting.
							return false;
						}
					}
					default:
						outputRawString=null;
						break;
				}
				return false;
			}
			/// <summary>
			/// Tries hex, then binary, then decimal; the "0d" prefix is needed unless selectFormat
			/// is DECIMAL. For example, "0x1F" gives "1F", "42" in DECIMAL gives "2a", "42" in USER
			/// is user input, and "42" in HEXADECIMAL is invalid.
			/// </summary>
			public static InputType convertFormattedSupportedStringToValue(IExtendedAttribute unitAttribute, string editModeValue, CultureInfo cultureToUse, FormatType selectFormat, out string outputHexString)
			{
				if( convertHexaStringToHexString(editModeValue,cultureToUse,out outputHexString)
				   || convertBinaryStringToHexString(editModeValue,cultureToUse,out outputHexString)
				   || convertDecimalStringToHexString(editModeValue,cultureToUse,(selectFormat==FormatType.DECIMAL)==false,out outputHexString)
				  )
				{
					return InputType.rawInput;
				}
				else if(selectFormat==FormatType.USER)
				{
					// Every failed attempt sets outputHexString to null, which is how
					// GetRawStringValue tells user input from raw input.
					return InputType.userInput;
				}
				else
				{
					return InputType.invalidInput;
				}
			}
			public static bool convertHexaStringToHexString(string inputString, CultureInfo cultureToUse, out string outputHexaString)
			{
				// Accepts "0x" followed by one to eight hex digits with optional surrounding
				// spaces; the prefix is case-sensitive, so "0X" is refused.
				Regex fullRegExp=new Regex(@"\s*(?<PREFIX>0x)(?<VALUE>[0-9a-fA-F]{1,8})\s*");
				Match fullMatch=fullRegExp.Match(inputString);
				if(fullMatch.Success)
				{
					// The regex is not anchored, so the match length must equal the input length;
					// "a0x12" matches only "0x12" and is refused.
					if(fullMatch.Length==inputString.Length)
					{
						outputHexaString=fullMatch.Groups[VALUE].Value;
						return true;
					}
				}
				outputHexaString=null;
				return false;
			}
			public static bool convertDecimalStringToHexString(string inputString, CultureInfo cultureToUse, bool prefixRequired, out string outputHexString)
			{
				// At most ten digits, so the value always fits in a long; the output is lowercase
				// hex, for example "0d255" gives "ff".
				Regex fullRegExp=new Regex(@"\s*(?<PREFIX>(?:0d)?)(?<VALUE>[0-9]{1,10})\s*");
				Match fullMatch=fullRegExp.Match(inputString);
				if(fullMatch.Success)
				{
					if(fullMatch.Length==inputString.Length)
					{
						// When a prefix is required, bare digits fail here even though they
						// matched.
						if(prefixRequired==false || string.IsNullOrEmpty(fullMatch.Groups[PREFIX].Value)==false)
						{
							long val=Convert.ToInt64(fullMatch.Groups[VALUE].Value);
							outputHexString=Convert.ToString(val,16);
							return true;
						}
					}
				}
				outputHexString=null;
				return false;
			}
			public static bool convertBinaryStringToHexString(string inputString, CultureInfo cultureToUse, out string outputHexString)
			{
				// Accepts either eight space-separated bytes, the layout the display produces, or
				// one to thirty-two contiguous bits.
				Regex fullRegExp=new Regex(@"\s*(?<PREFIX>0b)(?<VALUE>[01]{8}(?: [01]{8}){7}|[01]{1,32})\s*");
				Match fullMatch=fullRegExp.Match(inputString);
				if(fullMatch.Success)
				{
					if(fullMatch.Length==inputString.Length)
					{
						// Spaces are removed before parsing base 2; sixty-four bits with a leading
						// 1 give a negative long, which prints as sixteen hex digits.
						long val=Convert.ToInt64(fullMatch.Groups[VALUE].Value.Replace(" ",""),2);
						outputHexString=Convert.ToString(val,16);
						return true;
					}
				}
				outputHexString=null;
				return false;
			}
			#region BinaryStringFormatter
			/// <summary>
			/// Custom formatter for integral types: "B" writes each byte as eight bits and "H" as
			/// two hex digits, bytes separated by spaces; other formats and types go to standard
			/// formatting.
			/// </summary>
			public class BinaryFormatter : IFormatProvider, ICustomFormatter
	        {
	            // The GetFormat method in the BinaryFormatter class is called 
	            // by the String.Format method and returns an object containing 
	            // the formatting information. The String class uses the
	            // ICustomFormatter interface to call the BinaryFormatter's
	            // Format method.
	            public object GetFormat(Type formatType)
	            {
	                if (formatType == typeof(ICustomFormatter))
	                    return this;
	                
	                return null;
	            }
	            
	            // This format method is called by the string class to retrieve 
	            // the object containing Formatting infromation for the second 
				// argument and to return the string.
	            public string Format(string format,
	            						 object arg,
	            						 IFormatProvider formatProvider)
				{
					int fromBase;
					string customFormat = string.Empty;
					// Our formatting options are base options
					// (B = binary, H = hexadecimal) or an unsupported
					// format which we pass to the standard formatting.
					if (!string.IsNullOrEmpty(format))
					{
					    // Only the first character of the format counts, so "B8" acts as "B".
					    customFormat = format.Length > 1 ? format.Substring(0, 1) : format;
					}
					
						byte[] inbytes;
	                
	                // handle signed by ignoring sign - unlikely scenario
						if(arg is sbyte) 
						{
							// The sbyte is sent through its hex text to keep its bit pattern, so
							// -1 becomes the byte 255.
							sbyte input = (sbyte)arg;
							string str = input.ToString("X2");
							
							inbytes = new byte[] {
								Byte.Parse(str, System.Globalization.NumberStyles.HexNumber)
							};
						}
						// if-else for each supported bit size, primitive type
						else if(arg is byte) 
						{
							inbytes = new byte[] {
								(byte)arg
							};
						}
						else if(arg is short) 
						{
							// BitConverter returns bytes in machine order; the loop below reads
							// from the last index down, so on little-endian machines the most
							// significant byte comes first.
							inbytes = BitConverter.GetBytes((short)arg);
						}
						else if (arg is int)
						{
							inbytes = BitConverter.GetBytes((int)arg);
						}
						else if (arg is long)
						{
							inbytes = BitConverter.GetBytes((long)arg);
						}
						// unsigned type handling
						else if (arg is ushort)
						{
							inbytes = BitConverter.GetBytes((ushort)arg);
						}
						else if (arg is uint)
						{
							inbytes = BitConverter.GetBytes((uint)arg);
						}
						else if (arg is ulong)
						{
							inbytes = BitConverter.GetBytes((ulong)arg);
						}
						// not supported: pass it on to the standard formatter
						else
	                    {
	                        try
	                        {
	                            return HandleOtherFormats(format, arg);
	                        }
	                        catch (FormatException e)
	                        {
	                            throw new FormatException(string.Format("The format of '{0}' is invalid.", format), e);
	                        }
	                    }
					
	                // A supported type with any format letter other than B or H is handed to
	                // standard formatting instead.
	                switch (customFormat.ToUpper())
	                {
	                    case "B":
	                        fromBase = 2;
	                        break;
	                    case "H":
	                        fromBase = 16;
	                        break;
	                    default:
	                        try
	                        {
	                            return HandleOtherFormats(format, arg);
	                        }
	                        catch (FormatException e)
	                        {
	                            throw new FormatException(string.Format("The format of '{0}' is invalid.", format), e);
	                        }
	                }
					
	                string ret = string.Empty;
	                
					for (int i = inbytes.GetUpperBound(0); i >= inbytes.GetLowerBound(0); i--)
					{
						// Example: the short 258 gives bytes 02 and 01, printed as "00000001
						// 00000010" in binary or "01 02" in hex.
						string str = Convert.ToString(inbytes[i], fromBase);
						
						//As binary is most info dense pad to 8
						if (fromBase == 2)
							str =  new string('0', 8 - str.Length) + str;
						else
						// hex has natural padding to 2
							str =  new string('0', 2 - str.Length) + str;
						
						ret += str + " ";
					}
					
	                // Trim removes the space left after the last byte.
	                return ret.Trim();
	            }
	            
	            /// <summary>
	            /// IFormattable values use the current culture rather than the provider passed in;
	            /// null becomes an empty string.
	            /// </summary>
	            private string HandleOtherFormats(string format, object arg)
	            {
	                if (arg is IFormattable)
	                    return ((IFormattable)arg).ToString(format, CultureInfo.CurrentCulture);
	                else if (arg != null)
	                    return arg.ToString();
	                else
	                    return string.Empty;
	            }
			}
			#endregion
		}
		#endregion
	}
}
