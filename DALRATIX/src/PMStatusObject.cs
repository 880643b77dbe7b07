using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.PointOfService;
using Microsoft.PointOfService.BaseServiceObjects;

namespace DALRATIX
{
    /// <summary>
    /// Retains object of a common status.
    /// </summary>
    public class PMStatusObject
    {
        /// <summary>
        /// Constructer
        /// </summary>
        public PMStatusObject()
        {
            StatusCmd = null;
            StatusCmdSize = 0;
            StatusResponseStr = null;
            StatusResponseStrSize = 0;
            ASBFlag = false;
            ASBWrittenOnce = false;
            PowerOffFlag = false;
            StatusObjectList = new List<StatusObject>();
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~PMStatusObject()
        {
        }

        /// <summary>
        /// Regist the status object
        /// </summary>
        public byte[] StatusCmd;

        /// <summary>
        /// length of StatusCmd
        /// </summary>
        public uint StatusCmdSize;

        /// <summary>
        /// Save the response string.
        /// </summary>
        public byte[] StatusResponseStr;

        /// <summary>
        /// length of StatusResponseStr
        /// </summary>
        public uint StatusResponseStrSize;

        /// <summary>
        /// Flag of ASB
        /// </summary>
        public bool ASBFlag;

        /// <summary>
		/// Flag of write ASB once
		/// </summary>
		public bool ASBWrittenOnce;

        /// <summary>
        /// Flag of Power off
        /// </summary>
        public bool PowerOffFlag;

        /// <summary>
        /// List of status object on a same port.
        /// </summary>
        public List<StatusObject> StatusObjectList;

        /// <summary>
        /// set all of status object
        /// </summary>
        /// <param name="asbDATA">data of status response</param>
        /// <param name="respSize">size of asbDATA</param>
        /// <returns>result</returns>
        public bool SendStatusToAll(uint asbDATA, uint respSize)
        {
            bool outPowerOff = false;
            // The flag is cleared on every call, even when the call returns early. It is set again
            // only if a listener reports power off.
            PowerOffFlag = false;
            bool sendRet = true;

            StatusObject obj = null;
            // A report with no data and no size is ignored and counts as success.
            if ((asbDATA == 0) && (respSize == 0))
            {
                return true;
            }

            // With a null or empty list nothing is sent and the result is true.
            if ((StatusObjectList != null) && (0 < StatusObjectList.Count))
            {

                IEnumerator items = this.StatusObjectList.GetEnumerator();

                while (items.MoveNext())
                {
                    obj = items.Current as StatusObject;
                    // Null entries are skipped and do not change the result.
                    if (obj != null)
                    {
                        sendRet = obj.SetStatusString(asbDATA, respSize, ref outPowerOff);
                        if (!sendRet)
                        {
                            // The first listener that fails stops delivery, so later listeners
                            // miss this report and PowerOffFlag reflects only the ones before it.
                            break;
                        }
                        if (outPowerOff)
                        {
                            PowerOffFlag = outPowerOff;
                        }
                    }
                }
            }

            return sendRet;
        }
    }
}
