using System.Net.NetworkInformation;

using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Media;

using MouseTracer.Etc_1.AtCursor_Coordi;

namespace MouseTracer.Data
{
    public enum DisplayMethod
    {
        Display_MainWindow,
        Display_AtCursor,
    };

    public class Curr_State
    {
        public static double _Curr_Mouse_Coordi_X;
        public static double _Curr_Mouse_Coordi_Y;        
        public static int _Curr_Mouse_Coordi_X_Int;
        public static int _Curr_Mouse_Coordi_Y_Int;
        
        public static System.Windows.Media.Color _Color_atCursor;

        public static DisplayMethod _Display_Method;
    }
}
