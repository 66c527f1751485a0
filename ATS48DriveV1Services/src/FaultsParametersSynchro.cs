/*
 * Mirrors the drive's fault information into the parameter model. The constructor collects, from
 * every model's ActualData configuration, one Fault per parameter whose RegisterMnemo starts with
 * DF, the read slots DP1-5, EP1-5 and HD1-5, their _W counterparts, and LFt. Update refreshes and
 * saves each Fault, uploads the EP, DP and HD slots in one multiple read and reads LFt. It then
 * copies each read value into the _W parameter with the same Mnemo and saves every model before
 * disconnecting. Read and _W lists are filled in the same slot order.
 */
using System.Collections.Generic;
using ArchitectureLayer.Services;
using ATS48DriveV1Services.Common;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

public class FaultsParametersSynchro : TransfertService
{
    /// <summary>
    /// Each slot list gets five entries per ActualData configuration, in order 1 to 5, and is
    /// appended to rather than cleared, so two such configurations give ten entries.
    /// </summary>
    protected List<IParameter> m_ListDP;

    protected List<IParameter> m_ListEP;

    protected List<Fault> m_ListFaults;

    protected List<IParameter> m_ListHD;

    protected List<IParameter> m_ListWriteDP;

    protected List<IParameter> m_ListWriteEP;

    protected List<IParameter> m_ListWriteHD;

    private IParameter m_ParamLFt;

    public FaultsParametersSynchro(RENLAVO.SysDev.Architecture.IDeviceBrick ServiceOwner)
        : base("", ServiceOwner)
    {
        m_ListFaults = null;
        m_ListDP = null;
        m_ListEP = null;
        m_ListHD = null;
        m_ListWriteDP = null;
        m_ListWriteEP = null;
        m_ListWriteHD = null;
        m_ParamLFt = null;
        m_ListFaults = new List<Fault>();
        m_ListDP = new List<IParameter>();
        m_ListEP = new List<IParameter>();
        m_ListHD = new List<IParameter>();
        m_ListWriteDP = new List<IParameter>();
        m_ListWriteEP = new List<IParameter>();
        m_ListWriteHD = new List<IParameter>();
        // The lists are built once here; Update rebuilds them only if the DP list is still empty.
        InitFaultList();
    }

    private void Add(List<IParameter> ListParam, IParameter FaultParamHistory)
    {
        ListParam.Add(FaultParamHistory);
    }

    /// <summary>
    /// Searches a _W list linearly for the first entry whose Mnemo text equals that of the given
    /// parameter, and returns null when none matches.
    /// </summary>
    private IParameter GetDisplayParameter(IParameter ParamDP, List<IParameter> ListWriteEPDP)
    {
        foreach (IParameter item in ListWriteEPDP)
        {
            if (item.GetAttribute(FaultsCte.GetMnemo()).AsString() == ParamDP.GetAttribute(FaultsCte.GetMnemo()).AsString())
            {
                return item;
            }
        }
        return null;
    }

    private void InitFaultList()
    {
        IList<IModel> models = device.ParametersManager.GetModels();
        IConfiguration actualData = null;
        foreach (IModel model in models)
        {
            actualData = model.GetConfiguration(FaultsCte.GetConfRam());
            if (actualData != null)
            {
                IList<IParameter> parameters = actualData.GetParameters();
                Fault fault = null;
                IAttribute registerMnemo = null;
                IParameter registerParameter = null;
                foreach (IParameter parameter in parameters)
                {
                    // A Fault is created for every parameter but kept only when its RegisterMnemo
                    // starts with DF. Its register parameter is then looked up in the same
                    // configuration by that mnemonic.
                    fault = new Fault();
                    registerMnemo = parameter.GetAttribute(FaultsCte.GetRegisterMnemo());
                    if (registerMnemo != null && registerMnemo.AsString().StartsWith("DF"))
                    {
                        registerParameter = actualData.GetParameter(registerMnemo.AsString());
                        fault.SetParameter(parameter, registerParameter);
                        m_ListFaults.Add(fault);
                    }
                }
                // Add appends whatever GetParameter returns, so list positions stay fixed at five
                // per configuration.
                Add(m_ListDP, actualData.GetParameter("DP1"));
                Add(m_ListDP, actualData.GetParameter("DP2"));
                Add(m_ListDP, actualData.GetParameter("DP3"));
                Add(m_ListDP, actualData.GetParameter("DP4"));
                Add(m_ListDP, actualData.GetParameter("DP5"));
                Add(m_ListWriteDP, actualData.GetParameter("DP1_W"));
                Add(m_ListWriteDP, actualData.GetParameter("DP2_W"));
                Add(m_ListWriteDP, actualData.GetParameter("DP3_W"));
                Add(m_ListWriteDP, actualData.GetParameter("DP4_W"));
                Add(m_ListWriteDP, actualData.GetParameter("DP5_W"));
                Add(m_ListEP, actualData.GetParameter("EP1"));
                Add(m_ListEP, actualData.GetParameter("EP2"));
                Add(m_ListEP, actualData.GetParameter("EP3"));
                Add(m_ListEP, actualData.GetParameter("EP4"));
                Add(m_ListEP, actualData.GetParameter("EP5"));
                Add(m_ListWriteEP, actualData.GetParameter("EP1_W"));
                Add(m_ListWriteEP, actualData.GetParameter("EP2_W"));
                Add(m_ListWriteEP, actualData.GetParameter("EP3_W"));
                Add(m_ListWriteEP, actualData.GetParameter("EP4_W"));
                Add(m_ListWriteEP, actualData.GetParameter("EP5_W"));
                Add(m_ListHD, actualData.GetParameter("HD1"));
                Add(m_ListHD, actualData.GetParameter("HD2"));
                Add(m_ListHD, actualData.GetParameter("HD3"));
                Add(m_ListHD, actualData.GetParameter("HD4"));
                Add(m_ListHD, actualData.GetParameter("HD5"));
                Add(m_ListWriteHD, actualData.GetParameter("HD1_W"));
                Add(m_ListWriteHD, actualData.GetParameter("HD2_W"));
                Add(m_ListWriteHD, actualData.GetParameter("HD3_W"));
                Add(m_ListWriteHD, actualData.GetParameter("HD4_W"));
                Add(m_ListWriteHD, actualData.GetParameter("HD5_W"));
                m_ParamLFt = actualData.GetParameter("LFt");
            }
        }
    }

    private bool ReadParameter(IParameter ParamDP, ref ushort iValue)
    {
        return transfertTool.ReadParameter(ParamDP, ref iValue);
    }

    private void SaveModel()
    {
        IList<IModel> models = device.ParametersManager.GetModels();
        foreach (IModel item in models)
        {
            device.ParametersManager.SaveModelData(((IElement)item).Id);
        }
    }

    public bool Update()
    {
        bool success = true;
        // If no communication service can be obtained, nothing is read or saved and Update still
        // returns true.
        if (communicationService == null)
        {
            transfertTool.GetCommunicationServiceInstance();
        }
        if (communicationService != null)
        {
            if (m_ListDP.Count == 0)
            {
                InitFaultList();
            }
            foreach (Fault listFault in m_ListFaults)
            {
                // A Fault whose bit changed since its last Update writes its new state to its
                // Status attribute.
                if (listFault.Update())
                {
                    listFault.Save();
                }
            }
            // A failed multiple read or a failed LFt read leaves success false. That skips all
            // copying and saving below, but not the disconnect.
            success = ReadAllParameter();
            ushort iValue = 0;
            if (!ReadParameter(m_ParamLFt, ref iValue))
            {
                success = false;
            }
            if (success)
            {
                // Each EP value is copied as text to the EP_W entry with the same Mnemo. This must
                // happen before the DP loop, because UpdateHistoryRegister reads the EP_W values.
                foreach (IParameter epParameter in m_ListEP)
                {
                    string text = epParameter.GetAttribute("Value").AsString();
                    GetDisplayParameter(epParameter, m_ListWriteEP).GetAttribute(FaultsCte.GetValue()).ChangeFromString(this, text);
                }
                if (success)
                {
                    // dpIndex keeps DP slot i aligned with EP_W slot i for UpdateHistoryRegister.
                    int dpIndex = 0;
                    // Each DP value goes to its display entry first, so the history check then
                    // sees the DP_W value just written, together with the EP_W entry at the same
                    // index.
                    foreach (IParameter dpParameter in m_ListDP)
                    {
                        string strCode = dpParameter.GetAttribute("Value").AsString();
                        UpdateDisplayParameter(dpParameter, strCode);
                        UpdateHistoryRegister(dpParameter, dpIndex);
                        dpIndex++;
                    }
                }
                if (success)
                {
                    foreach (IParameter hdParameter in m_ListHD)
                    {
                        string strCode = hdParameter.GetAttribute("Value").AsString();
                        UpdateDisplayParameter(hdParameter, strCode);
                    }
                }
                if (success)
                {
                    SaveModel();
                }
            }
            // Disconnect runs whenever a communication service was present, whatever the read
            // result.
            transfertTool.Disconnect();
        }
        return success;
    }

    /// <summary>
    /// If the DP_W display value is NOF, the LongLabel of the EP_W entry at iIndex is cleared.
    /// Otherwise the EP_W value is parsed as a ushort and tested against the masks, and a parse
    /// failure is ignored.
    /// </summary>
    private void UpdateHistoryRegister(IParameter ParamDP, int iIndex)
    {
        IAttribute attribute = GetDisplayParameter(ParamDP, m_ListWriteDP).GetAttribute(FaultsCte.GetValue());
        IParameter epWriteParameter = m_ListWriteEP[iIndex];
        if (attribute.AsString() != "NOF")
        {
            // The last entry is 0, and x & 0 equals 0 for any x, so the loop always ends by
            // returning. For example, epValue = 1 matches none of the first seven entries and
            // returns at the eighth.
            ushort[] masks = new ushort[8] { 4, 4096, 64, 2048, 512, 1024, 32, 0 };
            try
            {
                ushort epValue = ushort.Parse(epWriteParameter.GetAttribute(FaultsCte.GetValue()).AsString());
                for (int i = 0; i < 8; i++)
                {
                    // Each entry is tested as a full mask. For example, with epValue = 4100 (4096 +
                    // 4), the entry 4 matches first and the method returns.
                    if ((epValue & masks[i]) == masks[i])
                    {
                        return;
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }
        else
        {
            epWriteParameter.GetAttribute(FaultsCte.GetLongLabel()).ChangeFromString(this, "");
        }
    }

    private void UpdateDisplayParameter(IParameter ParamDP, string strCode)
    {
        // The DP_W list is searched first, then HD_W, so a Mnemo present in both updates only the
        // DP_W entry.
        IAttribute displayAttributeValue = GetDisplayAttributeValue(ParamDP);
        displayAttributeValue.ChangeFromString(this, strCode);
    }

    /// <summary>
    /// Retrieves associated Display attribute as Value
    /// </summary>
    private IAttribute GetDisplayAttributeValue(IParameter ParamIn)
    {
        IParameter displayParameter = null;
        displayParameter = GetDisplayParameter(ParamIn, m_ListWriteDP);
        if (displayParameter != null)
        {
            return displayParameter.GetAttribute(FaultsCte.GetValue());
        }
        displayParameter = GetDisplayParameter(ParamIn, m_ListWriteHD);
        if (displayParameter != null)
        {
            return displayParameter.GetAttribute(FaultsCte.GetValue());
        }
        return null;
    }

    /// <summary>
    /// The EP, DP and HD parameters are uploaded in one request, in that order, and the method
    /// returns that upload's result.
    /// </summary>
    private bool ReadAllParameter()
    {
        bool result = false;
        List<IParameter> list = new List<IParameter>();
        list.AddRange(m_ListEP);
        list.AddRange(m_ListDP);
        list.AddRange(m_ListHD);
        result = transfertTool.UploadListByMultipleRead(list, "");
        return result;
    }

    /// <summary>
    /// Returns the Code of the first Fault whose CodeValue equals the given number, or an empty
    /// string if none does. Because a non-numeric CodeValue reads as 0, a value of 0 can match such
    /// a Fault.
    /// </summary>
    private string ValueToEnum(int iFaultValue)
    {
        foreach (Fault listFault in m_ListFaults)
        {
            if (listFault.GetCodeValue() == iFaultValue)
            {
                return listFault.GetCode();
            }
        }
        return "";
    }
}
