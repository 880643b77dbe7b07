/*
 * Opens the configuration utility's main window on its own STA thread with LC_ALL set to a
 * Japanese locale. It reads the text of three private controls by reflection and compares them
 * with the expected Japanese captions, but only after the thread has ended and the old locale is
 * back.
 */
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using CU = ConfigurationUtility;

// Under a Japanese locale (the kernel32 stand-in reads LC_ALL, else LANG) the main window
// takes its captions from the embedded ConfigurationUtility.Japanese resource. Shares the
// collection of the other tests that open the utility's forms, since the locale is process-wide.
[Collection("PortService")]
public class JapaneseTests
{
    [Fact]
    public void MainWindowTakesItsTextFromJapaneseResourceUnderJapaneseLocale()
    {
        // This is null when LC_ALL was unset, and restoring null then removes the variable again.
        string oldLocale = Environment.GetEnvironmentVariable("LC_ALL");
        string[] seen = null;
        Exception error = null;
        Environment.SetEnvironmentVariable("LC_ALL", "ja_JP.UTF-8");
        try
        {
            Thread t = new Thread(() =>
            {
                try
                {
                    CU.ConfigurationUtility form = new CU.ConfigurationUtility(new string[0]);
                    form.Show();
                    Application.DoEvents();
                    seen = new[] { Field<ToolStripMenuItem>(form, "fileFToolStripMenuItem").Text, Field<GroupBox>(form, "groupSerialPortSetting").Text, Field<Label>(form, "lbBaudRate").Text };
                    Field<ToolStripMenuItem>(form, "saveToolStripMenuItem").Enabled = false;
                    form.Close();
                    form.Dispose();
                }
                catch (Exception e) { error = e; }
            });
            // Windows Forms needs a single-threaded apartment, and as a background thread it
            // cannot keep the test process alive if the window hangs.
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
            Assert.True(t.Join(TimeSpan.FromSeconds(60)), "the main window did not open and close in time");
        }
        finally
        {
            Environment.SetEnvironmentVariable("LC_ALL", oldLocale);
        }
        // The window thread's exception is rethrown only here, after the locale is restored, with
        // its original stack trace kept.
        if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        Assert.Equal(new[] { "ファイル(&F)", "シリアルポート設定", "ボーレート" }, seen);
    }

    private static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }
}
