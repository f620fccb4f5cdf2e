// Заглушка программ игры (RappelzSytatia.exe, RappelzConfig.exe): не игра, а стоит вместо неё.
// Дописывает в файл Game.txt текущего каталога строку: своё имя файла и аргументы запуска.
using System;
using System.IO;
using System.Reflection;

namespace Game
{
    class Заглушка
    {
        static void Main(string[] Аргументы)
        {
            string Имя = Path.GetFileName(Assembly.GetEntryAssembly().Location);
            File.AppendAllText("Game.txt", Имя + " " + String.Join(" ", Аргументы) + Environment.NewLine);
        }
    }
}
