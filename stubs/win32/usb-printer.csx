// Stand-in step (not part of the suite): writes the registry keys a Windows install holds for a
// USB receipt printer, so PortMonitor finds the device behind port USB001. Stand-in printer:
// CT-S310II (PhysicalDeviceID CITIZENCT-S310II, Vid_1d90&Pid_2060), device name
// \\.\USB#VID_1D90&PID_2060#stand-in#{28d78fad-5a12-11d1-ae5b-0000f803a8c2} (a file of that name
// in the port folder). Run with Mono's C# shell: csharp stubs/win32/usb-printer.csx
using Microsoft.Win32;
var e = @"SYSTEM\CurrentControlSet\Enum\";
Registry.LocalMachine.CreateSubKey(e + @"USBPRINT\CITIZENCT-S310II\7&stand-in&0&USB001\Device Parameters").SetValue("PortName", "USB001");
Registry.LocalMachine.CreateSubKey(e + @"USB\Vid_1d90&Pid_2060\stand-in").SetValue("ParentIdPrefix", "7&stand-in&0");
Registry.LocalMachine.CreateSubKey(e + @"USB\Vid_1d90&Pid_2060\stand-in\Device Parameters").SetValue("SymbolicName", @"\??\USB#VID_1D90&PID_2060#stand-in#{28d78fad-5a12-11d1-ae5b-0000f803a8c2}");
