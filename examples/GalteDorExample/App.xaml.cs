using System.Windows;

namespace GalteDorExample
{
    public partial class App : Application
    {
    }
}
