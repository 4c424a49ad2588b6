using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using MouseTracer.Adv;
using MouseTracer.Data;
using MouseTracer.Etc_1.AtCursor_Coordi;
using MouseTracer.Etc_1.Monitor;

namespace MouseTracer
{
    public partial class MainWindow : Window
    {
        public Program_Setting_IO __ProgramSettings_IO = new Program_Setting_IO();
        public wndAtCursor_Coordi _Wnd_AtCursor;

        private DispatcherTimer _Timer_Coordi = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(15) };

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out System.Drawing.Point pt);

        public MainWindow()
        {
            InitializeComponent();

            // 폴더/파일, 일반 설정, 옵션 설정
            __ProgramSettings_IO.Process_FolderFile(this);
            __ProgramSettings_IO.Check_Version_OfProgramSettingFile();
            __ProgramSettings_IO.Load_ProgramSettings_FromFile();
            __ProgramSettings_IO.Check_Version_OfOptionMenuSettingFile();
            __ProgramSettings_IO.Load_OptionMenuSettings_FromFile(this);

            // 커서 옆 좌표 창
            _Wnd_AtCursor = new wndAtCursor_Coordi();
            _Wnd_AtCursor.Topmost = true;
            _Wnd_AtCursor._DPI_Changed_Event += (s, e) => Show_ZoomFactor();
            _Wnd_AtCursor.Show();

            // 설정값을 컨트롤에 표시한다.
            rbDisplay_AtCursor.IsChecked = Curr_State._Display_Method == DisplayMethod.Display_AtCursor;
            rbDisplay_MainWindow.IsChecked = Curr_State._Display_Method == DisplayMethod.Display_MainWindow;
            cbAuto_ZoomFactor.IsChecked = Program_Settings._Is_CurrMonitor_AutoZoomFactor;
            Show_ZoomFactor();

            _Timer_Coordi.Tick += Timer_Coordi_Tick;
            _Timer_Coordi.Start();

            Show_AdsBanner();
        }

        // 마우스 좌표를 읽어서 표시한다.
        private void Timer_Coordi_Tick(object sender, EventArgs e)
        {
            System.Drawing.Point pt;
            GetCursorPos(out pt);
            Curr_State._Curr_Mouse_Coordi_X = Curr_State._Curr_Mouse_Coordi_X_Int = pt.X;
            Curr_State._Curr_Mouse_Coordi_Y = Curr_State._Curr_Mouse_Coordi_Y_Int = pt.Y;

            if (Curr_State._Display_Method == DisplayMethod.Display_MainWindow)
            {
                tbMouse_X.Text = Curr_State._Curr_Mouse_Coordi_X_Int.ToString();
                tbMouse_Y.Text = Curr_State._Curr_Mouse_Coordi_Y_Int.ToString();
            }
            else
            {
                _Wnd_AtCursor.Update_Location();
            }
        }

        private void RbDisplay_Method_Checked(object sender, RoutedEventArgs e)
        {
            Curr_State._Display_Method = rbDisplay_AtCursor.IsChecked == true ? DisplayMethod.Display_AtCursor : DisplayMethod.Display_MainWindow;
            _Wnd_AtCursor.Visibility = rbDisplay_AtCursor.IsChecked == true ? Visibility.Visible : Visibility.Hidden;
        }

        private void CbAuto_ZoomFactor_Changed(object sender, RoutedEventArgs e)
        {
            Program_Settings._Is_CurrMonitor_AutoZoomFactor = cbAuto_ZoomFactor.IsChecked == true;
            txtZoomFactor.IsEnabled = !Program_Settings._Is_CurrMonitor_AutoZoomFactor;
            if (Program_Settings._Is_CurrMonitor_AutoZoomFactor == true)
            {
                Monitor_Info.Get_ScalingFactor(Monitor_Info.Get_WindowHandle(_Wnd_AtCursor));
                Show_ZoomFactor();
            }
        }

        // 사용자 입력 확대배율(%)
        private void TxtZoomFactor_TextChanged(object sender, TextChangedEventArgs e)
        {
            float percent;
            if (float.TryParse(txtZoomFactor.Text, out percent) && percent > 0)
            {
                Monitor_Info._CurrMonitor_ZoomFactor = percent / 100f;
            }
        }

        private void Show_ZoomFactor()
        {
            txtZoomFactor.Text = (Monitor_Info._CurrMonitor_ZoomFactor * 100).ToString();
        }

        private void BtOption_Click(object sender, RoutedEventArgs e)
        {
            new wndOptionEdit_AtCursor(this) { Owner = this }.ShowDialog();
        }

        // 광고 정보를 받아서 배너를 표시한다.
        private async void Show_AdsBanner()
        {
            if (await new Ads_Banner().GetAdsInfo() == true)
            {
                imgAds.Source = new BitmapImage(new Uri(Program_Settings._AdsUrl));
            }
        }

        private void ImgAds_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(new ProcessStartInfo(Program_Settings._ShopLink) { UseShellExecute = true });
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            _Timer_Coordi.Stop();
            __ProgramSettings_IO.Save_ProgramSettings_ToFile();
            _Wnd_AtCursor.Exit_Thread();
        }
    }
}
