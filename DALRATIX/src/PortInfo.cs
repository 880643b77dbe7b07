/*
 * Holds one port's connection record: handles, RefID, port name, socket, IP address, port number,
 * ping-check flag and equipment bits. The constructor puts every field into its empty state, and
 * the finalizer writes the same values back. Both log any exception through eventLog and rethrow
 * it as a PosControlException.
 */
using System;

namespace DALRATIX
{
    public class PortInfo
    {
        private const string ClassName = "PortInfo";
        public IntPtr    PortHandleId;
        public int       RefID;
        public string    PortName;
        public IntPtr    SocketId;
        public string    IPAddr;            
        public UInt16    PortNo;            
        public bool      PingCheck;        
		public byte 	 EquipType;

		protected PriraVex.EventTraceLog eventLog;

		public PortInfo()
		{
			try {
	            PortHandleId = IntPtr.Zero;
	            // -1 is the unset value of RefID, both after construction and after finalization.
	            RefID        = -1;
	            PortName     = string.Empty;
	            SocketId     = IntPtr.Zero;
	            IPAddr       = string.Empty;            
	            PortNo       = 0;            
	            PingCheck    = false;        
				EquipType    = 0;
			} catch (Microsoft.PointOfService.PosControlException ex) {
				eventLog.Logput(PriraVex.TraceLogLevel.Error, DALRATIX.ConstManager.DllName, ClassName, ClassName, ex.Message);
				throw ex;
			} catch (Exception ex) {
				eventLog.Logput(PriraVex.TraceLogLevel.Error, DALRATIX.ConstManager.DllName, ClassName, ClassName, ex.Message);
				// Any exception that is not a POS exception is replaced by a PosControlException
				// with ErrorCode.Illegal and an empty message.
				throw new Microsoft.PointOfService.PosControlException("", Microsoft.PointOfService.ErrorCode.Illegal);
			}
		}

		/// <summary>
		/// Runs on the finalizer thread and only resets fields. It closes nothing that PortHandleId
		/// or SocketId refer to.
		/// </summary>
		~PortInfo()
		{
			try {
				PortHandleId = IntPtr.Zero;
				RefID		 = -1;
				PortName	 = string.Empty;       
				SocketId	 = IntPtr.Zero;       
				IPAddr		 = string.Empty;       
				PortNo		 = 0;       
				PingCheck	 = false;       
				EquipType = 0;
			} catch (Microsoft.PointOfService.PosControlException ex) {
				eventLog.Logput(PriraVex.TraceLogLevel.Error, DALRATIX.ConstManager.DllName, ClassName, "~PortInfo", ex.Message);
				throw ex;
			} catch (Exception ex) {
				eventLog.Logput(PriraVex.TraceLogLevel.Error, DALRATIX.ConstManager.DllName, ClassName, "~PortInfo", ex.Message);
				throw new Microsoft.PointOfService.PosControlException("", Microsoft.PointOfService.ErrorCode.Illegal);
			}
		}
	}
}
