using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Threading;

using MouseTracer.Etc_1.Monitor;
using MouseTracer.Data;

namespace MouseTracer.Etc_1.AtCursor_Coordi
{
    public class AtCursor_Setting
    {
        // 배경
        public static double _AtCursor_Distance_X = -30;
        public static double _AtCursor_Distance_Y = 30;

        public static double _Background_Width = 80;
        public static double _Background_Height = 60;
        public static Color _Background_Color = Colors.White;
        public static double _Background_Transparency = 0.5;

        // 텍스트       
        public static readonly double _Ori_Text_Size = 16;
        public static double _Text_Size = _Ori_Text_Size;
        public static Color _Text_Color = Colors.Black;
        public static FontFamily _Text_FontFamily = new FontFamily("맑은고딕");
        public static FontWeight _Text_FontBold = FontWeights.Regular;             
        public static FontStyle _Text_FontItalic = FontStyles.Normal;

        public static readonly double _Text_X_Offset = 14;
        public static readonly double _Text_Y_Offset = 14;

        public static double _TextX_Location_1X = 10;
        public static double _TextX_Location_2X = 30;
        public static double _TextX_Location_1Y = 10;
        public static double _TextX_Location_2Y = 10;

        public static double _TextY_Location_1X = 10;
        public static double _TextY_Location_2X = 30;
        public static double _TextY_Location_1Y = 30;
        public static double _TextY_Location_2Y = 30;
    }

    public partial class wndAtCursor_Coordi : Window
    {        
        public Thread _Thread_Location;

        public event EventHandler _DPI_Changed_Event;
        
        public wndAtCursor_Coordi()
        {
            InitializeComponent();

            Monitor_Info.Get_CurrMotitor_Info();
            Set_InitialProperty_OfWindow();

            Set_InitialAttribute_OfTextblock();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 자동감지 상태에 있을 때, 확대비율 변화를 감지한다.
            // 자동감지 상태가 아니면 사용자가 지정한(=프로그램 설정값) 확대비율을 사용해야 하므로 감지하지 않는다.
            if (Program_Settings._Is_CurrMonitor_AutoZoomFactor == true)
            {
                Monitor_Info.Get_ScalingFactor(Monitor_Info.Get_WindowHandle(this));
            }

            _Thread_Location = new Thread(Update_Location);
            _Thread_Location.Start();
        }
        public void Modify_HaloWindow_Property()
        {
        }

        public void Modify_HaloFigureAttribute()
        {
        }  
        
        public void Update_Location()
        {
            // 다른 쓰레드에서 UI를 제어할 수 있도록 한다.
            this.Dispatcher.BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                // 커서 옆에 좌표 위치
                tbTextX_Location_2.Text = Curr_State._Curr_Mouse_Coordi_X.ToString();
                tbTextY_Location_2.Text = Curr_State._Curr_Mouse_Coordi_Y.ToString();

                // 모니터 DPI에 따라서 Window의 위치가 틀어지지 않도록, Magnification을 적용해준다.
                this.Left = (Curr_State._Curr_Mouse_Coordi_X / Monitor_Info._CurrMonitor_ZoomFactor) + AtCursor_Setting._AtCursor_Distance_X;
                this.Top = (Curr_State._Curr_Mouse_Coordi_Y / Monitor_Info._CurrMonitor_ZoomFactor) + AtCursor_Setting._AtCursor_Distance_Y;
            }));
        }

        public void Exit_Thread()
        {
            try
            {
                if (_Thread_Location != null)
                {
                    _Thread_Location.Join();
                    _Thread_Location = null;
                }
            }
            catch (ThreadAbortException)
            {

            }
        }

        protected override void OnDpiChanged(DpiScale oldDpi, DpiScale newDpi)
        {
            // 자동감지 상태에 있을 때, 확대비율 변화를 감지한다.
            // 자동감지 상태가 아니면 사용자가 지정한(=프로그램 설정값) 확대비율을 사용해야 하므로 감지하지 않는다.
            if (Program_Settings._Is_CurrMonitor_AutoZoomFactor == true)
            {
                Monitor_Info.Get_ScalingFactor(Monitor_Info.Get_WindowHandle(this));
            }

            if (_DPI_Changed_Event != null)
            {
                _DPI_Changed_Event(this, new EventArgs());
            }
        }

        private void Set_InitialProperty_OfWindow()
        {
            this.WindowStyle = WindowStyle.None;
            this.AllowsTransparency = true;
            this.ShowInTaskbar = false;
        }

        public void Set_InitialAttribute_OfTextblock()
        {
            this.Width = AtCursor_Setting._Background_Width;
            this.Height = AtCursor_Setting._Background_Height;
            borderBackground.Background = new SolidColorBrush(AtCursor_Setting._Background_Color);
            borderBackground.Opacity = AtCursor_Setting._Background_Transparency;

            foreach (TextBlock tb in new TextBlock[] { tbTextX_Location_1, tbTextX_Location_2, tbTextY_Location_1, tbTextY_Location_2 })
            {
                tb.FontSize = AtCursor_Setting._Text_Size;
                tb.Foreground = new SolidColorBrush(AtCursor_Setting._Text_Color);
                tb.FontFamily = AtCursor_Setting._Text_FontFamily;
                tb.FontWeight = AtCursor_Setting._Text_FontBold;
                tb.FontStyle = AtCursor_Setting._Text_FontItalic;
            }

            tbTextX_Location_1.Margin = new Thickness(AtCursor_Setting._TextX_Location_1X, AtCursor_Setting._TextX_Location_1Y, 0, 0);
            tbTextX_Location_2.Margin = new Thickness(AtCursor_Setting._TextX_Location_2X, AtCursor_Setting._TextX_Location_2Y, 0, 0);
            tbTextY_Location_1.Margin = new Thickness(AtCursor_Setting._TextY_Location_1X, AtCursor_Setting._TextY_Location_1Y, 0, 0);
            tbTextY_Location_2.Margin = new Thickness(AtCursor_Setting._TextY_Location_2X, AtCursor_Setting._TextY_Location_2Y, 0, 0);
        }
    }
}
