/*
 * Static updater state and the routines that drive it: file version, mode flags, a status string
 * and progress counters. Both routines use one shared worker thread, so starting one aborts the
 * other. The file check repeatedly requests the server's file table until
 * ПроверкаКонтрольныхСуммФайлов is cleared, which ПроверкаКонтрольныхСумм does after comparing
 * local checksums and downloading mismatches through СкачиваниеФайлов. The update check requests
 * the uid list until a reply is handled successfully. УстановкаФайла writes decompressed files and
 * raises ВерсияФайлов. Other members launch the game and tools, and stop duplicate launcher
 * processes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Threading;
using System.Diagnostics;


namespace Launcher
{
    /// <summary>
    /// One row of the server's check table: a version id, a relative path, and the checksum that
    /// СуммированиеБайт should give for that file.
    /// </summary>
    public class ФайлОбновления
    {
        /// <summary>
        /// Compared against ВерсияФайлов: ПоискНовыхUid treats a larger value as newer.
        /// </summary>
        public UInt32 uid { get; set; }
        public String ИмяПуть { get; set; }
        public UInt32 КонтрольнаяСумма { get; set; }
    }
    class РабочийПроцесс
    {
        /// <summary>
        /// Текущая версия используемых файлов
        /// </summary>
        public static UInt32 ВерсияФайлов { get; set; }
        /// <summary>
        /// Read at startup to choose the routine. While true, the _ПроверкаФайлов loop keeps
        /// running; a successful download pass in ПроверкаКонтрольныхСумм sets it to false.
        /// </summary>
        public static Boolean ПроверкаКонтрольныхСуммФайлов { get; set; }
        /// <summary>
        /// Read by ЗапускИгры, and exposed for two-way binding through УправлениеПривязкой.
        /// </summary>
        public static Boolean ЗакрытиеЛаунчераПослеЗапуска { get; set; }
        /// <summary>
        /// Status text that each stage overwrites, mostly from the worker thread.
        /// </summary>
        public static String СтрокаСостояния { get; set; }
        /// <summary>
        /// Files handled so far, counted against СчетчикФайловМаксимум.
        /// </summary>
        public static int СчетчикФайловТекущий { get; set; }
        public static int СчетчикФайловМаксимум { get; set; }
        

        /// <summary>
        /// The single worker slot shared by both background routines.
        /// </summary>
        private static Thread ПотокРаботы { get; set; }
        #region ПроверкаФайлов
        /// <summary>
        /// Запуск проверки файлов игры в отдельном потоке
        /// </summary>
        internal static bool ПроверкаФайлов()
        {
            // If a worker is still running, the user is asked first. Cancel returns false and
            // leaves that worker running; OK aborts it and starts a fresh check.
            if (ПотокРаботы != null)
            {
                if (ПотокРаботы.IsAlive)
                {
                    if (MessageBox.Show(Настройки.Локализация.ТекущаяЛокализация["Диалог1_текст"],
                                    Настройки.Локализация.ТекущаяЛокализация["Диалог1_заголовок"],
                        MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.Cancel)
                    {
                        return false;
                    }
                    // Abort raises ThreadAbortException in the worker, whose catch closes that
                    // worker's connection.
                    ПотокРаботы.Abort();
                }
            }
            ПотокРаботы = new Thread(_ПроверкаФайлов);
            ПотокРаботы.Start();
            return true;
        }
        /// <summary>
        /// Цикл проверки файлов игры
        /// </summary>
        private static void _ПроверкаФайлов()
        {
            // Each run creates its own connection object and closes it on every exit path.
            СетевойИнтерфейс Соединение = new СетевойИнтерфейс();
            try
            {
                // Set before the loop; the loop ends only once the flag is set false, as
                // ПроверкаКонтрольныхСумм does.
                ПроверкаКонтрольныхСуммФайлов = true;
                while (ПроверкаКонтрольныхСуммФайлов)
                {
                    // Retries the connection every 3 seconds with no limit. The true argument
                    // makes each attempt update the status text.
                    while (!Соединение.ПроверкаСоединения(true)) { Thread.Sleep(1000 * 3); }
                    new Сеть.ПакетЗапросТаблицыПроверкиФайлов().Послать(Соединение);
                    // The reply goes to its registered incoming handler; the result of Чтение is
                    // ignored here.
                    Соединение.Чтение();
                    // Dropping the socket after each round means the next ПроверкаСоединения sees
                    // it disconnected and opens a new one.
                    Соединение.Отключение();
                    // Waits only when another round will follow.
                    if (ПроверкаКонтрольныхСуммФайлов) { Thread.Sleep(1000 * 3); }
                }
                СтрокаСостояния = "Обновления не требуются";
            }
            catch (ThreadAbortException)
            {
                Соединение.Отключение();
            }
            catch (Exception e)
            {
                Соединение.Отключение();
                Лог.Ошибки("Непредвиденная ошибка: {0}", e);
            }

        }
        #endregion

        #region ПроверкаОбновлений
        /// <summary>
        /// Проверяет наличие обновлений в новом потоке
        /// </summary>
        public static void ПроверкаОбновлений()
        {
            // Unlike ПроверкаФайлов, a running worker is aborted without asking the user.
            if (ПотокРаботы != null)
            {
                if (ПотокРаботы.IsAlive)
                {
                    ПотокРаботы.Abort();
                }
            }
            ПотокРаботы = new Thread(_ПроверкаОбновлений);
            ПотокРаботы.Start();
        }

        /// <summary>
        /// Начинает проверку обновлений в цикле, от ответа зависит продолжение цикла
        /// </summary>
        private static void _ПроверкаОбновлений()
        {
            СетевойИнтерфейс Соединение = new СетевойИнтерфейс();
            try
            {
                while (true)
                {
                    while (!Соединение.ПроверкаСоединения(true)) { Thread.Sleep(1000 * 3); }
                    new Launcher.Сеть.ПакетЗапросВсехUid().Послать(Соединение);
                    // The loop ends only when Чтение returns true, meaning the reply was read and
                    // its handler returned true. On false it waits 3 seconds and tries again, and
                    // ПроверкаСоединения reconnects if Чтение closed the socket.
                    if (Соединение.Чтение())
                    {
                        Соединение.Отключение();
                        break;
                    }
                    Thread.Sleep(1000 * 3);
                }
                СтрокаСостояния = "Обновления не требуются";
            }
            catch (ThreadAbortException)
            {
                Соединение.Отключение();
            }
            catch (Exception e)
            {
                Соединение.Отключение();
                Лог.Ошибки("Непредвиденная ошибка: {0}", e);
            }
        }
        #endregion

        #region Обновление файлов
        /// <summary>
        /// Обработка очереди скачивания файлов с учетом повтора
        /// </summary>
        public static bool СкачиваниеФайлов(List<UInt32> СписокUID, СетевойИнтерфейс Соединение)
        {
            // An empty list returns true without touching the counters or saving settings.
            if (СписокUID.Count == 0) { return true; }
            СчетчикФайловМаксимум = СписокUID.Count;
            СчетчикФайловТекущий = 0;
            Лог.Информация("Скачивание файлов обновления: {0}", СписокUID.Count);
            // Each pass sends a single request for all ids still left in the list.
            while (true)
            {
                while (true)
                {
                    // Repeats until the request is written successfully, reconnecting as needed.
                    while (!Соединение.ПроверкаСоединения(true)) { Thread.Sleep(1000 * 3); }
                    bool ЗапросПослан = new Сеть.ПакетЗапросФайлов(СписокUID).Послать(Соединение);
                    if (ЗапросПослан) { break; }
                    Thread.Sleep(1000 * 3);     //Ожидание переподключения
                    Лог.Ошибки("Возникла ошибка при посылке списока UID для скачивания, повторяем");
                }

                Boolean ОтправитьНаПовтор = false;
                // RemoveAll calls the predicate once for each id in order, and each call reads one
                // reply. Replies are matched by count, not by content. After the first failed
                // read, the flag makes the remaining calls keep their ids without reading.
                // Example: for [5, 6, 7], if the read for 6 fails, 5 is removed and 6 and 7 are
                // requested again on the next pass.
                СписокUID.RemoveAll((UInt32 UID) =>
                {
                    РабочийПроцесс.СтрокаСостояния = "Скачивание файла";
                    if (ОтправитьНаПовтор) { return false; }
                    if (!Соединение.Чтение())
                    {
                        Лог.Ошибки("Возникла ошибка при чтении входящего файла");
                        ОтправитьНаПовтор = true;
                        return false;
                    }
                    СчетчикФайловТекущий++;
                    return true;
                });

                // All replies have been read.
                if (СписокUID.Count <= 0) { break; }
                // Otherwise the socket is dropped, and after the pause the next pass reconnects
                // and requests only the remaining ids.
                Соединение.Отключение();
                Thread.Sleep(1000 * 3);     //Ожидание переподключения
            }

            
            // Settings are saved once, after the whole list has been read. The method returns true
            // on every path that exits.
            Настройки.Общее.Сохранение();
            return true;
        }


        /// <summary>
        /// Распаковка файла и перемещение его в нужное место
        /// </summary>
        /// <param name="Uid">Идентификатор версии файла</param>
        /// <param name="ИмяПуть">Имя файла с каталогом</param>
        /// <param name="Файл">Сжатый буфер файла</param>
        public static bool УстановкаФайла(UInt32 Uid, String ИмяПуть, byte[] Файл)
        {
            СтрокаСостояния = "Скачивание и установка";

            //Проверка наличия папки, создание
            if (!ПроверкаПапки(ИмяПуть)) { return false; }

           
            // Set when the incoming file is the launcher's own executable.
            bool Перезапуск = false;
            while (true)
            {
                try
                {

                    //Процедура замены своих файлов
                    if (Path.GetFileName(ИмяПуть) == "Launcher.exe")
                    {
                        // In debug mode the launcher's own executable is skipped, and success is
                        // reported without raising ВерсияФайлов.
                        if (Настройки.Общее.Дебаг) { return true; }
                        Перезапуск = true;
                        // A running executable cannot be overwritten on Windows, so the new copy
                        // goes next to it as Launcher.exe.new for the renamer started by
                        // ПерезапускЛаунчера.
                        ИмяПуть += ".new";

                    }
                    if (File.Exists(ИмяПуть))
                    {
                        // Clears read-only so that FileMode.Create inside Deflate.Decompress can
                        // overwrite the file.
                        File.SetAttributes(ИмяПуть, File.GetAttributes(ИмяПуть) & ~FileAttributes.ReadOnly);
                    }
                                        
                    Лог.Информация("Распаковка файла: {0}", ИмяПуть);

                    // Creates or truncates the target and writes the decompressed data.
                    Deflate.Decompress(Файл, ИмяПуть);

                    Лог.Информация("Файл распакован: {0}", ИмяПуть);
                }
                catch (Exception e)
                {
                    // A failure for a path starting with Launcher\img leaves the loop without a
                    // dialog, and ВерсияФайлов is still raised below.
                    if (ИмяПуть.IndexOf(Path.Combine("Launcher", "img")) == 0)
                    {
                        break;
                    }

                    Лог.Ошибки("Ошибка при распаковки и записи файла: {0}", e);
                    // Any other failure is logged and shown to the user, then continue retries the
                    // same write. The loop leaves only on success or for an image path.
                    MessageBox.Show(String.Format(Настройки.Локализация.ТекущаяЛокализация["Диалог3_текст"], ИмяПуть),
                                    Настройки.Локализация.ТекущаяЛокализация["Диалог3_заголовок"],
                        MessageBoxButton.OK, MessageBoxImage.Error);
                        continue;
                }
                break;
            }

            // The version only goes up. For example, with ВерсияФайлов at 120, a Uid of 118 leaves
            // it at 120.
            if (ВерсияФайлов < Uid) { ВерсияФайлов = Uid; }
            // Runs after the version update, so the save inside ПерезапускЛаунчера includes the
            // new value.
            if (Перезапуск) { ПерезапускЛаунчера(); }

            return true;
        }



        /// <summary>
        /// Проверяет на наличие папку отдельно, парсит файл на имя и пути
        /// </summary>
        private static bool ПроверкаПапки(String ФайлПуть)
        {
            try
            {
                // Only Path.DirectorySeparatorChar counts as a separator. For "data\maps\a.bin"
                // the folder "data\maps" is created, while a path with no separator passes without
                // creating anything.
                int Разделитель = ФайлПуть.LastIndexOf(Path.DirectorySeparatorChar);
                if (Разделитель < 0) { return true; }
                String Каталог = ФайлПуть.Remove(Разделитель);
                if (!Directory.Exists(Каталог)) { Directory.CreateDirectory(Каталог); }
                return true;
            }
            catch (Exception e)
            {
                // Returning false makes УстановкаФайла give up without writing.
                Лог.Ошибки("Ошибка при проверки папок: {0}", e);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Поиск и выборка новых UID и UID установленых версий
        /// </summary>
        /// <param name="СписокUID"></param>
        /// <returns></returns>
        public static List<UInt32> ПоискНовыхUid(List<UInt32> СписокUID)
        {
            // Keeps only ids above ВерсияФайлов, in their original order. For example, with
            // version 10, [8, 11, 12] gives [11, 12].
            return СписокUID.FindAll((UInt32 Uid) =>
            {
                return Uid > ВерсияФайлов;
            });
        }

        #region ПроверкаКонтрольныхСумм
        /// <summary>
        /// Проверка контрольных сумм список полученный от сервера для скачивания на клиенте
        /// </summary>
        public static Boolean ПроверкаКонтрольныхСумм(List<ФайлОбновления> Таблица, СетевойИнтерфейс Соединение)
        {
            // No socket is held during the local scan; СкачиваниеФайлов reconnects through
            // ПроверкаСоединения.
            Соединение.Отключение();
            РабочийПроцесс.СтрокаСостояния = "Проверка целостности файлов игры";
            СчетчикФайловМаксимум = Таблица.Count;
            СчетчикФайловТекущий = 0;
            List<UInt32> СписокСкачиваемогоUID = new List<UInt32>();
            foreach (ФайлОбновления Файл in Таблица)
            {
                // Counted before the checks, so files that get queued still move the progress
                // forward.
                СчетчикФайловТекущий++;

                //Анализ существует ли файл
                if (!File.Exists(Файл.ИмяПуть))
                {
                    // A missing file is queued for download.
                    СписокСкачиваемогоUID.Add(Файл.uid);
                    continue;
                }

                FileStream ИсходящийФайл;
                // A file that cannot be opened is queued for download.
                try { ИсходящийФайл = File.OpenRead(Файл.ИмяПуть); }
                catch (Exception e)
                {
                    Лог.Ошибки("Ошибка при открытии файла для проверки контрольной суммы: {0}", e);
                    СписокСкачиваемогоUID.Add(Файл.uid);
                    continue;
                }
                UInt32 ВыходнаяСумма;
                // If summing fails, the stream is closed and the file is queued for download.
                try { ВыходнаяСумма = СчетчикКонтрольнойСуммы.СуммированиеБайт(ИсходящийФайл); }
                catch (Exception e)
                {
                    ИсходящийФайл.Close();
                    Лог.Ошибки("Ошибка при подсчете контрольной суммы файла: {0}", e);
                    СписокСкачиваемогоUID.Add(Файл.uid);
                    continue;
                }

                // Both the length term and the byte sum must match; any difference queues the
                // file.
                if (ВыходнаяСумма != Файл.КонтрольнаяСумма) { СписокСкачиваемогоUID.Add(Файл.uid); }
                
                ИсходящийФайл.Close();
                
            }


            //Запуск Загрузчика новых файлов
            Boolean Контроль = СкачиваниеФайлов(СписокСкачиваемогоUID, Соединение);
            // Raises ВерсияФайлов to the uid of the table's last row when that uid is higher. An
            // empty table leaves the version unchanged.
            if (Таблица.Count > 0) { if (ВерсияФайлов < Таблица.Last().uid) { ВерсияФайлов = Таблица.Last().uid; } }

            // Clearing the flag ends the _ПроверкаФайлов loop after its current round.
            if (Контроль) { ПроверкаКонтрольныхСуммФайлов = false; }
            return Контроль;
        }
        #endregion
        #region ЗапускИгры

        /// <summary>
        /// Запуск игры 
        /// </summary>
        public static void ЗапускИгры()
        {
            try
            {
                // Copies the chosen language's string file into place before the game starts.
                ОбновлениеStringФайла();

                try
                {
                    // Both helper starters are optional, and their failures are ignored. The main
                    // executable is launched either way.
                    Process.Start("RappelzSytatiaStart.4.5.exe");
                }
                catch { }

                try
                {
                    Process.Start("RappelzSytatiaStart.3.5.exe");
                }
                catch { }


                // The launch arguments come from the entry for the current language. A missing key
                // throws, and the outer catch logs it.
                Process.Start("RappelzSytatia.exe", Настройки.Общее.СтрокиЗапуска[Настройки.Локализация.Язык]);
            }
            catch (Exception e)
            {
                Лог.Ошибки("Ошибка при запуске игры: {0}", e);
            }
            // If the flag is set, the launcher saves and exits even when the launch failed.
            if (ЗакрытиеЛаунчераПослеЗапуска)
            {
                Настройки.Общее.Сохранение();
                Environment.Exit(1);
            }
        }

        ///<summary>
        ///Подмена файла строк ресурсов файлом выбранного языка
        ///</summary>
        private static void ОбновлениеStringФайла()
        {
            // The source file is named after the current language code and sits inside the
            // Launcher folder.
            String ИмяПуть = Path.Combine("Launcher", Настройки.Локализация.Язык);
            // Fixed path of the game's string resource file that gets overwritten.
            String ФайлСтрокРесурсов = @"Resource\sdXwe'vmvdeHga$";
            try
            {
               // GetAttributes throws if the target does not exist, so nothing is copied in that
               // case. Clearing read-only lets Copy with overwrite replace the file.
               System.IO.File.SetAttributes(ФайлСтрокРесурсов, System.IO.File.GetAttributes(ФайлСтрокРесурсов) & ~FileAttributes.ReadOnly);  
               System.IO.File.Copy(ИмяПуть, ФайлСтрокРесурсов, true);
            }
            catch (Exception e)
            {
                Лог.Ошибки("Не удалось скопировать: {0} -> {1} {2}", ИмяПуть, ФайлСтрокРесурсов, e);
            }
        }
        
        /// <summary>
        /// Запускает программу переименования и завершает работу,
        /// по задумке она заменяет Launcher.exe файлом Launcher.exe.new и запускает его
        /// </summary>
        private static void ПерезапускЛаунчера()
        {
            // Settings are saved before the process ends.
            Настройки.Общее.Сохранение();
            
            try
            {
                // The launcher exits below even if the renamer fails to start.
                Process.Start("lexname.exe");
            }
            catch (Exception e)
            {
                Лог.Ошибки("Ошибка при запуске программы периименователя: {0}", e);
            }
            //Остановка работы
            Environment.Exit(1);            
        }
        #endregion        
        
        #region НастройкиГрафики

        /// <summary>
        /// Запуск RappelzConfig.exe
        /// </summary>
        public static void НастройкиГрафики()
        {
            try
            {
                // Starts the graphics settings tool. A failure is only logged.
                Process.Start("RappelzConfig.exe");
            }
            catch (Exception e)
            {
                Лог.Ошибки("Ошибка при запуске настроек графики: {0}", e);
            }
        }
        #endregion
        
        #region ОстановкаПрочихЭкземпляровЛаунчера

        /// <summary>
        /// Остановка дополнительных копий Лаунчера
        /// </summary>
        public static void ОстановкаПрочихЭкземпляровЛаунчера()
        {
            try
            {
                // Matches processes by this executable's file name without its extension, so
                // copies running under another name are not found.
                Process[] Процессы = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetExecutingAssembly().Location));
                Process ТекущийПроцесс = Process.GetCurrentProcess();

                if (Процессы.Length > 1)
                {
                    foreach (Process Процесс in Процессы)
                    {
                        if (Процесс.Id != ТекущийПроцесс.Id)
                        {
                            // Every match except the current process is killed. If a Kill throws,
                            // the outer catch swallows it and the remaining processes are left
                            // running.
                            Процесс.Kill();
                        }
                    }
                }
            }
            catch { }
        }
        #endregion
    }
}
