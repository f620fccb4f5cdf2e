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
            Таймер.Reset();
            Таймер.Start();
        }
        internal void Стоп(string p, params object[] Параметры)
        {
            Таймер.Stop();
            p = String.Format(p, Параметры);
            Лог.Тестирование("{0} - {1}", Таймер.ElapsedMilliseconds, p);
        }
    }
}
