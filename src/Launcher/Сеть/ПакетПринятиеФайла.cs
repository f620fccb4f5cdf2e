/*
 * Reads one file from a payload that is not decompressed: a UID, a length-prefixed UTF-8 path,
 * then all remaining bytes as the file content, which are passed to РабочийПроцесс.УстановкаФайла.
 */
using System;
using System.Text;

namespace Launcher.Сеть
{
	class ПакетПринятиеФайла : ОблочкаВходящие
	{
		protected UInt32 Uid { get; set; }
		protected String ИмяПуть { get; set; }
		protected Byte[] Файл { get; set; }

		public override void Читать()
		{
			Uid = (UInt32)Чтение.ReadInt32();
			// UID 0 carries no path or content; Обработать then returns true without passing
			// anything on.
			if(Uid == 0)
			{
				return;
			}
			var ДлинаПути = Чтение.ReadInt32();
			ИмяПуть = Encoding.UTF8.GetString(Чтение.ReadBytes(ДлинаПути));
			Файл = Чтение.ReadBytes((int)(Чтение.BaseStream.Length - Чтение.BaseStream.Position));
		}

		public override bool Обработать()
		{
			if(Uid == 0)
				return true;
			return РабочийПроцесс.УстановкаФайла(Uid, ИмяПуть, Файл);
		}
	}
}
