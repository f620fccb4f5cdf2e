/*
 * Holds one general, one page and one localisation settings object in static properties.
 */
using System.Windows;
using System.Net.NetworkInformation;


namespace Launcher.Настройки
{
    #region CGlobal
    ////############### ---- СИСТЕМНЫЕ ДАННЫЕ КЛАССЫ ---- ###############
    /// <summary>
    /// Глобальные публичные переменные
    /// </summary>
    class Настройки
    {
        public static Общее Общее { get; set; }
        public static Страницы Страницы { get; set; }
        public static Локализация Локализация { get; set; }
    }
    #endregion
}
