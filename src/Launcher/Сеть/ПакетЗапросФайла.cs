/*
 * Requests one file; the body is the UID as four bytes.
 */
using System.IO;

namespace Launcher.Сеть
{
	class ПакетЗапросФайла : ОболочкаИсходящие
	{
		private uint Uid;

		public ПакетЗапросФайла(uint Uid)
		{
			this.Uid = Uid;
		}

		public override void Запись(BinaryWriter writer)
		{
			writer.Write(Uid);
		}
	}
}
