/*
 * Gives each test a fresh random folder under the temp path, with a Launcher subfolder, as the
 * current directory; Dispose goes back to the build output folder and deletes it. Because the
 * current directory is shared by the whole process, test parallelization is turned off.
 */
using System;
using System.IO;
using System.Threading;
using Launcher;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Launcher.Tests
{
    /// <summary>
    /// Каждый тест работает в своей временной папке игры; пакеты регистрируются один раз на процесс
    /// </summary>
    public abstract class ПапкаИгры : IDisposable
    {
        protected static readonly string Сборки = AppDomain.CurrentDomain.BaseDirectory;
        protected readonly string Папка = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        static ПапкаИгры() { Пакеты.Init(); }

        protected ПапкаИгры()
        {
            Directory.CreateDirectory(Path.Combine(Папка, "Launcher"));
            Directory.SetCurrentDirectory(Папка);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(Сборки);
            try { Directory.Delete(Папка, true); } catch { }
        }

        protected static void Ждать(Func<bool> Условие)
        {
            // Polls up to 100 times at 100 ms, then asserts once more, so a condition still false
            // fails the test.
            for (int i = 0; i < 100 && !Условие(); i++) { Thread.Sleep(100); }
            Assert.True(Условие());
        }
    }
}
