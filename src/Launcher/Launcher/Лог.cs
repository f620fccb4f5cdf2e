using System;
using System.Text;
using System.IO;


namespace Launcher
{
    /// <summary>
    /// Класс осуществляет по очереди запись в лог-файл информации различной степени важности
    /// </summary>
    public class Лог
    {
        /// <summary>
        /// The file name carries the date and hour, so a new file starts each hour. The path is
        /// relative to the current directory.
        /// </summary>
        private static void Запись(string ИмяЛога, string Строка)
        {
            // The lock serialises appends from the UI and worker threads. Write failures are
            // swallowed, so they never reach the caller.
            lock (ОднопоточнаяЗапись)
            {
                try
                {
                    File.AppendAllText(String.Format("Launcher/log/{0} {1:yyyy-MM-dd HH}.log", ИмяЛога, DateTime.Now), String.Format("{0:yyyy-MM-dd HH:mm:ss}\t{1}\r\n", DateTime.Now, Строка), Encoding.UTF8);
                }
                catch { }
            }
        }

        private static object ОднопоточнаяЗапись = new object();

        /// <summary>
        /// Создает каталог для записи лог-файлов, если его нет
        /// </summary>
        private static void ПроверкаПапки()
        {
            try
            {
                // The check runs before every write, so logging resumes if the folder is removed
                // while running.
                if (!Directory.Exists("Launcher/log"))
                {
                    Directory.CreateDirectory("Launcher/log");
                }
            }
            catch { }
        }


        /// <summary>
        /// Добавляет ошибку в лог файл
        /// </summary>
        /// <param name="Строка">Текст ошибки</param>
        /// <param name="Параметры">Аргументы подстановки в строку</param>
        public static void Ошибки(String Строка, params Object[] Параметры)
        {
            // String.Format throws FormatException when braces in the text do not match Параметры.
            // Nothing is written in that case.
            Строка = String.Format(Строка, Параметры);
            ПроверкаПапки();
            Запись("", Строка);
        }
        /// <summary>
        /// Записывает любую другую информацию, такую как действия пользователя
        /// </summary>
        /// <param name="Строка">Текст для записи</param>
        /// <param name="Параметры">Аргументы подстановки</param>
        public static void Информация(String Строка, params Object[] Параметры)
        {
            Строка = String.Format(Строка, Параметры);
            ПроверкаПапки();
            Запись("", Строка);
        }
        /// <summary>
        /// Записывает что-то в обычный лог
        /// </summary>
        /// <param name="Строка"></param>
        /// <param name="Параметры"></param>
        public static void КритическаяОшибка(String Строка, params Object[] Параметры)
        {
            Строка = String.Format(Строка, Параметры);
            ПроверкаПапки();
            Запись("", Строка);
        }
        /// <summary>
        /// Запись отладочных данных
        /// </summary>
        /// <param name="Строка"></param>
        /// <param name="Параметры"></param>
        public static void Тестирование(String Строка, params Object[] Параметры)
        {
            Строка = String.Format(Строка, Параметры);
            ПроверкаПапки();
            Запись("", Строка);
        }

        /// <summary>
        /// Удаляет старые лог-файлы
        /// </summary>
        public static void ОчисткаОтСтарыхФайлов()
        {
            try
            {
                String[] Файлы = Directory.GetFiles("Launcher/log", "*.log");
                // Files created more than three days ago are deleted. Any error, including a
                // missing folder, silently stops the sweep for the remaining files.
                DateTime ПредельнаяДата = DateTime.Now.AddDays(-3);
                foreach (String Файл in Файлы)
                {
                    if (File.GetCreationTime(Файл) < ПредельнаяДата) { File.Delete(Файл); }
                }
            }
            catch { }
        }




        internal static void СпецЛог(string Строка, params object[] Параметры)
        {
            Строка = String.Format(Строка, Параметры);
            ПроверкаПапки();
            Запись("", Строка);
        }

    }
}
