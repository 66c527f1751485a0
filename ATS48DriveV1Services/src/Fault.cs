/*
 * Tracks the on or off state of one drive fault. FaultsCte supplies the attribute and
 * configuration names used for lookups. A Fault must receive its fault parameter and its register
 * parameter through SetParameter before Update runs. Update reads the fault's bit from the
 * register's Value, caches it as 0 or 1 and reports any change, after which Save writes the cached
 * state to the fault's Status attribute.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using System;

class FaultsCte
{
    private const string cte_Code = "Code";

    private const string cte_CodeValue = "CodeValue";

    private const string cte_LongLabel = "LongLabel";

    private const string cte_Mnemo = "Mnemo";

    /// <summary>
    /// GetConfRam returns this name, which selects the configuration that holds the fault
    /// parameters.
    /// </summary>
    private const string cte_RamConf = "ActualData";

    private const string cte_RegisterBit = "RegisterBit";

    private const string cte_RegisterMnemo = "RegisterMnemo";

    private const string cte_Status = "Status";

    private const string cte_Value = "Value";

    private const string cte_ValueHistory = "ValueHistory";

    public static string GetCode()
    {
        return cte_Code;
    }

    public static string GetCodeValue()
    {
        return cte_CodeValue;
    }

    public static string GetConfRam()
    {
        return cte_RamConf;
    }

    public static string GetLongLabel()
    {
        return cte_LongLabel;
    }

    public static string GetMnemo()
    {
        return cte_Mnemo;
    }

    public static string GetRegisterBit()
    {
        return cte_RegisterBit;
    }

    public static string GetRegisterMnemo()
    {
        return cte_RegisterMnemo;
    }

    public static string GetStatus()
    {
        return cte_Status;
    }

    public static string GetValue()
    {
        return cte_Value;
    }

    public static string GetValueHistory()
    {
        return cte_ValueHistory;
    }
}

public class Fault
{
    private ushort m_iState;

    private IParameter m_ParamFault;

    private IParameter m_ParentFault;

    private IAttribute m_Value;

    /// <summary>
    /// FB state 0-> Off 1-> On
    /// </summary>
    private ushort FaultStateToEnum(bool bFaultOn)
    {
        if (bFaultOn)
        {
            return 1;
        }
        return 0;
    }

    public string GetCode()
    {
        string result = String.Empty;
        if (m_ParamFault != null)
        {
            result = m_ParamFault.GetAttribute(FaultsCte.GetCode()).AsString();
        }
        return result;
    }

    public int GetCodeValue()
    {
        int result = (-1);
        if (m_ParamFault != null)
        {
            // int.TryParse sets result to 0 on failure, so a non-numeric CodeValue gives 0, and -1
            // comes only from an unset parameter.
            int.TryParse(m_ParamFault.GetAttribute(FaultsCte.GetCodeValue()).AsString(), out result);
        }
        return result;
    }

    public string GetLabel()
    {
        string result = String.Empty;
        if (m_ParamFault != null)
        {
            result = m_ParamFault.GetAttribute(FaultsCte.GetLongLabel()).AsString();
        }
        return result;
    }

    /// <summary>
    /// The bit index is the first byte of RegisterBit. The register value is the first two bytes of
    /// the parent's Value, read by BitConverter in machine byte order, so on a little-endian
    /// machine the bytes { 0x04, 0x00 } give 4. SetParameter must have run first.
    /// </summary>
    protected virtual ushort GetState()
    {
        m_ParamFault.GetAttribute(FaultsCte.GetRegisterMnemo());
        IAttribute registerBit = m_ParamFault.GetAttribute(FaultsCte.GetRegisterBit());
        m_ParamFault.GetAttribute(FaultsCte.GetCode());
        byte iBitShift = registerBit.AsBytes()[0];
        ushort iValue = BitConverter.ToUInt16(m_ParentFault.GetAttribute(FaultsCte.GetValue()).AsBytes(), 0);
        return FaultStateToEnum(BitField.IsTrue(iValue, iBitShift));
    }

    public virtual void Save()
    {
        if (m_Value != null)
        {
            // Nothing is written when the fault has no Status attribute.
            m_Value.ChangeFrom(this, m_iState);
        }
    }

    public virtual void SetParameter(IParameter ParamFault, IParameter ParamParent)
    {
        m_ParentFault = ParamParent;
        m_ParamFault = ParamFault;
        m_Value = m_ParamFault.GetAttribute(FaultsCte.GetStatus());
        // The state restarts at 0, so the first Update reports a change only if the fault bit is
        // set.
        m_iState = 0;
    }

    public virtual bool Update()
    {
        bool result = false;
        if (m_ParamFault != null)
        {
            ushort state = GetState();
            if (state != m_iState)
            {
                m_iState = state;
                result = true;
            }
        }
        return result;
    }
}
