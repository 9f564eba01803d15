/*
 * Exception for an upload that went over its size limit, carrying the context name and both sizes
 * and building its Message from them.
 */
using System;
using System.Runtime.Serialization;

namespace Cyravex.Net
{
    [Serializable]
    public class MaxUploadSizeExceededException : ArgumentNullException
    {
        public MaxUploadSizeExceededException(string context, double currentSize, double maxSize)
        {
            Context = context;
            CurrentSize = currentSize;
            MaxAllowedSize = maxSize;
        }
        protected MaxUploadSizeExceededException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        public string Context { get; }

        public double CurrentSize { get; }

        public double MaxAllowedSize { get; }

        /// <summary>
        /// For example, context "avatar", max 5, current 7.5 yields "max upload-size in context
        /// 'avatar' exceeded. (Max:5 | Current:7.5", with the numbers formatted in the current
        /// culture.
        /// </summary>
        public override string Message => string.Format("max upload-size in context '{0}' exceeded. (Max:{1} | Current:{2}", Context, MaxAllowedSize, CurrentSize);
    }
}
