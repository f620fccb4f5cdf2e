/*
 * Wraps one TcpClient connection to the update server, reconnecting when needed. Each received
 * packet is a 4-byte length followed by that many bytes. The first two of those bytes are the
 * packet id, which selects a handler type from Пакеты.Входящие; the handler gets the whole buffer.
 * The static progress counters are shared by every instance. Sending and disconnecting are in the
 * other part of the class.
 */
using System;
using System.IO;
using System.Net.Sockets;

namespace Launcher
{
    public partial class СетевойИнтерфейс
    {
        private TcpClient Соединение { get; set; }
        private NetworkStream Поток { get; set; }
        private BinaryReader БинарноеЧтение { get; set; }
        /// <summary>
        /// Serialises writes made by ПослатьПакет.
        /// </summary>
        protected object SendLock = new object();

        /// <summary>
        /// Возможен ли повтор, ожидание
        /// </summary>
        /// <param name="Состояние"></param>
        /// <returns></returns>
        public bool ПроверкаСоединения(bool Состояние)
        {
            // Returns true when already connected or when a new connection succeeds. The argument
            // only decides whether the status text is updated.
            if (Соединение == null)
            {
                if (Состояние) { РабочийПроцесс.СтрокаСостояния = "Соединение с сервером обновлений..."; }
                return НовоеСоединение();
            }
            else
            {
                if (!Соединение.Connected)
                {
                    if (Состояние) { РабочийПроцесс.СтрокаСостояния = "Соединение с сервером обновлений..."; }
                    // The old client is closed before it is replaced.
                    Соединение.Close();
                    return НовоеСоединение();
                }
            }
            return true;
        }



        /// <summary>
        /// Создает новое подключение
        /// </summary>
        /// <returns></returns>
        private bool НовоеСоединение()
        {
            // A new TcpClient is created for every attempt, using the host and port from settings.
            Соединение = new TcpClient();
            try
            {
                Соединение.Connect(Настройки.Общее.hostname, Настройки.Общее.port);
            }
            catch
            {
                Лог.Ошибки("Ошибка соединения с сервером: {0}:{1}", Настройки.Общее.hostname, Настройки.Общее.port);
                return false;
            }
            Поток = Соединение.GetStream();
            // With a 10-second read timeout, a silent server makes the reads in Чтение throw, so
            // Чтение logs the error and disconnects.
            Поток.ReadTimeout = 10000;              //Ожидание ответа или подтверждения 
            БинарноеЧтение = new BinaryReader(Поток);
            return true;
        }


        /// <summary>
        /// Чтение пакета в буфер
        /// </summary>
        /// <returns></returns>
        public bool Чтение()
        {
            try
            {
                // BinaryReader reads a little-endian Int32. The length covers only the bytes after
                // the prefix.
                Int32 ДлинаПакета = БинарноеЧтение.ReadInt32();
                // A false result from ЧтениеПакета (end of stream, unknown id, or handler refusal)
                // is passed on without disconnecting. Only exceptions close the socket.
                if (!ЧтениеПакета(ДлинаПакета))
                {
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                Лог.Ошибки("Ошибка при чтении входящего потока данных {0}", e);
                Отключение();
            }
            return false;
        }

        /// <summary>
        /// Static progress counters, also written by Deflate.Decompress(MemoryStream).
        /// </summary>
        public static int СчетчикИнтерфейсМаксимум { get; set; }
        public static int СчетчикИнтерфейсТекущий { get; set; }
        /// <summary>
        /// Подгружает указанное количество данных
        /// </summary>
        private bool ЧтениеПакета(int ДлинаПакета)
        {
            // A negative length throws when the array is allocated, and a length under 2 makes
            // ToInt16 throw. Чтение catches both.
            byte[] Буфер = new byte[ДлинаПакета];
            int Счетчик = 0;
            СчетчикИнтерфейсМаксимум = ДлинаПакета;
            СчетчикИнтерфейсТекущий = 0;
            while (Счетчик < ДлинаПакета)
            {
                // Read can return fewer bytes than asked for, so the loop continues until the
                // buffer is full.
                int Прочитано = Поток.Read(Буфер, Счетчик, ДлинаПакета - Счетчик);
                // Zero means the server closed the connection.
                if (Прочитано <= 0) { return false; }
                Счетчик += Прочитано;
                СчетчикИнтерфейсТекущий = Счетчик;
            }
            return ОбработкаПакета(Буфер);
        }

        /// <summary>
        /// Обрабатывает и вызывает обработчик указанного пакета
        /// Передает TransporPackage
        /// </summary>
        /// <param name="Пакет"></param>
        /// <returns></returns>
        private bool ОбработкаПакета(byte[] Пакет)
        {
            // Read in the machine's byte order. On little-endian hardware the bytes B8 0B give
            // 3000.
            Int16 PacketID = BitConverter.ToInt16(Пакет, 0);
            if (!Пакеты.Входящие.ContainsKey(PacketID))
            {
                Лог.Информация("Сервер прислал неизвестный пакет, id: {0} длина пакета: {1}", PacketID, Пакет.Length);
                return false;
            }
            Лог.Информация("Сервер прислал пакет, id: {0} длина пакета: {1}", PacketID, Пакет.Length);
            // A new handler instance is created for each packet and receives the full buffer, id
            // bytes included. Its result becomes the result of Чтение.
            return ((Сеть.ОблочкаВходящие)Activator.CreateInstance(Пакеты.Входящие[PacketID])).Обработать(this, Пакет);
        }
    }
}
