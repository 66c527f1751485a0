// Stand-in for the framework's user interface messages (outside the project): the answer to a panel's
// "perform action" request.
using System;
using System.Runtime.Serialization;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>A serializable message for a panel; a derived message stores its own data in the two hooks.</summary>
    [Serializable]
    public class PerformActionRsp : ISerializable
    {
        public string PanelId { get; private set; }

        public PerformActionRsp(string panelId)
        {
            PanelId = panelId;
        }

        protected PerformActionRsp(SerializationInfo info, StreamingContext context)
        {
            PanelId = info.GetString("PanelId");
            UnbuildSerializedSpecificData(info, context);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("PanelId", PanelId);
            BuildSerializedSpecificData(info, context);
        }

        protected virtual void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }

        protected virtual void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
