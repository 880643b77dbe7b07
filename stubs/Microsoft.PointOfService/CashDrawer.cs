// Stand-in for POS for .NET: the cash drawer device (CashDrawer, what the application calls) and
// its service object base (CashDrawerBase with CashDrawerProperties; in this namespace, as
// CashDrawerCommon names it with only `using Microsoft.PointOfService`). Written from the callers
// (DALRATIX CashDrawerCommon and its subclasses, AlmeLin); see PosCommon.cs.
using System;
using System.Threading;
using Microsoft.PointOfService.BaseServiceObjects;

namespace Microsoft.PointOfService
{
    public abstract class CashDrawer : PosCommon
    {
        public abstract bool CapStatus { get; }
        public abstract bool CapStatusMultiDrawerDetect { get; }
        public abstract bool DrawerOpened { get; }
        public abstract void OpenDrawer();
        public abstract void WaitForDrawerClose(int beepTimeout, int beepFrequency, int beepDuration, int beepDelay);
    }

    public class CashDrawerProperties : CommonProperties
    {
        private bool drawerOpened;
        internal Action<bool> DrawerOpenedChanged;

        public bool CapStatus { get; set; }
        public bool CapStatusMultiDrawerDetect { get; set; }

        /// <summary>Set by the service object from the printer's status; a change raises StatusUpdate (StatusOpen/StatusClosed).</summary>
        public bool DrawerOpened
        {
            get { return drawerOpened; }
            set
            {
                bool changed = drawerOpened != value;
                drawerOpened = value;
                if (changed && DrawerOpenedChanged != null)
                {
                    DrawerOpenedChanged(value);
                }
            }
        }
    }

    public abstract class CashDrawerBase : CashDrawer
    {
        protected override CommonProperties CreateProperties()
        {
            CashDrawerProperties properties = new CashDrawerProperties();
            properties.DrawerOpenedChanged = opened =>
            {
                if (properties.DeviceEnabled)
                {
                    QueueEvent(new StatusUpdateEventArgs(opened ? StatusCodes.StatusOpen : StatusCodes.StatusClosed));
                }
            };
            return properties;
        }

        protected CashDrawerProperties Properties
        {
            get { return (CashDrawerProperties)BaseProperties; }
        }

        public override bool CapStatus { get { return Properties.CapStatus; } }
        public override bool CapStatusMultiDrawerDetect { get { return Properties.CapStatusMultiDrawerDetect; } }
        public override bool DrawerOpened { get { return Properties.DrawerOpened; } }

        /// <summary>Checks that the drawer is claimed and enabled, then calls OpenDrawerImpl.</summary>
        public override void OpenDrawer()
        {
            VerifyState(true, true);
            OpenDrawerImpl();
        }

        /// <summary>
        /// Checks that the drawer is claimed and enabled, then returns once DrawerOpened is false
        /// (or the device is disabled or closed meanwhile). There is no beeper here: the beep
        /// arguments are accepted and not sounded.
        /// </summary>
        public override void WaitForDrawerClose(int beepTimeout, int beepFrequency, int beepDuration, int beepDelay)
        {
            VerifyState(true, true);
            while (Properties.DrawerOpened && Properties.DeviceEnabled)
            {
                Thread.Sleep(50);
            }
        }

        protected abstract void OpenDrawerImpl();
    }
}
