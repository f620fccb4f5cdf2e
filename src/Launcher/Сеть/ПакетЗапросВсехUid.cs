/*
 * Request with an empty body, so the packet holds only the length prefix and ID.
 */
using System.IO;

namespace Launcher.Сеть
{
	class ПакетЗапросВсехUid : ОболочкаИсходящие
	{
		public override void Запись(BinaryWriter writer)
		{
		}
	}
}
