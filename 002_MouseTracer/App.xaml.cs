using System.Windows;

namespace MouseTracer
{
    public partial class App : Application
    {
    }
}
