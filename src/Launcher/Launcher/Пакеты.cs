/*
 * Two static tables map numeric packet ids to packet classes. Incoming ids in the 3000s map to the
 * handler types that СетевойИнтерфейс creates for each received packet, and outgoing request types
 * map to ids in the 1000s. Init fills them with Dictionary.Add, so a second call throws on the
 * duplicate keys.
 */
using System;
using System.Collections.Generic;

namespace Launcher
{
    class Пакеты
    {
        /// <summary>
        /// Keyed by the two-byte id at the start of each received packet.
        /// </summary>
        public static Dictionary<short, Type> Входящие = new Dictionary<Int16, Type>();
        public static Dictionary<Type, short> Исходящие = new Dictionary<Type, Int16>();

        public static void Init()
        {
            //Входящие
            Входящие.Add(3000, typeof(Сеть.ПакетПринятиеТаблицыПроверкиФайлов));
            Входящие.Add(3010, typeof(Сеть.ПакетПринятиеСписокUID));
            Входящие.Add(3020, typeof(Сеть.ПакетПринятиеФайла));
            

            //Исходящие
            Исходящие.Add(typeof(Сеть.ПакетЗапросТаблицыПроверкиФайлов), 1000);
            Исходящие.Add(typeof(Сеть.ПакетЗапросВсехUid), 1010);
            Исходящие.Add(typeof(Сеть.ПакетЗапросФайла), 1020);
            Исходящие.Add(typeof(Сеть.ПакетЗапросФайлов), 1021);
            Исходящие.Add(typeof(Сеть.ПакетПослатьНетЛокализации), 1100);

        }
    }
}
