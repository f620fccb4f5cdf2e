/*
 * Requests several files with a four-byte count followed by four bytes per UID, so three UIDs give
 * a 16-byte body.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Launcher.Сеть
{
	class ПакетЗапросФайлов : ОболочкаИсходящие
	{
		private List<UInt32> СписокUID;

		public ПакетЗапросФайлов(List<UInt32> СписокUID)
		{
			this.СписокUID = СписокUID;
		}

		public override void Запись(BinaryWriter writer)
		{
			writer.Write(СписокUID.Count);
			foreach (var uid in СписокUID)
				writer.Write(uid);
		}
	}
}
