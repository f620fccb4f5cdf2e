/*
 * Settings page whose handlers forward clicks to the localization, file check and graphics
 * settings routines.
 */
using System.Windows;
using System.Windows.Controls;

namespace Launcher
{
	public partial class НастройкиЛаунчера : Page
	{
		public НастройкиЛаунчера()
		{
			InitializeComponent();
			this.DataContext = УправлениеПривязкой.Управление(this);
		}

		void ВыбратьЯзык(object sender, RoutedEventArgs e)
		{
			// The clicked label's tooltip text is the requested language, which is checked before
			// СменаЯзыка applies it.
			Launcher.Настройки.Локализация.ПроверкаСменаЯзыка(((Label)sender).ToolTip.ToString());
			Launcher.Настройки.Локализация.СменаЯзыка();
		}

		void ПроверкаФайлов(object sender, RoutedEventArgs e)
		{
			if(РабочийПроцесс.ПроверкаФайлов())
				Launcher.Настройки.Страницы.ВыборСтраницы("Текст_Главная");
		}

		void НастройкиГрафики(object sender, RoutedEventArgs e)
		{
			РабочийПроцесс.НастройкиГрафики();
		}
	}
}
