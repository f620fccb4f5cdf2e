/*
 * Passes the payload through Deflate.Decompress and reads four-byte UIDs from the result. It then
 * asks РабочийПроцесс.ПоискНовыхUid which UIDs are new and passes those to СкачиваниеФайлов with
 * the same connection.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Launcher.Сеть
{
	class ПакетПринятиеСписокUID : ОблочкаВходящие
	{
		protected List<UInt32> СписокUID = new List<UInt32>();
		public override void Читать()
		{
			Чтение = new BinaryReader(Deflate.Decompress((MemoryStream)Чтение.BaseStream));

			// A 12-byte decompressed payload yields three UIDs.
			while (Чтение.BaseStream.Position < Чтение.BaseStream.Length)
				СписокUID.Add((UInt32)Чтение.ReadInt32());
		}

		public override bool Обработать()
		{
			var СписокНовых = РабочийПроцесс.ПоискНовыхUid(СписокUID);
			return РабочийПроцесс.СкачиваниеФайлов(СписокНовых, Соединение);
		}
	}
}
