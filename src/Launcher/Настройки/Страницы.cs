/*
 * Hosts the launcher's pages in one Frame. ИнициализацияСтраниц creates each page once, stores it
 * under its button key and shows the main page. ВыборСтраницы later swaps the frame's content to a
 * stored page, so each page keeps its state between switches.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows;

namespace Launcher.Настройки
{
	class Страницы
	{
		private static Frame Область { get; set; }//Область в которую будут вставляться страницы
		public static Dictionary<string, Object> СписокСтраниц { get; set; }//Название кнопки и страница для выбора

		public static void ИнициализацияСтраниц(Frame Обл)
		{
			try
			{
				Область = Обл;
				СписокСтраниц = new Dictionary<string, Object>();
				СписокСтраниц.Add("Текст_Главная", new ГлавнаяСтраница());
				СписокСтраниц.Add("Текст_Настроки", new НастройкиЛаунчера());
				ВыборСтраницы("Текст_Главная");
			}
			catch (Exception e)
			{
				MessageBox.Show("Возникла непредвиденная ошибка\nНам очень жаль", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
				Лог.Ошибки("Ошибка при инициализации страниц- > {0}", e);
			}
		}

		internal static void ВыборСтраницы(string ИмяКнопки)
		{
			// ИнициализацияСтраниц must have run before this; an unknown key leaves the current
			// page shown.
			if (СписокСтраниц.ContainsKey(ИмяКнопки))
				Область.Content = СписокСтраниц[ИмяКнопки];
		}
	}
}
