/*
 * Picks one random .jpg from the Launcher\img folder under the current directory, searching
 * subfolders too, and sets it as the window background. Any failure, including a missing folder,
 * leaves the default background.
 */
using System;
using System.Windows;

namespace Launcher
{
    public partial class MainWindow
    {
        /// <summary>
        /// Показ картинок на фон
        /// </summary>
        private void ИзображениеНаФон()
        {
            try
            {
                String[] Картинки = System.IO.Directory.GetFiles(System.IO.Directory.GetCurrentDirectory() + "\\Launcher\\img", "*.jpg", System.IO.SearchOption.AllDirectories);
                // With no pictures the background stays as it is. Otherwise Next(0, Length) gives
                // an index from 0 to Length-1, for example 0 to 4 for five files.
                if (Картинки.Length == 0) return;
                //Случайная
                System.Windows.Media.Imaging.BitmapImage bi = new System.Windows.Media.Imaging.BitmapImage(new Uri(Картинки[Настройки.Общее.рандом.Next(0, Картинки.Length)]));
                this.Background = new System.Windows.Media.ImageBrush(bi);
            }
            catch { }
        }
    }
}
