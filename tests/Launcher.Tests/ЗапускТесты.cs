/*
 * Checks that the launcher starts the game and the graphics settings program, and that lexname
 * swaps in Launcher.exe.new, by placing copies of the Game.exe stub under the expected names in
 * the temporary game folder; each started stub appends its file name and arguments as one line to
 * Game.txt, and ЗапускЗаглушки polls that file.
 */
using System.Diagnostics;
using System.IO;
using Launcher.Настройки;
using Xunit;

namespace Launcher.Tests
{
    public class ЗапускТесты : ПапкаИгры
    {
        /// <summary>
        /// Строка, которую записала запущенная заглушка игры
        /// </summary>
        private static string ЗапускЗаглушки()
        {
            // Waits for the line break the stub writes last, not just for the file, so a whole
            // line is read.
            Ждать(() => File.Exists("Game.txt") && File.ReadAllText("Game.txt").EndsWith("\n"));
            // Trim also drops the space the stub leaves after its name when there are no
            // arguments, as for RappelzConfig.exe.
            return File.ReadAllText("Game.txt").Trim();
        }

        [Fact]
        public void ЗапускИгры_КопируетСтрокиЯзыкаИЗапускаетИгру()
        {
            File.Copy(Path.Combine(Сборки, "Game.exe"), "RappelzSytatia.exe");
            File.WriteAllText("Launcher/en-US", "строки en-US");
            File.WriteAllText(@"Resource\sdXwe'vmvdeHga$", "строки ru-RU");
            Локализация.Язык = "en-US";
            РабочийПроцесс.ЗакрытиеЛаунчераПослеЗапуска = false;

            РабочийПроцесс.ЗапускИгры();

            Assert.Equal("строки en-US", File.ReadAllText(@"Resource\sdXwe'vmvdeHga$"));
            Assert.Equal("RappelzSytatia.exe " + Общее.СтрокиЗапуска["en-US"].Trim(), ЗапускЗаглушки());
        }

        [Fact]
        public void НастройкиГрафики_ЗапускаетRappelzConfig()
        {
            File.Copy(Path.Combine(Сборки, "Game.exe"), "RappelzConfig.exe");

            РабочийПроцесс.НастройкиГрафики();

            Assert.Equal("RappelzConfig.exe", ЗапускЗаглушки());
        }

        [Fact]
        public void Lexname_ЗаменяетLauncherНовымИЗапускаетЕго()
        {
            File.WriteAllText("Launcher.exe", "старый лаунчер");
            File.Copy(Path.Combine(Сборки, "Game.exe"), "Launcher.exe.new");
            File.Copy(Path.Combine(Сборки, "lexname.exe"), "lexname.exe");

            Process.Start("lexname.exe");

            // lexname deletes Launcher.exe.new before it starts Launcher.exe, so once the stub has
            // written its line, both steps checked below are done.
            Assert.Equal("Launcher.exe", ЗапускЗаглушки());
            Assert.Equal(File.ReadAllBytes(Path.Combine(Сборки, "Game.exe")), File.ReadAllBytes("Launcher.exe"));
            Assert.False(File.Exists("Launcher.exe.new"));
        }
    }
}
