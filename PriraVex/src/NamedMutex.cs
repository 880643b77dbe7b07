using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace PriraVex
{
    /// <summary>
    /// 名前付きミューテックス(プロセス間共有)
    /// Mono shares a named Mutex only inside one process, while DALRATIX and PortService take a
    /// port's lock by the same name in two processes. This lock adds an flock on a file of that
    /// name in the temp folder, so the name is one lock for every process, as on Windows.
    /// </summary>
    public sealed class NamedMutex
    {
        private static readonly Dictionary<string, int> HeldFiles = new Dictionary<string, int>();
        private static readonly Dictionary<string, int> Depths = new Dictionary<string, int>();
        private readonly Mutex LocalLock;
        private readonly string LockPath;

        public NamedMutex(bool initiallyOwned, string name)
        {
            LocalLock = new Mutex(false, name);
            LockPath = Path.Combine(Path.GetTempPath(), "PriraVex.mutex." + name);
            if (initiallyOwned)
            {
                WaitOne();
            }
        }

        public bool WaitOne()
        {
            return WaitOne(Timeout.Infinite, false);
        }

        public bool WaitOne(int millisecondsTimeout)
        {
            return WaitOne(millisecondsTimeout, false);
        }

        public bool WaitOne(int millisecondsTimeout, bool exitContext)
        {
            DateTime limit = DateTime.Now.AddMilliseconds(millisecondsTimeout);
            if (!LocalLock.WaitOne(millisecondsTimeout, exitContext))
            {
                return false;
            }
            // Only the thread holding LocalLock reaches here, so the tables need no other lock
            // while this name is held.
            int depth;
            lock (Depths) { Depths.TryGetValue(LockPath, out depth); }
            if (depth == 0)
            {
                int fd = open(LockPath, 0x42 /* O_RDWR | O_CREAT */, 0x1B6);
                while (fd >= 0 && flock(fd, (millisecondsTimeout == Timeout.Infinite) ? 2 : 6 /* LOCK_EX | LOCK_NB */) != 0)
                {
                    if (DateTime.Now >= limit)
                    {
                        close(fd);
                        LocalLock.ReleaseMutex();
                        return false;
                    }
                    Thread.Sleep(1);
                }
                lock (Depths) { HeldFiles[LockPath] = fd; }
            }
            lock (Depths) { Depths[LockPath] = depth + 1; }
            return true;
        }

        public void ReleaseMutex()
        {
            lock (Depths)
            {
                int depth;
                Depths.TryGetValue(LockPath, out depth);
                if (depth == 1)
                {
                    Depths.Remove(LockPath);
                    close(HeldFiles[LockPath]);     // closing the file ends its flock
                    HeldFiles.Remove(LockPath);
                }
                else if (depth > 1)
                {
                    Depths[LockPath] = depth - 1;
                }
            }
            LocalLock.ReleaseMutex();
        }

        public void Close()
        {
            LocalLock.Close();
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int open(string path, int flags, int mode);

        [DllImport("libc", SetLastError = true)]
        private static extern int flock(int fd, int operation);

        [DllImport("libc")]
        private static extern int close(int fd);
    }
}
