/*
 * Holds launcher-wide settings and loads and saves them as key:value lines in
 * Launcher/Launcher.ini, a path relative to the working directory. Загрузка fills static fields on
 * РабочийПроцесс and Локализация. It falls back to a default for each key when the file, the key
 * or its value cannot be read. Сохранение writes the same four keys back in the format Парсинг
 * reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Net.Sockets;
using System.Windows;

namespace Launcher.Настройки
{
	class Общее
	{
		public  static bool Дебаг = false;
		private const string файл_настроек = "Launcher/Launcher.ini";//файл хранения настроек.

		
		/// <summary>
		/// Launch command lines keyed by culture name.
		/// </summary>
		static public Dictionary<string, string> СтрокиЗапуска = new Dictionary<string, string>
		{
			{ "ru-RU" , "SFrame.exe /auth_ip:game-server.example /auth_port:4500 /use_nprotect:0 /locale:Windows-1251 /country:US /use_nprotect:0 /cash /commercial_shop /layout_dir:6 /layout_auto:0 /cash_url_w:708 /cash_url_h:631 /help_url_w:900 /help_url_h:670 " },
			{ "en-US" , "SFrame.exe /auth_ip:game-server.example /auth_port:4500 /use_nprotect:0 /locale:Windows-1251 /country:US /use_nprotect:0 /cash /commercial_shop /layout_dir:6 /layout_auto:0 /cash_url_w:708 /cash_url_h:631 /help_url_w:900 /help_url_h:670 " },
			{ "sr-Sr" , "SFrame.exe /auth_ip:game-server.example /auth_port:4500 /use_nprotect:0 /locale:Windows-1251 /country:US /use_nprotect:0 /cash /commercial_shop /layout_dir:6 /layout_auto:0 /cash_url_w:708 /cash_url_h:631 /help_url_w:900 /help_url_h:670 " }
		};
		static public string hostname = "game-server.example";
		static public int port = 4600;
		/// <summary>
		/// One shared Random instance for the launcher.
		/// </summary>
		static public Random рандом = new Random();

		/// <summary>
		/// Загрузка настроек лаунчера
		/// </summary>
		static internal void Загрузка()
		{
			//Парсинг файла настроек.
			Dictionary<string, string> Значения;
			// Any failure to read the file leaves an empty dictionary, so every setting below
			// takes its default: version 0, checksum checking on, system language and launcher
			// kept open.
			try
			{ Значения = Парсинг(File.ReadAllLines(файл_настроек)); }
			catch { Значения = new Dictionary<string, string>(); }

			//Версия файлов////////////////////////////
			if(Значения.ContainsKey("Версия"))
			{
				try { РабочийПроцесс.ВерсияФайлов = UInt32.Parse(Значения["Версия"]); }
				catch { РабочийПроцесс.ВерсияФайлов = 0; }
			} else
				РабочийПроцесс.ВерсияФайлов = 0;

			//Проверка целостности файлов
			if(Значения.ContainsKey("ПроверкаКонтрольныхСуммФайлов"))
			{
				try { РабочийПроцесс.ПроверкаКонтрольныхСуммФайлов = Boolean.Parse(Значения["ПроверкаКонтрольныхСуммФайлов"]); }
				catch { РабочийПроцесс.ПроверкаКонтрольныхСуммФайлов = true; }
			} else
				РабочийПроцесс.ПроверкаКонтрольныхСуммФайлов = true;

			//Установка локализции
			//Определяем локализацию по установленой в системе
			if(Значения.ContainsKey("Язык"))
				Локализация.Язык = Значения["Язык"];
			else
				Локализация.Язык = Локализация.ОпределениеЯзыка();

			//Закрытие лаунчера после запуска игры
			if (Значения.ContainsKey("ЗакрытьЛаунчерПослеЗапускаИгры"))
			{
				try { РабочийПроцесс.ЗакрытиеЛаунчераПослеЗапуска = Boolean.Parse(Значения["ЗакрытьЛаунчерПослеЗапускаИгры"]); }
				catch { РабочийПроцесс.ЗакрытиеЛаунчераПослеЗапуска = false; }
			}
			else
				РабочийПроцесс.ЗакрытиеЛаунчераПослеЗапуска = false;

			
		}

		/// <summary>
		/// Сохранение текущих настроек лаунчера
		/// </summary>
		static internal void Сохранение()
		{
			StringBuilder cout = new StringBuilder();
			// Booleans are written through ToString as True or False, which Boolean.Parse accepts
			// on the next load, so a save and load keeps each value.
			cout.AppendFormat("Версия:{0}\r\n", РабочийПроцесс.ВерсияФайлов);
			cout.AppendFormat("ПроверкаКонтрольныхСуммФайлов:{0}\r\n", РабочийПроцесс.ПроверкаКонтрольныхСуммФайлов);
			cout.AppendFormat("Язык:{0}\r\n", Локализация.Язык);
			cout.AppendFormat("ЗакрытьЛаунчерПослеЗапускаИгры:{0}\r\n", РабочийПроцесс.ЗакрытиеЛаунчераПослеЗапуска);
			try
			{
				// The directory is created first because WriteAllText does not create missing
				// folders.
				if (!Directory.Exists("Launcher")) { Directory.CreateDirectory("Launcher"); }
				File.WriteAllText(файл_настроек, cout.ToString());
			}
			catch (Exception ex) { Лог.Ошибки("Ошибка при сохранении файла настроек: {0}", ex); }
		}

		//Парсинг параметров настроек в словарь пар//////////////////////////////////////
		static Dictionary<string, string> Парсинг(string[] Строки)
		{
			// The key is everything before the first colon and the value is the rest of the line.
			// For example, "Язык:ru-RU" gives key Язык and value ru-RU, and a value may itself
			// contain colons.
			Regex re = new Regex(@"(?<k>[^:]*):(?<v>.*)");
			var Значения = new Dictionary<string, string>();
			foreach (var текст in Строки)
			{
				if(текст.Length == 0)
					continue;
				var rm = re.Match(текст);
				// When a key repeats, the first occurrence wins and later lines are ignored.
				if (!Значения.ContainsKey(rm.Groups["k"].Value))
					Значения.Add(rm.Groups["k"].Value, rm.Groups["v"].Value);
			}
			return Значения;
		}
	}
}
