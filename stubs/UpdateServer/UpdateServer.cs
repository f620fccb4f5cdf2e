// Заглушка сервера обновлений игры: не сервер игры, а стоит вместо него.
// Раздаёт файлы папки по протоколу лаунчера на 127.0.0.1: UpdateServer.exe <папка> [порт], порт 4600 по умолчанию.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UpdateServer
{
    public class СерверОбновлений
    {
        private readonly string Папка;
        private readonly TextWriter Вывод;
        private readonly TcpListener Слушатель;

        public СерверОбновлений(string Папка, int Порт, TextWriter Вывод)
        {
            this.Папка = Path.GetFullPath(Папка);
            this.Вывод = Вывод;
            Слушатель = new TcpListener(IPAddress.Loopback, Порт);
        }

        public int Порт { get { return ((IPEndPoint)Слушатель.LocalEndpoint).Port; } }

        static void Main(string[] Аргументы)
        {
            var Сервер = new СерверОбновлений(Аргументы[0], Аргументы.Length > 1 ? Int32.Parse(Аргументы[1]) : 4600, Console.Out);
            Сервер.Запуск();
            Console.WriteLine("Сервер обновлений: {0} на 127.0.0.1:{1}", Сервер.Папка, Сервер.Порт);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Запуск()
        {
            Слушатель.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var Клиент = Слушатель.AcceptTcpClient();
                    new Thread(() => Обслуживание(Клиент)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Файлы папки по порядку времени записи, затем пути; номер файла - его место с 1
        /// </summary>
        private List<string> Файлы()
        {
            return Directory.GetFiles(Папка, "*", SearchOption.AllDirectories)
                .OrderBy(File.GetLastWriteTimeUtc).ThenBy(ф => ф, StringComparer.Ordinal).ToList();
        }

        private void Обслуживание(TcpClient Клиент)
        {
            using (Клиент)
            {
                var Поток = Клиент.GetStream();
                var Чтение = new BinaryReader(Поток);
                while (true)
                {
                    int Длина;
                    try { Длина = Чтение.ReadInt32(); }
                    catch (IOException) { return; }
                    short Id = Чтение.ReadInt16();
                    var Тело = new BinaryReader(new MemoryStream(Чтение.ReadBytes(Длина - 2)));
                    Печать("Запрос {0}", Id);
                    var Список = Файлы();
                    switch (Id)
                    {
                        case 1010:
                            Послать(Поток, 3010, Сжатие(з => { for (int i = 1; i <= Список.Count; i++) з.Write(i); }));
                            break;
                        case 1000:
                            Послать(Поток, 3000, Сжатие(з =>
                            {
                                for (int i = 0; i < Список.Count; i++)
                                {
                                    byte[] Байты = File.ReadAllBytes(Список[i]);
                                    uint Сумма = (uint)Байты.Length;
                                    foreach (byte б in Байты) { Сумма += б; }
                                    з.Write(i + 1);
                                    ЗаписьСтроки(з, Путь(Список[i]));
                                    з.Write(Сумма);
                                }
                            }));
                            break;
                        case 1021:
                            int Количество = Тело.ReadInt32();
                            for (int i = 0; i < Количество; i++)
                            {
                                uint Uid = Тело.ReadUInt32();
                                var Ответ = new MemoryStream();
                                var з = new BinaryWriter(Ответ);
                                if (Uid < 1 || Uid > Список.Count) { з.Write(0); }
                                else
                                {
                                    з.Write((int)Uid);
                                    ЗаписьСтроки(з, Путь(Список[(int)Uid - 1]));
                                    з.Write(Сжатие(ф => ф.Write(File.ReadAllBytes(Список[(int)Uid - 1]))));
                                }
                                Послать(Поток, 3020, Ответ.ToArray());
                            }
                            break;
                        case 1100:
                            Печать("Нет локализации: {0}", Encoding.UTF8.GetString(Тело.ReadBytes(Тело.ReadInt32())));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Печать запроса; клиенты обслуживаются в разных потоках
        /// </summary>
        private void Печать(string Формат, object Значение)
        {
            lock (Вывод) { Вывод.WriteLine(Формат, Значение); }
        }

        private string Путь(string Файл)
        {
            return Файл.Substring(Папка.Length).TrimStart(Path.DirectorySeparatorChar);
        }

        private static void ЗаписьСтроки(BinaryWriter з, string Строка)
        {
            byte[] Байты = Encoding.UTF8.GetBytes(Строка);
            з.Write(Байты.Length);
            з.Write(Байты);
        }

        private static byte[] Сжатие(Action<BinaryWriter> Запись)
        {
            var Результат = new MemoryStream();
            using (var Deflate = new DeflateStream(Результат, CompressionMode.Compress))
            {
                Запись(new BinaryWriter(Deflate));
            }
            return Результат.ToArray();
        }

        private static void Послать(Stream Поток, short Id, byte[] Тело)
        {
            var з = new BinaryWriter(Поток);
            з.Write(Тело.Length + 2);
            з.Write(Id);
            з.Write(Тело);
            з.Flush();
        }
    }
}
