/*
 * Tests the launcher's network code against the stub update server, started in this process on a
 * free loopback port, and also checks uid filtering, byte checksums and Deflate decompression on
 * their own. The server's output goes to a StringWriter, so tests assert on lines such as "Запрос
 * 1021" to see which requests the launcher sent.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Launcher.Настройки;
using UpdateServer;
using Xunit;

namespace Launcher.Tests
{
    public class СетьТесты : ПапкаИгры
    {
        private readonly StringWriter Вывод = new StringWriter();

        /// <summary>
        /// The server prints from one thread per client under a lock on this writer, so reading
        /// takes the same lock.
        /// </summary>
        private string Напечатано { get { lock (Вывод) { return Вывод.ToString(); } } }

        /// <summary>
        /// Сервер-заглушка раздаёт папку server с двумя файлами в подпапках; лаунчер направлен на него
        /// </summary>
        private void ЗапускСервера()
        {
            Directory.CreateDirectory("server/data");
            Directory.CreateDirectory("server/img");
            // The server numbers its files from 1 by write time, then path, so these two files get
            // uids 1 and 2.
            File.WriteAllText("server/data/a.txt", "строки игры");
            File.WriteAllBytes("server/img/b.bin", new byte[] { 1, 2, 250 });
            // Port 0 lets the system pick a free port; Порт reads the real one from the listener
            // after Запуск.
            var Сервер = new СерверОбновлений("server", 0, Вывод);
            Сервер.Запуск();
            Общее.hostname = "127.0.0.1";
            Общее.port = Сервер.Порт;
        }

        [Fact]
        public void ПроверкаОбновлений_ВерсияНовейшая_ОбновленияНеТребуются()
        {
            ЗапускСервера();
            // Both server uids are at most 2, so no file request is expected.
            РабочийПроцесс.ВерсияФайлов = 2;
            РабочийПроцесс.СтрокаСостояния = null;

            РабочийПроцесс.ПроверкаОбновлений();

            Ждать(() => РабочийПроцесс.СтрокаСостояния == "Обновления не требуются");
            Assert.Contains("Запрос 1010", Напечатано);
            Assert.DoesNotContain("Запрос 1021", Напечатано);
        }

        [Fact]
        public void ПоискНовыхUid_ОставляетТолькоВышеВерсии()
        {
            РабочийПроцесс.ВерсияФайлов = 2;
            // With version 2, only uids above it remain: 1 and 2 drop, 3 and 4 stay.
            Assert.Equal(new List<uint> { 3, 4 }, РабочийПроцесс.ПоискНовыхUid(new List<uint> { 1, 2, 3, 4 }));
        }

        [Fact]
        public void ПроверкаФайлов_ФайлыСовпадают_СнимаетФлагИБерётПоследнийUid()
        {
            ЗапускСервера();
            Directory.CreateDirectory("data");
            Directory.CreateDirectory("img");
            // Same relative paths and bytes as the server's files, so the checksum table should
            // match.
            File.Copy("server/data/a.txt", "data/a.txt");
            File.Copy("server/img/b.bin", "img/b.bin");
            РабочийПроцесс.ВерсияФайлов = 0;
            РабочийПроцесс.ПроверкаКонтрольныхСуммФайлов = true;

            var Соединение = new СетевойИнтерфейс();
            Assert.True(Соединение.ПроверкаСоединения(true));
            Assert.True(new Сеть.ПакетЗапросТаблицыПроверкиФайлов().Послать(Соединение));
            Assert.True(Соединение.Чтение());

            Assert.False(РабочийПроцесс.ПроверкаКонтрольныхСуммФайлов);
            // 2 is the last uid of the two server files.
            Assert.Equal(2u, РабочийПроцесс.ВерсияФайлов);
            Assert.DoesNotContain("Запрос 1021", Напечатано);
        }

        [Fact]
        public void КонтрольнаяСумма_РазличаетсяПриОдномИзменённомБайте()
        {
            File.WriteAllBytes("a", new byte[] { 1, 2, 3 });
            // Only the last byte differs, by one.
            File.WriteAllBytes("b", new byte[] { 1, 2, 4 });
            using (var a = File.OpenRead("a"))
            using (var b = File.OpenRead("b"))
            {
                Assert.NotEqual(СчетчикКонтрольнойСуммы.СуммированиеБайт(a), СчетчикКонтрольнойСуммы.СуммированиеБайт(b));
            }
        }

        [Fact]
        public void ПроверкаСменаЯзыка_НетТекстов_СообщаетСерверуИБерётРусский()
        {
            ЗапускСервера();
            Локализация.Перевод();

            // The test expects a fallback to ru-RU and a 1100 request naming de-DE, which the
            // server prints.
            Локализация.ПроверкаСменаЯзыка("de-DE");
            Assert.Equal("ru-RU", Локализация.Язык);
            Ждать(() => Напечатано.Contains("Нет локализации: de-DE"));

            Локализация.ПроверкаСменаЯзыка("en-US");
            Assert.Equal("en-US", Локализация.Язык);
        }

        [Fact]
        public void Распаковка_ЗаписываетИсходныеБайты()
        {
            // A repeating pattern of 100000 bytes; for example, i = 16 gives 256 % 251 = 5.
            byte[] Исходные = Enumerable.Range(0, 100000).Select(i => (byte)(i * i % 251)).ToArray();
            var Сжатые = new MemoryStream();
            using (var Поток = new DeflateStream(Сжатые, CompressionMode.Compress)) { Поток.Write(Исходные, 0, Исходные.Length); }

            Deflate.Decompress(Сжатые.ToArray(), "файл");

            Assert.Equal(Исходные, File.ReadAllBytes("файл"));
        }
    }
}
