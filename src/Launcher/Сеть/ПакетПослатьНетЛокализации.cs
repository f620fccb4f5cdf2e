/*
 * Sends a language name as a four-byte UTF-8 byte count followed by those bytes. For example,
 * "ru-RU" gives count 5 and 9 body bytes.
 */
using System;
using System.IO;
using System.Text;

namespace Launcher.Сеть
{
	class ПакетПослатьНетЛокализации : ОболочкаИсходящие
	{
		private String ЦелевойЯзык;

		public ПакетПослатьНетЛокализации(string ЦелевойЯзык)
		{
			this.ЦелевойЯзык = ЦелевойЯзык;
		}

		public override void Запись(BinaryWriter writer)
		{
			writer.Write(Encoding.UTF8.GetByteCount(ЦелевойЯзык));
			writer.Write(Encoding.UTF8.GetBytes(ЦелевойЯзык));
		}
	}
}
