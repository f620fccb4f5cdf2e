/*
 * Computes a file checksum: the file length plus every byte, with all arithmetic wrapping modulo
 * 2^32. Deflate unpacks raw deflate data in one of two ways: into a file through a 10 MB frame, or
 * into a memory stream, reporting progress through СетевойИнтерфейс's static counters.
 */
using System;
using System.IO;
using System.Windows;

namespace Launcher
{
    /// <summary>
    /// Счетчик целостности файлов
    /// Альтернативный вариант CRC
    /// </summary>
    class СчетчикКонтрольнойСуммы
    {
        /// <summary>
        /// Счетчик Контрольной суммы
        /// Построен на суммировании байтов (uint) с переполнением
        /// </summary>
        /// <param name="ФайлЧтение">Входящий поток файла</param>
        /// <returns></returns>
        public static uint СуммированиеБайт(FileStream ФайлЧтение)
        {
            // Starts from the file length cut to 32 bits. For example, a 3-byte file holding 01 02
            // 03 gives 3 + 6 = 9.
            UInt32 ВыходнаяСумма = (UInt32)ФайлЧтение.Length;  // +размер файла

            // A 10,485,760-byte buffer reused for every read.
            byte[] data = new byte[1024 * 10240];
            int size = 0;
            while ((size = ФайлЧтение.Read(data, 0, data.Length)) != 0)
            {
                for (Int32 SummOffset = 0; SummOffset < size; SummOffset++)
                {
                    // Unchecked uint addition, so a sum past 4,294,967,295 wraps around silently.
                    ВыходнаяСумма += data[SummOffset];
                }
            }

            return ВыходнаяСумма;
        }
    }

    class Deflate
    {
        //2014-01-02 - добавлена поддержка распаковки кадрами для поддержки файлов более 2Гб
        public static void Decompress(byte[] Файл, String ИмяПуть)
        {
            // FileMode.Create truncates any existing file.
            using (FileStream ФайлРезультат = File.Open(ИмяПуть, FileMode.Create))
            {
                MemoryStream ВходнойПоток = new MemoryStream(Файл);
                // DeflateStream expects raw deflate data with no zlib or gzip header.
                using (System.IO.Compression.DeflateStream ПотокРаспаковки = new System.IO.Compression.DeflateStream(ВходнойПоток, System.IO.Compression.CompressionMode.Decompress))
                {
                    byte[] КадрРаспаковки = new byte[1024 * 10240];
                    while (ВходнойПоток.Position < ВходнойПоток.Length)
                    {
                        int ДлинаРаспакованогоБлока = ПотокРаспаковки.Read(КадрРаспаковки, 0, КадрРаспаковки.Length);
                        // Writes only the bytes produced by this Read call.
                        ФайлРезультат.Write(КадрРаспаковки, 0, ДлинаРаспакованогоБлока);
                    }
                }
            }
        }
        /// <summary>
        /// Распаковка буфера в памяти
        /// </summary>
        /// <param name="ВходнойПоток"></param>
        /// <returns></returns>
        public static MemoryStream Decompress(MemoryStream ВходнойПоток)
        {
            MemoryStream ВыходнойПоток = new MemoryStream();
            using (System.IO.Compression.DeflateStream ПотокРаспаковки = new System.IO.Compression.DeflateStream(ВходнойПоток, System.IO.Compression.CompressionMode.Decompress))
            {
                byte[] КадрРаспаковки = new byte[1024 * 1024];
                // Progress is counted in compressed bytes consumed, not in output bytes.
                СетевойИнтерфейс.СчетчикИнтерфейсМаксимум = (int)ВходнойПоток.Length;
                СетевойИнтерфейс.СчетчикИнтерфейсТекущий = (int)ВходнойПоток.Position;

                while (ВходнойПоток.Position < ВходнойПоток.Length)
                {
                    int ДлинаРаспакованогоБлока = ПотокРаспаковки.Read(КадрРаспаковки, 0, КадрРаспаковки.Length);
                    ВыходнойПоток.Write(КадрРаспаковки, 0, ДлинаРаспакованогоБлока);
                    СетевойИнтерфейс.СчетчикИнтерфейсТекущий = (int)ВходнойПоток.Position;
                }
            }
            // Rewinds the stream so the caller reads it from the start.
            ВыходнойПоток.Position = 0;
            return ВыходнойПоток;
        }
    }
}
