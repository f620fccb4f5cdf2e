using System.Diagnostics;
using System.IO;
using System.Threading;

namespace lexname
{
    /// <summary>
    /// Программа переименования: заменяет Launcher.exe файлом Launcher.exe.new и запускает его
    /// </summary>
    class Переименователь
    {
        static void Main()
        {
            //Лаунчер ещё завершается, пока его файл занят - ждем
            while (true)
            {
                try
                {
                    File.Copy("Launcher.exe.new", "Launcher.exe", true);
                    break;
                }
                catch (IOException e) when (!(e is FileNotFoundException))
                {
                    Thread.Sleep(500);
                }
            }
            File.Delete("Launcher.exe.new");
            Process.Start("Launcher.exe");
        }
    }
}
