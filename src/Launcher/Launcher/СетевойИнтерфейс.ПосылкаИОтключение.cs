/*
 * Writes a caller-framed byte array to the stream under SendLock, logging and returning false if
 * the write throws. Отключение closes the socket and keeps the TcpClient, so ПроверкаСоединения
 * later sees it disconnected and opens a new one.
 */
using System;
using System.Net.Sockets;


namespace Launcher
{
   public partial class СетевойИнтерфейс
   {
        /// <summary>
        /// Посылка пакета
        /// </summary>
        /// <param name="Datas">Буфер для отправки</param>
        public bool ПослатьПакет(byte[] Datas)
        {
            
            lock (SendLock)
            {
                try
                {
                    // If no connection was ever opened, Поток is null and the resulting exception
                    // is caught here.
                    Поток.Write(Datas, 0, Datas.Length);
                }
                catch (Exception e)
                {
                    Лог.Ошибки("Ошибка при посылки пакета: {0}", e);
                    return false;
                }
            }
            Лог.Информация("Пакет послан, длина: {0}", Datas.Length);
            return true;
        }

        public void Отключение()
        {
            Соединение.Client.Close();
        }
   }
}
