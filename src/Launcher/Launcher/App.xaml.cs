using System.Windows;

namespace Launcher
{
    public partial class App : Application
    {
    }
}
