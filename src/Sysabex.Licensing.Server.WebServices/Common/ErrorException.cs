/*
 * Serializable copy of an exception chain for web service responses. The constructor keeps the
 * message and runtime type name, then builds Inner from the InnerException, which repeats
 * recursively, so the whole chain travels as nested objects. The parameterless constructor leaves
 * every field null.
 */
using System;
using System.Runtime.Serialization;

namespace Sysabex.Licensing.Server.WebServices.Common
{
    [DataContract]
    public class ErrorException
    {
        [DataMember]
        public ErrorException Inner = null;

        [DataMember]
        public String Message = null;

        [DataMember]
        public String TypeStr = null;

        #region constructors
        public ErrorException(Exception ex)
        {
            this.Message = ex.Message;
            this.TypeStr = ex.GetType().ToString();
            AddInnerEx(ex);
        }

        public ErrorException()
        {
        }
        #endregion
        
        /// <summary>
        /// Recursion stops at the first exception without an inner one.
        /// </summary>
        protected void AddInnerEx(Exception ex)
        {
            if (ex.InnerException != null)
                Inner = new ErrorException(ex.InnerException);
        }
    }
}
