/*
 * Base for incoming packets. Обработать skips the packet's first two bytes and has the subclass
 * parse the rest in Читать. It then runs the subclass handler, logging any handler exception and
 * returning false.
 */
using System;
using System.IO;

namespace Launcher.Сеть
{
	public abstract class ОблочкаВходящие
	{
		public СетевойИнтерфейс Соединение { get; set; }
		public BinaryReader Чтение { get; set; }

		public bool Обработать(СетевойИнтерфейс _Соединение, byte[] Пакет)
		{
			Соединение = _Соединение;
			using (Чтение = new BinaryReader(new MemoryStream(Пакет, 2, Пакет.Length - 2)))
			{
				Читать();
			}
			try
			{
				return Обработать();
			}
			catch (Exception ex)
			{
				Лог.Ошибки("Ошибка обработки пакета: {0}", ex);
			}
			return false;
		}


		public abstract void Читать();

		public abstract bool Обработать();
	}
}
