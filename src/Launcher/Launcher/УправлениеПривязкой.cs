/*
 * Acts as the binding source for windows and pages. It exposes the current translation table and
 * the close-after-launch flag. Управление remembers a form and returns a new source for its
 * DataContext, and Обновить gives every remembered Window or Page a fresh source so its bindings
 * read the values again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;

namespace Launcher
{
    class УправлениеПривязкой
    {
        /// <summary>
        /// Forms stay listed for the life of the process, and registering the same form twice adds
        /// it twice.
        /// </summary>
        private static List<object> Формы = new List<object>();

        /// <summary>
        /// Добавить форму на обработку
        /// </summary>
        /// <param name="Форма"></param>
        /// <returns></returns>
        public static object Управление(object Форма)
        {
            Формы.Add(Форма);
            return new УправлениеПривязкой();
        }

        /// <summary>
        /// Reads the current table on every get, so a fresh instance shows whichever table is
        /// current at that moment.
        /// </summary>
        public Dictionary<String, String> ТекстЭлементов { get { return Launcher.Настройки.Локализация.ТекущаяЛокализация; } }
        /// <summary>
        /// The setter writes through to the static flag, so a two-way binding changes
        /// ЗакрытиеЛаунчераПослеЗапуска directly.
        /// </summary>
        public Boolean ЗакрытиеЛаунчераПослеЗапускаИгры 
        {
            get
            {
                return Launcher.РабочийПроцесс.ЗакрытиеЛаунчераПослеЗапуска;
            }
            set
            {
                Launcher.РабочийПроцесс.ЗакрытиеЛаунчераПослеЗапуска = value;
            }
        }

        internal static void Обновить()
        {
            // Objects that are neither a Window nor a Page are skipped.
            for (int i = 0; i < Формы.Count; i++)
            {
                if (Формы[i] is Window)
                {
                    Window f = Формы[i] as Window;
                    f.DataContext = null;
                    f.DataContext = new УправлениеПривязкой();
                }
                else
                {
                    if (Формы[i] is Page)
                    {
                        Page f = Формы[i] as Page;
                        f.DataContext = null;
                        f.DataContext = new УправлениеПривязкой();
                    }
                }
            }
        }
    }
}
