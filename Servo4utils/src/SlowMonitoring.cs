/*
 * Keeps the slow-monitoring sets of one device, each keyed by a set id. Each set is a subgroup of
 * the device's active monitoring list group. Subgroups are taken from a pool group in the
 * "DeviceParameters" model by writing the set id into their SetId attribute. When a subgroup
 * empties, it is released by clearing that attribute. Parameters listed in the fast monitoring
 * files are refused. monitoredParameters records which local ids each set added, so unmonitoring
 * removes exactly those. Every public instance method takes slowMonitoringLocker, and nested calls
 * re-enter the same lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Files;
using ParametersManager.Valorizations.Model;
using Servo4Debug;
using System.Reflection;

namespace Servo4utils
{
    public class SlowMonitoring
    {
        #region Constant
        /// <summary>
        /// An empty SetId value marks a pool subgroup as free.
        /// FindUnusedMonitoringGroupAndAssignSetID claims such a subgroup, and UnmonitorParameter
        /// frees it again.
        /// </summary>
        private const string SET_ID_ATTRIBUTE_NAME = "SetId";
        /// <summary>
        /// This pool group is read from the model, not from the active list group.
        /// </summary>
        private const string MONITORING_GROUP_NAME = "MonitoringGroups";
        #endregion
        #region Fields
        private DeviceBrick device;
        /// <summary>
        /// These parameters are filled once in the constructor, and AddParameter refuses any
        /// parameter in this list.
        /// </summary>
        private readonly List<IParameter> fastMoniteredParameters = new List<IParameter>();
        /// <summary>
        /// Maps each set id to the local ids under which its parameters were added to the set's
        /// subgroup. A local id can differ from the parameter Id when a numeric suffix was needed.
        /// </summary>
        private readonly Dictionary<string, List<string>> monitoredParameters = new Dictionary<string, List<string>>();
        /// <summary>
        /// When this is null, the public calls return empty results or do nothing. That happens
        /// when the lookup in the constructor does not give an IGroup, and after Destroy.
        /// </summary>
        private IGroup monitoringGroup;
        private readonly object slowMonitoringLocker = new object();
        #endregion
        public SlowMonitoring(DeviceBrick device)
        {
            this.device = device;
            // If the element is missing or is not an IGroup, this stays null and monitoring is
            // disabled for this instance.
            monitoringGroup = this.device.ParametersManager.GetElement("MDL#DeviceParameters|GRP#ActiveMonitoringParameterList") as IGroup;
            fastMoniteredParameters = (GetFastMonitoredParameters(this.device));
        }
        public static List<IParameter> GetFastMonitoredParameters(IDeviceBrick device)
        {
            return GetFastMonitoredParameters(device, new List<string>() { "FastMonitoring", "FastDataMonitoring" });
        }
        public static List<IParameter> GetFastMonitoredParameters(IDeviceBrick device, IList<string> ListOfNameIdOfFile )
        {
            List<IParameter> listOfFastMonitoredParameters = new List<IParameter>();
            // With no "DeviceParameters" model, the result is an empty list.
            IModel model = device.ParametersManager.GetModel("DeviceParameters");
            if (model == null)
            {
                return listOfFastMonitoredParameters;
            }
            Type type = model.GetType();
            // The model's non-public instance field "files" is read by reflection. Its "Values"
            // property is then enumerated, also by reflection, to reach the file contents.
            MemberInfo[] members = type.GetMember("files", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo filesField = members[0] as FieldInfo;
            if (filesField != null)
            {
                object monitoringFiles = filesField.GetValue(model);
                IEnumerable values = null;
                if (monitoringFiles != null)
                {
                    PropertyInfo valuesProperty = monitoringFiles.GetType().GetProperty("Values");
                    if (valuesProperty != null)
                    {
                        values = valuesProperty.GetValue(monitoringFiles, null) as IEnumerable;
                    }
                }
                if (values != null)
                {
                    foreach (var value in values)
                    {
                        IFileContent monitoringFile = value as IFileContent;
                        if(monitoringFile!=null)
                            if (ListOfNameIdOfFile.Contains(monitoringFile.GetName()))
                            {
                                IList<FileContentElement> monitoringElements = monitoringFile.GetContent();
                                foreach (FileContentElement monitoringElement in monitoringElements)
                                {
                                    // Each file element leads to its attribute's parent. Elements
                                    // whose attribute does not belong to an IParameter are
                                    // skipped.
                                    IParameter parameter = monitoringElement.GetAttribute().Parent as IParameter;
                                    // A parameter that appears in several elements or files is
                                    // listed once.
                                    if (parameter != null && !listOfFastMonitoredParameters.Contains(parameter))
                                    {
                                        listOfFastMonitoredParameters.Add(parameter);
                                    }
                                }
                            }
                    }
                }
            }
            return listOfFastMonitoredParameters;
        }
        public void Destroy()
        {
            lock (slowMonitoringLocker)
            {
                fastMoniteredParameters.Clear();
                // This has to run before monitoringGroup is set to null, because
                // UnmonitorParameter returns early when the group is null and would leave the
                // subgroups claimed.
                UnmonitorParameters();
                monitoringGroup = null;
                device = null;
            }
        }
        public KeyValuePair<string, IParameter> MonitorParameter(string setId, string parameterPath)
        {
            lock (slowMonitoringLocker)
            {
                if (monitoringGroup == null)
                {
                    // The default pair has a null key and a null value, the same result as a
                    // failed AddParameter.
                    return new KeyValuePair<string, IParameter>();
                }
                return AddParameter(setId, parameterPath);
            }
        }
        public Dictionary<string, IParameter> MonitorParameters(string setId, List<string> parameterPathes)
        {
            lock (slowMonitoringLocker)
            {
                Dictionary<string, IParameter> parameters = new Dictionary<string, IParameter>();
                if (monitoringGroup == null)
                {
                    return parameters;
                }
                foreach (string parameterPath in parameterPathes)
                {
                    KeyValuePair<string, IParameter> idParameter = AddParameter(setId, parameterPath);
                    // Paths that fail are left out. Keys cannot collide within one call, because
                    // AddParameter puts each new local id into the set's list.
                    if (idParameter.Value != null)
                    {
                        parameters.Add(idParameter.Key, idParameter.Value);
                    }
                }
                return parameters;
            }
        }
        public void UnmonitorParameter(string setId, string parameterId)
        {
            lock (slowMonitoringLocker)
            {
                if (monitoringGroup == null)
                {
                    return;
                }
                IGroup monitoringGroupFromSetId = GetMonitoringGroupFromSetId(setId);
                // The subgroup is changed only if this set recorded the id, so ids added by other
                // means are not removed.
                if (monitoringGroupFromSetId != null && monitoredParameters.ContainsKey(setId) && monitoredParameters[setId].Contains(parameterId))
                {
                    if (monitoringGroupFromSetId.GetParametersByLocalId().ContainsKey(parameterId))
                    {
                        monitoringGroupFromSetId.RemoveParameter(parameterId);
                    }
                    // Once the subgroup is empty, its SetId is cleared so the pool can hand it out
                    // again, and it is detached from the active list.
                    if (monitoringGroupFromSetId.GetParameters().Count == 0)
                    {
                        IAttribute setIdAttribute = monitoringGroupFromSetId.GetAttribute(SET_ID_ATTRIBUTE_NAME);
                        if (setIdAttribute != null)
                        {
                            setIdAttribute.ChangeFrom(this, string.Empty);
                        }
                        monitoringGroup.RemoveSubGroup(((IElement)monitoringGroupFromSetId).Id);
                    }
                }
                // The record is cleaned up even when the subgroup could not be found, and a set
                // with no ids left is removed.
                if (monitoredParameters.ContainsKey(setId))
                {
                    if (monitoredParameters[setId].Contains(parameterId))
                    {
                        monitoredParameters[setId].Remove(parameterId);
                    }
                    if (monitoredParameters[setId].Count == 0)
                    {
                        monitoredParameters.Remove(setId);
                    }
                }
            }
        }
        public void UnmonitorParameters(string setId, List<string> parameterIds)
        {
            lock (slowMonitoringLocker)
            {
                foreach (string parameterId in parameterIds)
                {
                    UnmonitorParameter(setId, parameterId);
                }
            }
        }
        public void UnmonitorParameters(string setId)
        {
            lock (slowMonitoringLocker)
            {
                if (monitoredParameters.ContainsKey(setId))
                {
                    // The list is copied because UnmonitorParameter removes entries from
                    // monitoredParameters[setId] during this loop.
                    List<string> parameterIds = new List<string>(monitoredParameters[setId]);
                    foreach (string parameterId in parameterIds)
                    {
                        UnmonitorParameter(setId, parameterId);
                    }
                }
            }
        }
        public void UnmonitorParameters()
        {
            lock (slowMonitoringLocker)
            {
                // The keys are copied because each inner call can remove its set from
                // monitoredParameters.
                List<string> setIds = new List<string>(monitoredParameters.Keys);
                foreach (string setId in setIds)
                {
                    UnmonitorParameters(setId);
                }
                monitoredParameters.Clear();
            }
        }
        /// <summary>
        /// Returns id itself if it is free, otherwise the first free id + n for n = 1, 2, and so
        /// on. For example, if "Speed" and "Speed1" are already taken, the result is "Speed2".
        /// </summary>
        private static string GetNextId(IDictionary<string, IParameter> parametersByLocalId, ICollection<string> currentMonitoredParameters, string id)
        {
            if (!parametersByLocalId.ContainsKey(id) && !currentMonitoredParameters.Contains(id))
            {
                return id;
            }
            return GetNextId(parametersByLocalId, currentMonitoredParameters, id, 1);
        }
        private static string GetNextId(IDictionary<string, IParameter> parametersByLocalId, ICollection<string> currentMonitoredParameters, string id, int count)
        {
            string newId = id + count;
            if (!parametersByLocalId.ContainsKey(newId) && !currentMonitoredParameters.Contains(newId))
            {
                return newId;
            }
            return GetNextId(parametersByLocalId, currentMonitoredParameters, id, count + 1);
        }
        private IGroup GetMonitoringGroupFromSetId(string setId)
        {
            IGroup monitoringGroup = null;
            // Returns the first subgroup of the active list whose SetId equals setId, or null if
            // there is none.
            foreach (IGroup tempMonitoringGroup in this.monitoringGroup.GetSubgroups())
            {
                IAttribute attribute = tempMonitoringGroup.GetAttribute(SET_ID_ATTRIBUTE_NAME);
                if (attribute != null && attribute.AsString().Equals(setId))
                {
                    monitoringGroup = tempMonitoringGroup;
                    break;
                }
            }
            return monitoringGroup;
        }
        /// <summary>
        /// Claims the first pool subgroup with an empty SetId by writing setId into it. It returns
        /// null when the pool is null or has no free subgroup.
        /// </summary>
        private IGroup FindUnusedMonitoringGroupAndAssignSetID(IGroup MonitoringGroup, string setId)
        {
            IGroup unusedMonitoringGroup = null;
            if (MonitoringGroup == null)
            {
                return unusedMonitoringGroup;
            }
            foreach (IGroup aMonitoringGroup in MonitoringGroup.GetSubgroups())
            {
                IAttribute setIdAttribute = aMonitoringGroup.GetAttribute(SET_ID_ATTRIBUTE_NAME);
                if (string.IsNullOrEmpty(setIdAttribute.AsString()))
                {
                    unusedMonitoringGroup = aMonitoringGroup;
                    IAttribute setIdAttInUnusedMonitoringGroup = unusedMonitoringGroup.GetAttribute(SET_ID_ATTRIBUTE_NAME);
                    if (setIdAttInUnusedMonitoringGroup != null)
                    {
                        setIdAttInUnusedMonitoringGroup.ChangeFrom(this, setId);
                        break;
                    }
                }
            }
            return unusedMonitoringGroup;
        }
        private KeyValuePair<string, IParameter> AddParameter(string setId, string parameterPath)
        {
            IParameter parameter = device.ParametersManager.GetElement(parameterPath) as IParameter;
            if (parameter == null)
            {
                // If the path is not found on this device, the sibling subdevices of the parent
                // device are searched, and the first match wins.
                foreach (KeyValuePair<string, IDeviceBrick> tempInDictionnary in device.ParentDevice.SubDevices)
                {
                    parameter = tempInDictionnary.Value.ParametersManager.GetElement(parameterPath) as IParameter;
                    if (parameter != null)
                    {
                        break;
                    }
                }
            }
            // Unknown paths and fast-monitored parameters give the default pair.
            if (parameter == null || fastMoniteredParameters.Contains(parameter))
            {
                return default(KeyValuePair<string, IParameter>);
            }
            IGroup monitoringGroupInheritingFromIdSet = GetMonitoringGroupFromSetId(setId);
            if (monitoringGroupInheritingFromIdSet == null)
            {
                IModel model = device.ParametersManager.GetModel("DeviceParameters");
                // A new set takes its subgroup from the model's pool.
                monitoringGroupInheritingFromIdSet = FindUnusedMonitoringGroupAndAssignSetID(model.GetGroup(MONITORING_GROUP_NAME), setId);
                if (monitoringGroupInheritingFromIdSet != null)
                {
                    // The claimed subgroup is attached to the active list, and its Parent is
                    // pointed at it as well.
                    monitoringGroup.AddSubGroup(monitoringGroupInheritingFromIdSet);
                    ((Element)monitoringGroupInheritingFromIdSet).Parent = monitoringGroup;
                }
            }
            if (monitoringGroupInheritingFromIdSet != null)
            {
                List<string> parameters;
                if (!monitoredParameters.ContainsKey(setId))
                {
                    parameters = new List<string>();
                    monitoredParameters.Add(setId, parameters);
                }
                else
                {
                    parameters = monitoredParameters[setId];
                }
                // The local id must be unused both in the subgroup and in the set's record. This
                // lets the same parameter be added twice under different ids, such as "Speed" and
                // "Speed1".
                string parameterId = GetNextId(monitoringGroupInheritingFromIdSet.GetParametersByLocalId(), parameters, parameter.Id);
                monitoringGroupInheritingFromIdSet.AddParameter(parameter, parameterId);
                parameters.Add(parameterId);
                return new KeyValuePair<string, IParameter>(parameterId, parameter);
            }
            // Reached when no subgroup could be found or claimed for the set.
            return default(KeyValuePair<string, IParameter>);
        }
    }
}
