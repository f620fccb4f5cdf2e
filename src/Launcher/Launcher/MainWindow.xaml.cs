/*
 * Code-behind for the launcher's main window. On load it sets up logging, stops other running
 * copies of the launcher, and shows a background picture. It then registers packet ids, prunes old
 * logs, prepares the pages, and loads, saves and applies settings and translations. Finally it
 * sets the binding context and starts one of two background routines: a full file checksum check
 * or an update check. The other handlers move the window, switch pages, open the game site, and
 * save settings before the process exits.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using System.Diagnostics;


namespace Launcher
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        #region Загрузка

        /// <summary>
        /// Загрузка формы
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        private void Загрузка(object s, RoutedEventArgs e)
        {
            // Registered first, so an exception that escapes any later startup step or a worker
            // thread is still written to the log.
            AppDomain.CurrentDomain.UnhandledException += (sender, args) => { Лог.КритическаяОшибка("{0}", args.ExceptionObject); };
            РабочийПроцесс.ОстановкаПрочихЭкземпляровЛаунчера();
            ИзображениеНаФон();
            // The packet id tables must be filled before either worker routine below reads a
            // reply, because ОбработкаПакета looks incoming ids up in them.
            Пакеты.Init();
            Лог.ОчисткаОтСтарыхФайлов();
            Настройки.Страницы.ИнициализацияСтраниц(Область);
            Настройки.Общее.Загрузка();
            Настройки.Общее.Сохранение();
            Настройки.Локализация.Перевод();
            Настройки.Локализация.СменаЯзыка();
            // Registers this window with УправлениеПривязкой, so a later
            // УправлениеПривязкой.Обновить call can replace its DataContext with a fresh binding
            // object.
            DataContext = УправлениеПривязкой.Управление(this);
            // Both branches start a background thread and return at once. Only the branch taken
            // decides whether every file is checksummed or only update ids are fetched.
            if (РабочийПроцесс.ПроверкаКонтрольныхСуммФайлов)
            {
                РабочийПроцесс.ПроверкаФайлов();
            }
            else
            {
                РабочийПроцесс.ПроверкаОбновлений();
            }
        }
        #endregion

        #region События

        /// <summary>
        /// Двигает форму при перетаскивании
        /// </summary>
        private void ДвижениеФормы(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws when the left mouse button is not down; that exception is ignored,
            // so a stray click does nothing.
            try { DragMove(); }
            catch { }
        }

        /// <summary>
        /// Выбор страницы
        /// </summary>
        private void _ВыборСтраницы(object sender, MouseButtonEventArgs e)
        {
            // The clicked label's Name is passed as the page key.
            Настройки.Страницы.ВыборСтраницы(((System.Windows.Controls.Label)sender).Name);
        }

        /// <summary>
        /// Обработка закрытия игры
        /// </summary>
        private void Закрыть(object sender, MouseButtonEventArgs e)
        {
            // Settings are saved first, because Environment.Exit ends the process straight away.
            Настройки.Общее.Сохранение();
            Environment.Exit(1);
        }

        /// <summary>
        /// Неважно как произошло закрытие, как обходит сохранение
        /// </summary>
        private void ЗакрытиеЛаунчера(object sender, EventArgs e)
        {       
            // The same save-then-exit path runs however the window gets closed.
            Настройки.Общее.Сохранение();
            Environment.Exit(1);
        }

        /// <summary>
        /// Открытие сайта игры
        /// </summary>
        private void ОткрытьСайтИгры(object sender, MouseButtonEventArgs args)
        {
            try
            {
                // Process.Start with a web address opens it through the shell. A failure, such as
                // no registered browser, is only logged.
                Process.Start("http://game-site.example/");
            }
            catch (Exception e)
            {
                Лог.Ошибки("Не удалось открыть сайт игры {0}", e);
            }
        }
    }
    #endregion
}
