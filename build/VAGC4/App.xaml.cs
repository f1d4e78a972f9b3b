using System.Windows;

namespace WPFApp
{
    public partial class App : Application
    {
    }
}
