/*
 * Base for outgoing packets. Послать looks up the packet ID by runtime type in Пакеты.Исходящие.
 * It builds the bytes once under WriteLock and caches them in Datas, so later sends reuse them.
 * Then it hands the bytes to СетевойИнтерфейс.ПослатьПакет.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Launcher.Сеть
{
	public abstract class ОболочкаИсходящие
	{
		protected byte[] Datas;
		protected object WriteLock = new object();

		public bool Послать(СетевойИнтерфейс Соединение)
		{
			if (!Пакеты.Исходящие.ContainsKey(GetType()))
			{
				Лог.Ошибки("Не удается определить ID пакета для посылания, тип пакета: {0}", GetType().Name);
				return false;
			}

			lock (WriteLock)
			{
				if (Datas == null)
				{
					try
					{
						using (MemoryStream ms = new MemoryStream())
						{
							using (BinaryWriter writer = new BinaryWriter(ms, new UTF8Encoding()))
							{
								// A four-byte placeholder is written first and overwritten below
								// with the length of everything after it. For example, a 12-byte
								// packet gets the prefix 8.
								writer.Write(0);
								writer.Write(Пакеты.Исходящие[GetType()]);
								Запись(writer);
							}
							Datas = ms.ToArray();
							BitConverter.GetBytes(Datas.Length - 4).CopyTo(Datas, 0);
						}
					}
					catch (Exception ex)
					{
						Лог.Ошибки("Ошибка при попытке формирования пакета тип пакета: {0} {1}", GetType(), ex);
						return false;
					}
				}
			}
			Лог.Информация("Пакет почти послан: ID {0}", Пакеты.Исходящие[GetType()]);
			return Соединение.ПослатьПакет(Datas);
		}

		public abstract void Запись(BinaryWriter writer);
	}
}
