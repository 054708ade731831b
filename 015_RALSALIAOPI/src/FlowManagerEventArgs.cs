/*
 * Carries one device interaction as event data. The XML text and the DeviceRequest are fixed at
 * construction. Success and the three typed response values, along with their input type, can be
 * overwritten later. Because the object is a reference type, a handler that sets these properties
 * changes the same instance the raising code holds.
 */
using System;
using RALSALIA.OPI.Message;

namespace RALSALIA.OPI
{
    public class FlowManagerEventArgs : EventArgs
    {
        private string m_XMLData;
        private DeviceRequest m_DeviceRequest;
        private bool m_Success;
        private DeviceResponseInputType m_DeviceResponseInputType;
        /// <summary>
        /// The number, string and boolean values are stored side by side, and nothing in this class
        /// links them to DeviceResponseInputType. Each keeps whatever the constructor or its setter
        /// last gave it.
        /// </summary>
        private decimal m_DeviceResponseInNumber;
        private string m_DeviceResponseInString;
        private bool m_DeviceResponseInBoolean;

        public FlowManagerEventArgs(
            string XMLData,
            DeviceRequest DeviceRequest,
            bool Success,
            DeviceResponseInputType DeviceResponseInputType,
            decimal DeviceResponseInNumber,
            string DeviceResponseInString,
            bool DeviceResponseInBoolean
        )
        {
            m_XMLData = XMLData;
            m_DeviceRequest = DeviceRequest;
            m_Success = Success;
            m_DeviceResponseInputType = DeviceResponseInputType;
            m_DeviceResponseInNumber = DeviceResponseInNumber;
            m_DeviceResponseInString = DeviceResponseInString;
            m_DeviceResponseInBoolean = DeviceResponseInBoolean;
        }

        #region properties
        
        public string XMLData
        {
            get {return m_XMLData;}
        }
        public DeviceRequest DeviceRequest
        {
            get {return m_DeviceRequest;}
        }
        public bool Success
        {
            get {return m_Success;}
            set {m_Success = value;}
        }
        public DeviceResponseInputType DeviceResponseInputType
        {
            get {return m_DeviceResponseInputType;}
            set {m_DeviceResponseInputType = value;}
        }
        public decimal DeviceResponseInNumber
        {
            get {return m_DeviceResponseInNumber;}
            set {m_DeviceResponseInNumber = value;}
        }
        public string DeviceResponseInString
        {
            get {return m_DeviceResponseInString;}
            set {m_DeviceResponseInString = value;}
        }
        public bool DeviceResponseInBoolean
        {
            get {return m_DeviceResponseInBoolean;}
            set {m_DeviceResponseInBoolean = value;}
        }

        #endregion

    }
}
