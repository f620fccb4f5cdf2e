/*
 * Main launcher page that polls shared progress state and lets the user start the game. Its
 * constructor binds the data context and starts a dispatcher timer. Every 200 ms the timer copies
 * the status string and two counter pairs from РабочийПроцесс and СетевойИнтерфейс into the status
 * label and the two progress bars.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Launcher
{
	public partial class ГлавнаяСтраница : Page
	{
		public ГлавнаяСтраница()
		{
			InitializeComponent();
			this.DataContext = УправлениеПривязкой.Управление(this);
			ЗапускТаймера();
		}

		void ЗапускТаймера()
		{
			var timer = new DispatcherTimer();
			timer.Tick += delegate(Object sender, EventArgs e)
			{
				try
				{
					if (РабочийПроцесс.СтрокаСостояния != null)
						СтрокаСостояния.Content = Launcher.Настройки.Локализация.ТекущаяЛокализация[РабочийПроцесс.СтрокаСостояния];
					// A bar is hidden whenever its maximum equals its current count. This covers
					// both the idle state (0 and 0) and the finished state (for example 10 of 10).
					if (РабочийПроцесс.СчетчикФайловМаксимум == РабочийПроцесс.СчетчикФайловТекущий)
						Прогресс1.Visibility = Visibility.Hidden;
					else
					{
						Прогресс1.Visibility = Visibility.Visible;
						Прогресс1.Maximum = РабочийПроцесс.СчетчикФайловМаксимум;
						Прогресс1.Value = РабочийПроцесс.СчетчикФайловТекущий;
					}
					if (СетевойИнтерфейс.СчетчикИнтерфейсМаксимум == СетевойИнтерфейс.СчетчикИнтерфейсТекущий)
						Прогресс2.Visibility = Visibility.Hidden;
					else
					{
						Прогресс2.Visibility = Visibility.Visible;
						Прогресс2.Maximum = СетевойИнтерфейс.СчетчикИнтерфейсМаксимум;
						Прогресс2.Value = СетевойИнтерфейс.СчетчикИнтерфейсТекущий;
					}
				}
				catch (Exception ex)
				{
					Лог.Ошибки("Ошибка при отображении полосы прогресса и строки состояния: {0}", ex);
				}
			};
			timer.Interval = new TimeSpan(0, 0, 0, 0, 200);
			timer.Start();
		}

		void Играть(object sender, MouseButtonEventArgs e)
		{
			РабочийПроцесс.ЗапускИгры();
		}
	}
}
