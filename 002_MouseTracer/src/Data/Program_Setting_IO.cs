using System;
using System.IO;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;


using MouseTracer.Etc_1.AtCursor_Coordi;
using MouseTracer.Etc_1.Monitor;
using MouseTracer.Adv;

namespace MouseTracer.Data
{
    public class Program_Settings
    {
        public static string Basic_DataFolder_Path;

        // 일반 설정
        public static string ProgramSettings_PathFilename = @"C:\ProgramData\DralaTra\MouseTracer\Program_Settings.txt";
        public static string OptionSettings_PathFilename = @"C:\ProgramData\DralaTra\MouseTracer\Option_Settings.txt";

        // 화면(디스플레이) 확대배율
        public static bool _Is_CurrMonitor_AutoZoomFactor = true;

        // 광고
        public static string _AdsUrl = "";
        public static string _ShopLink = "";
    }

    public class Program_Setting_IO
    {                
        // 기본 폴더/파일 경로 세팅
        public void Process_FolderFile(MainWindow main_window)
        {
            // Basic Data Folder(%APPDATA%\MouseTracer)를 정한다.
            Determine_BasicDataFolder_Path();

            // Basic Data Folder을 생성한다.
            Create_OneFolder(Program_Settings.Basic_DataFolder_Path);
                        
            // Basic Data Folder 안에 존재하는 파일 경로를 설정한다.
            Determine_EtcFolderFile_Path(main_window);
        }

        // 폴더 및 파일 정리하기
        public void Determine_EtcFolderFile_Path(MainWindow main_window)
        {
            // 일반 설정 파일            
            Program_Settings.ProgramSettings_PathFilename = Program_Settings.Basic_DataFolder_Path + @"\Program_Settings.txt";

            // 옵션 파일들
            Program_Settings.OptionSettings_PathFilename = Program_Settings.Basic_DataFolder_Path + @"\Option_Settings.txt";
        }

        // 폴더 생성
        public void Create_OneFolder(string creating_folder_path)
        {
            if (Directory.Exists(creating_folder_path) == false)
            {
                try
                {
                    Directory.CreateDirectory(creating_folder_path);
                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.ToString());
                }
            }
        }

        // 설치된 폴더에 대한 권한 문제 확인용 폴더/파일 삭제
        public void Delete_WritbleTest_FolderFile()
        {
            string path_test;

            // 1) LocalApplicationData
            path_test = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Kin_Test_Folder";
            if (Directory.Exists(path_test) == true)
            {
                try
                {
                    Directory.Delete(path_test, true);
                }
                catch { }
            }

            // 2) 내 문서
            path_test = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\Kin_Test_Folder";
            if (Directory.Exists(path_test) == true)
            {
                try
                {
                    Directory.Delete(path_test, true);
                }
                catch { }
            }

            // 3) C:
            path_test = @"C:\Kin_Test_Folder";
            if (Directory.Exists(path_test) == true)
            {
                try
                {
                    Directory.Delete(path_test, true);
                }
                catch { }
            }

            // 4) D:
            path_test = @"D:\Kin_Test_Folder";
            if (Directory.Exists(path_test) == true)
            {
                try
                {
                    Directory.Delete(path_test, true);
                }
                catch { }
            }
        }

        // 일반 설정에 대한 버전을 확인한다.
        public void Check_Version_OfProgramSettingFile()
        {
            string version_programsetting_ = "";

            try
            {
                if (File.Exists(Program_Settings.ProgramSettings_PathFilename) == true)
                {
                    using (StreamReader reader = new StreamReader(Program_Settings.ProgramSettings_PathFilename))
                    {
                        version_programsetting_ = reader.ReadLine();
                    }

                    if (version_programsetting_ != "v1")
                    {
                        FileInfo prestateinf_recent = new FileInfo(Program_Settings.ProgramSettings_PathFilename);
                        if (prestateinf_recent.Exists)
                        {
                            prestateinf_recent.Delete();
                        }
                        else
                        {
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show("일반 설정 파일에서 버전 확인을 하지 못했습니다.\r\n" + e.ToString());
            }
        }

        // 일반 설정을 파일에 저장한다.
        public void Save_ProgramSettings_ToFile()
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(Program_Settings.ProgramSettings_PathFilename, false))
                {
                    writer.WriteLine("v1");

                    writer.WriteLine("현재 모니터 확대배율 자동감지");
                    writer.WriteLine(Program_Settings._Is_CurrMonitor_AutoZoomFactor.ToString());

                    writer.WriteLine("사용자 입력 모니터 확대배율");
                    writer.WriteLine((Monitor_Info._CurrMonitor_ZoomFactor * 100 ).ToString());

                    writer.WriteLine("좌표 표시 방식");
                    writer.WriteLine(Curr_State._Display_Method.ToString());
                }
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show("일반 설정 저장 실패.\r\n" + e.ToString());
            }
        }

        // 일반 설정을 파일에서 불러온다.
        public void Load_ProgramSettings_FromFile()
        {
            try
            {
                if (File.Exists(Program_Settings.ProgramSettings_PathFilename) == true)
                {
                    // 텍스트 파일에 저장되어 있는 설정값을 읽어온다.
                    using (StreamReader reader = new StreamReader(Program_Settings.ProgramSettings_PathFilename))
                    {
                        reader.ReadLine();
                        reader.ReadLine();
                        Program_Settings._Is_CurrMonitor_AutoZoomFactor = Convert.ToBoolean(reader.ReadLine());

                        reader.ReadLine();
                        Monitor_Info._CurrMonitor_ZoomFactor = Convert.ToSingle(reader.ReadLine()) / 100f;

                        reader.ReadLine();
                        Curr_State._Display_Method = (DisplayMethod)Enum.Parse(typeof(DisplayMethod), reader.ReadLine());
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("일반 설정 파일을 읽지 못했습니다.\r\n" + e.ToString());
            }
        }

        // 옵션 메뉴에 대한 버전을 확인한다.
        public void Check_Version_OfOptionMenuSettingFile()
        {
            // 버전 확인
            string version_optionsetting_ = "";
            if (File.Exists(Program_Settings.OptionSettings_PathFilename) == true)
            {
                try
                {
                    using (StreamReader reader = new StreamReader(Program_Settings.OptionSettings_PathFilename))
                    {
                        version_optionsetting_ = reader.ReadLine();
                    }

                    if (version_optionsetting_ != "v1")
                    {
                        FileInfo prestateinf_recent = new FileInfo(Program_Settings.OptionSettings_PathFilename);
                        if (prestateinf_recent.Exists)
                        {
                            prestateinf_recent.Delete();
                        }
                        else
                        {
                        }
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show("옵션 파일의 버전을 읽지 못했습니다.\r\n" + e.ToString());
                }
            }

        }

        // 옵션메뉴를 파일에 저장한다.
        public void Save_OptionSettings_ToFile()
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(Program_Settings.OptionSettings_PathFilename, false))
                {
                    // Option_Settings.txt 파일 버전
                    writer.WriteLine("v1");
                    // 배경과 마우스 커서 사이의 거리
                    writer.WriteLine("배경과 마우스 커서 사이의 거리");
                    writer.WriteLine(AtCursor_Setting._AtCursor_Distance_X.ToString());
                    writer.WriteLine(AtCursor_Setting._AtCursor_Distance_Y.ToString());

                    //배경
                    writer.WriteLine("배경 : 가로 크기");
                    writer.WriteLine(AtCursor_Setting._Background_Width.ToString());

                    writer.WriteLine("배경 : 세로 크기");
                    writer.WriteLine(AtCursor_Setting._Background_Height.ToString());             

                    Save_Color_ToFile(writer, "배경 : 배경색", AtCursor_Setting._Background_Color);

                    writer.WriteLine("배경 : 투명도");
                    writer.WriteLine(AtCursor_Setting._Background_Transparency.ToString());

                    //텍스트
                    writer.WriteLine("텍스트 : 크기");
                    writer.WriteLine(AtCursor_Setting._Text_Size.ToString());
                    
                    Save_Color_ToFile(writer, "텍스트 : 색상", AtCursor_Setting._Text_Color);

                    writer.WriteLine("텍스트 : 폰트");
                    writer.WriteLine(AtCursor_Setting._Text_FontFamily.ToString());

                    writer.WriteLine("텍스트 : 폰트 굵게 여부");
                    writer.WriteLine(AtCursor_Setting._Text_FontBold.ToString());

                    writer.WriteLine("텍스트 : 폰트 기울기 여부");
                    writer.WriteLine(AtCursor_Setting._Text_FontItalic.ToString());
                    
                    writer.WriteLine("텍스트 : 위치");
                    writer.WriteLine(AtCursor_Setting._TextX_Location_1X.ToString());
                    writer.WriteLine(AtCursor_Setting._TextX_Location_2X.ToString());
                    writer.WriteLine(AtCursor_Setting._TextX_Location_1Y.ToString());
                    writer.WriteLine(AtCursor_Setting._TextX_Location_2Y.ToString());

                    writer.WriteLine(AtCursor_Setting._TextY_Location_1X.ToString());
                    writer.WriteLine(AtCursor_Setting._TextY_Location_2X.ToString());
                    writer.WriteLine(AtCursor_Setting._TextY_Location_1Y.ToString());
                    writer.WriteLine(AtCursor_Setting._TextY_Location_2Y.ToString());
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("옵션을 파일에 저장하지 못했습니다.\r\n" + e.ToString());
            }
        }

        // 옵션메뉴를 파일에서 불러온다.
        public void Load_OptionMenuSettings_FromFile(MainWindow main_window)
        {
            if (File.Exists(Program_Settings.OptionSettings_PathFilename) == true)
            {
                try
                {
                    using (StreamReader reader = new StreamReader(Program_Settings.OptionSettings_PathFilename))
                    {
                        // Option_Settings.txt 파일 버전
                        reader.ReadLine();

                        // 배경과 마우스 커서 사이의 거리
                        reader.ReadLine();
                        AtCursor_Setting._AtCursor_Distance_X = Convert.ToDouble(reader.ReadLine());
                        AtCursor_Setting._AtCursor_Distance_Y = Convert.ToDouble(reader.ReadLine());

                        // 배경
                        reader.ReadLine();
                        AtCursor_Setting._Background_Width = Convert.ToDouble(reader.ReadLine());
                        reader.ReadLine();
                        AtCursor_Setting._Background_Height = Convert.ToDouble(reader.ReadLine());

                        Load_Color_FromFile(reader, ref AtCursor_Setting._Background_Color);

                        reader.ReadLine();
                        AtCursor_Setting._Background_Transparency = Convert.ToDouble(reader.ReadLine());

                        //텍스트
                        reader.ReadLine();
                        AtCursor_Setting._Text_Size = Convert.ToDouble(reader.ReadLine());

                        Load_Color_FromFile(reader, ref AtCursor_Setting._Text_Color);

                        reader.ReadLine();
                        AtCursor_Setting._Text_FontFamily = new FontFamily(reader.ReadLine());

                        reader.ReadLine();
                        string Ww_text_fontbiold = reader.ReadLine();  // System.Windows.FontWeights 안에 있는 굵기를 의미
                        if (Ww_text_fontbiold == "Bold")
                        {
                            AtCursor_Setting._Text_FontBold = FontWeights.Bold;
                        }
                        else
                        {
                            AtCursor_Setting._Text_FontBold = FontWeights.Regular;
                        }

                        reader.ReadLine();
                        string Ww_text_fontitalic = reader.ReadLine();   // System.Windows.FontStyles 안에 있는 기울기를 의미
                        if (Ww_text_fontitalic == "Italic")
                        {
                            AtCursor_Setting._Text_FontItalic = FontStyles.Italic;
                        }
                        else
                        {
                            AtCursor_Setting._Text_FontItalic = FontStyles.Normal;
                        }

                        reader.ReadLine();
                        AtCursor_Setting._TextX_Location_1X = Convert.ToDouble(reader.ReadLine());
                        AtCursor_Setting._TextX_Location_2X = Convert.ToDouble(reader.ReadLine());
                        AtCursor_Setting._TextX_Location_1Y = Convert.ToDouble(reader.ReadLine());
                        AtCursor_Setting._TextX_Location_2Y = Convert.ToDouble(reader.ReadLine());

                        AtCursor_Setting._TextY_Location_1X = Convert.ToDouble(reader.ReadLine());
                        AtCursor_Setting._TextY_Location_2X = Convert.ToDouble(reader.ReadLine());
                        AtCursor_Setting._TextY_Location_1Y = Convert.ToDouble(reader.ReadLine());
                        AtCursor_Setting._TextY_Location_2Y = Convert.ToDouble(reader.ReadLine());
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show("옵션을 파일에서 읽지 못했습니다.\r\n" + e.ToString());
                }
            }
        }

        // Basic Data Folder 경로 결정을 결정한다.
        private void Determine_BasicDataFolder_Path()
        {
            Program_Settings.Basic_DataFolder_Path = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\MouseTracer";
            if (!System.IO.Directory.Exists(Program_Settings.Basic_DataFolder_Path))
            {
                System.IO.Directory.CreateDirectory(Program_Settings.Basic_DataFolder_Path);
            }
        }

        // 옵션을 저장(색상)
        private void Save_Color_ToFile(StreamWriter writer, string title_name, Color writing_color)
        {
            try
            {
                writer.WriteLine(title_name);
                string color_string = "ARGB(" + writing_color.A.ToString() + "," + writing_color.R.ToString() + "," + writing_color.G.ToString() + "," + writing_color.B.ToString() + ")";
                writer.WriteLine(color_string);
            }
            catch
            { }
        }

        // 옵션을 불러오기(색상)
        private void Load_Color_FromFile(StreamReader reader, ref Color reading_color)
        {
            try
            {
                reader.ReadLine();
                string read_string = reader.ReadLine();
                string[] read_string_array = read_string.Split('(', ',', ')');
                byte read_A = Convert.ToByte(read_string_array[1]);
                byte read_R = Convert.ToByte(read_string_array[2]);
                byte read_G = Convert.ToByte(read_string_array[3]);
                byte read_B = Convert.ToByte(read_string_array[4]);

                reading_color = Color.FromArgb(read_A, read_R, read_G, read_B);
            }
            catch
            {  }
        }
    }    
}
