namespace ConfigurationUtility
{
	/// <summary>
	/// Values of the drawer settings as DrawerData keeps them (CapStatus, Pin3).
	/// </summary>
	public class DeviceObject
	{
		public enum capStatus
		{
			capStatus = 1
		}

		public enum pin3Number
		{
			lowPin = 0,
			highPin = 1
		}
	}

	public class ConstantsText
	{
		/// <summary>
		/// CapStatus of a drawer: pin 3 connected or not.
		/// </summary>
		public enum CapDrawer
		{
			CASH_SUE_DRAWERLOWER = 0,
			CASH_SUE_DRAWERUPPER = 1
		}
	}

	/// <summary>
	/// Window messages ContextMenu answers.
	/// </summary>
	public enum WM
	{
		NCRBUTTONDOWN = 0x00A4,
		SYSCOMMAND = 0x0112
	}
}
