/*
 * Checks the trace log against a real file: entries below the configured level never reach it, and
 * once writing would take the file past its size cap the oldest lines are dropped so that the
 * newest still fit.
 */
using System.IO;
using System.Text;
using PriraVex;
using Xunit;

public class EventTraceLogTests
{
    [Fact]
    public void KeepsLinesAtOrAboveTheLevelAndTrimsPastTheSize()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, "log.txt");
        EventTraceLog log = new EventTraceLog();
        // The size cap is 600 bytes, checked below against FileInfo.Length; Debug lies below this
        // level and is dropped, Error is kept.
        log.Init(path, TraceLogLevel.TraceLevelInformation, 600);

        log.Logput(TraceLogLevel.Debug, "Test.dll", "Test", "Method", "dropped");
        log.Logput(TraceLogLevel.Error, "Test.dll", "Test", "Method", "first");
        // The file is read back as UTF-16 (Encoding.Unicode).
        Assert.DoesNotContain("dropped", File.ReadAllText(path, Encoding.Unicode));
        Assert.Contains("AplEr", File.ReadAllText(path, Encoding.Unicode));

        for (int i = 0; i < 10; i++)
        {
            log.Logput(TraceLogLevel.Information, "Test.dll", "Test", "Method", "line" + i);
        }
        string text = File.ReadAllText(path, Encoding.Unicode);
        Assert.True(new FileInfo(path).Length <= 600);
        // Ten Information lines overflow the 600 bytes, so the earliest entry, first, is gone
        // while the newest, line9, remains.
        Assert.DoesNotContain("first", text);
        Assert.Contains("line9", text);
    }
}
