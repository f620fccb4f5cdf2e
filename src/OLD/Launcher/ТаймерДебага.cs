/*
 * Wraps a Stopwatch. Старт resets it and starts timing, and Стоп stops it and writes the elapsed
 * milliseconds with a formatted message through Лог.Тестирование.
 */
using System;

namespace Launcher
{
    /// <summary>
    /// Таймер тестры производительности
    /// </summary>
    class ТаймерДебага
    {
        System.Diagnostics.Stopwatch Таймер { get; set; }
        public ТаймерДебага()
        {
            Таймер = new System.Diagnostics.Stopwatch();
        }
        internal void Старт()
        {
            // Reset before Start makes each measurement begin at zero instead of adding to the
            // previous one.
            Таймер.Reset();
            Таймер.Start();
        }
        internal void Стоп(string Строка, params object[] Параметры)
        {
            Таймер.Stop();
            Строка = String.Format(Строка, Параметры);
            Лог.Тестирование("{0} - {1}", Таймер.ElapsedMilliseconds, Строка);
        }
    }
}
