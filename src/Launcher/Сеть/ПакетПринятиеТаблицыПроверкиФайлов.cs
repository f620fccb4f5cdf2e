/*
 * Decompresses a table of file entries and passes it to РабочийПроцесс.ПроверкаКонтрольныхСумм
 * with the receiving connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Launcher.Сеть
{
	class ПакетПринятиеТаблицыПроверкиФайлов : ОблочкаВходящие
	{
		protected List<ФайлОбновления> Таблица { get; set; }

		public override void Читать()
		{
			Таблица = new List<ФайлОбновления>();

			Чтение = new BinaryReader(Deflate.Decompress((MemoryStream)Чтение.BaseStream));

			while (Чтение.BaseStream.Position < Чтение.BaseStream.Length)
			{
				// Each entry is a four-byte UID, a four-byte path length, the UTF-8 path and a
				// four-byte checksum. For example, a 7-byte path makes a 19-byte entry.
				var строка = new ФайлОбновления();

				строка.uid = (UInt32)Чтение.ReadInt32();

				var ДлинаПути = Чтение.ReadInt32();
				строка.ИмяПуть = Encoding.UTF8.GetString(Чтение.ReadBytes(ДлинаПути));
				строка.КонтрольнаяСумма = (UInt32)Чтение.ReadInt32();
				Таблица.Add(строка);
			}
		}

		public override bool Обработать()
		{
			return РабочийПроцесс.ПроверкаКонтрольныхСумм(Таблица, Соединение);
		}
	}
}
