/*
 * Extends PerformActionRsp with an untyped Result that is carried through serialization. The two
 * overrides write and read it under the same key, "Result", so the two names must stay equal.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UISpecificMessages;

namespace ATS48OperateCommonUtilities
{
    [Serializable]
    public class PerformActionRspExt : PerformActionRsp
    {
        public PerformActionRspExt(string panelId) : base(panelId)
        {
            Result = null;
        }

        public object Result { get; set; }


        /// <summary>
        /// Deserialization constructor, used by the serialization framework when rebuilding the
        /// response. Result must hold a serializable object for serialization to succeed.
        /// </summary>
        protected PerformActionRspExt(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Result", Result);
        }
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            Result = info.GetValue("Result", typeof(object));
        }
    }
}
