/*
 * Table request with no body; only the length prefix and ID are sent.
 */
using System.IO;

namespace Launcher.Сеть
{
	class ПакетЗапросТаблицыПроверкиФайлов : ОболочкаИсходящие
	{
		public override void Запись(BinaryWriter writer)
		{
		}
	}
}
