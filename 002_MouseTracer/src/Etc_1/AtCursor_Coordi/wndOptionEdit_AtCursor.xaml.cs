/*
 * Edits the look of the window that MainWindow holds as _Wnd_AtCursor, and applies each change to
 * that window at once as a live preview. The constructor copies AtCursor_Setting into working
 * fields. Window_Loaded fills the combo boxes and loads the values into the controls, and most
 * change handlers act only after ContentRendered sets _Mode to Being. OK copies the working fields
 * back into AtCursor_Setting and then calls MainWindow's settings saver; Cancel repaints the
 * window from AtCursor_Setting. The two distance combos write AtCursor_Setting directly, and
 * Cancel puts back the distances copied at construction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ColorPickerWPF;
using IO=System.IO;

namespace MouseTracer.Etc_1.AtCursor_Coordi{
    /// <summary>
    /// Interaction logic for wndOptionEdit_AtCursor.xaml
    /// </summary>
    public partial class wndOptionEdit_AtCursor : Window{

        /// <summary>
        /// The distances as they were when the dialog opened. They are the only record Cancel has,
        /// because the distance handlers overwrite AtCursor_Setting right away.
        /// </summary>
        private double _Ori_AtCursor_Distance_X=-30;
        private double _Ori_AtCursor_Distance_Y=30;

        /// <summary>
        /// Working copies of the settings. The constructor replaces the initializers shown here
        /// with the AtCursor_Setting values, and OK writes them back.
        /// </summary>
        private double _Background_Width;
        private double _Background_Height;
        private Color _Background_Color=Colors.Gray;
        /// <summary>
        /// Held as a transparency percent on the slider's scale, not as an opacity, so 0 means
        /// fully opaque. The conversion happens when values are copied in and out.
        /// </summary>
        private double _Background_Transparency=1.0;

        private double _Text_Size=10;
        private Color _Text_Color=Colors.Black;
        private FontFamily _Text_FontFamily=new FontFamily("맑은고딕");
        private FontWeight _Text_FontBold=FontWeights.Regular;
        private FontStyle _Text_FontItalic=FontStyles.Normal;

        /// <summary>
        /// These position fields are static, so every instance of the dialog shares them. Each
        /// constructor overwrites them from AtCursor_Setting, and the arrow buttons shift them in
        /// steps of 2.
        /// </summary>
        private static double _TextX_Location_1X=10;
        private static double _TextX_Location_2X=10;
        private static double _TextX_Location_1Y=10;
        private static double _TextX_Location_2Y=10;

        private static double _TextY_Location_1X=10;
        private static double _TextY_Location_2X=30;
        private static double _TextY_Location_1Y=10;
        private static double _TextY_Location_2Y=30;

        /// <summary>
        /// Starts as None, the enum default. It stays None until the first render, so the selection
        /// and value events raised while the controls are being filled return early and do not
        /// touch the preview.
        /// </summary>
        private Mode _Mode;
        private MainWindow _Main_Window;

        public wndOptionEdit_AtCursor(MainWindow main_window){

            this.InitializeComponent();
            this._Main_Window=main_window;

            // This copy must run before Window_Loaded, because Set_CurrOption_ToControl reads the
            // working fields it fills.
            this.Set_StaticVariable_ToTempVariable();
        }
        private void Window_Loaded(object sender,RoutedEventArgs e){

            // The items have to exist before the next call sets SelectedIndex on the combo boxes.
            this.Fill_Items_ToControl();
            this.Set_CurrOption_ToControl();
        }
        private void Window_ContentRendered(object sender,EventArgs e){

            // Controls set during Loaded have raised their change events by this point, so
            // switching the mode now lets later user edits reach the preview.
            this._Mode=Mode.Being;
        }
        private void BtOk_Click(object sender,RoutedEventArgs e){ 

            // The working values are copied into AtCursor_Setting before the save call runs. The
            // distances are not part of this copy, since their handlers have already stored them.
            this.Set_TempVariable_ToStaticVarible();
            this._Main_Window.__ProgramSettings_IO.Save_OptionSettings_ToFile();
            this.DialogResult=false;this.Close();
        }   
        private void BtCancel_Click(object sender,RoutedEventArgs e){
            // Repainting from AtCursor_Setting undoes the preview edits, because the working
            // fields never reached AtCursor_Setting on this path.
            this.Redo_AtCursorWindow_Design();
            this.DialogResult=false;this.Close();
        }
        private void LbOption_Kind_SelectionChanged(object sender,SelectionChangedEventArgs e){
            // The list and the tab control are linked only by index, so the list items must stay
            // in the same order as the tabs.
            this.tabOption.SelectedIndex=this.lbOption_Kind.SelectedIndex;
        }

        private void CbAtCursor_Distance_X_SelectionChanged(object sender,SelectionChangedEventArgs e){

            if(this._Mode==Mode.None) return;

            // The combo items are ints from -50 to 50, so converting the item's text gives the
            // chosen distance.
            AtCursor_Setting._AtCursor_Distance_X=Convert.ToDouble(this.cbAtCursor_Distance_X.SelectedItem.ToString());
            // The chosen value is added to the preview's current Left. For example, Left 100 with
            // 5 chosen gives 105.
            this._Main_Window._Wnd_AtCursor.Left+=AtCursor_Setting._AtCursor_Distance_X;
        }
        private void CbAtCursor_Distance_Y_SelectionChanged(object sender,SelectionChangedEventArgs e){

            if(this._Mode==Mode.None) return;

            // The items run from 2 to 50. The value is stored at once and added to the preview's
            // current Top.
            AtCursor_Setting._AtCursor_Distance_Y=Convert.ToDouble(this.cbAtCursor_Distance_Y.SelectedItem.ToString());
            this._Main_Window._Wnd_AtCursor.Top+=AtCursor_Setting._AtCursor_Distance_Y;
        }

        /// <summary>
        /// Applies a typed width and height. Each box is first checked for empty text, then for a
        /// valid number, and the first box that fails gets focus and ends the method, so nothing
        /// changes until both pass.
        /// </summary>
        private void Button_Click(object sender,RoutedEventArgs e){

            if(this.txtBackground_Width.Text==""){
                MessageBox.Show("폭경값이 입력되지 않았습니다.\r\n값을 입력하세요.");
                this.txtBackground_Width.Focus();
                return;
            }
            if(this.txtBackground_Height.Text==""){
                MessageBox.Show("높이값이 입력되지 않았습니다.\r\n값을 입력하세요.");
                this.txtBackground_Height.Focus();
                return;
            }
            // Only whole numbers of 0 or more pass; "12.5" and "-5" are rejected and the box cleared,
            // since a window size cannot be negative.
            if(!this.Is_Number(this.txtBackground_Width.Text)){
                MessageBox.Show("입력값은 숫자이어야 하며 소숫점이 없는 정수여야 합니다.");
                this.txtBackground_Width.Text="";
                this.txtBackground_Width.Focus();
                return;
            }
            if(!this.Is_Number(this.txtBackground_Height.Text)){
                MessageBox.Show("입력값은 숫자이어야 하며 소숫점이 없는 정수여야 합니다.");
                this.txtBackground_Height.Text="";
                this.txtBackground_Height.Focus();
                return;
            }

            // Is_Number has already passed both strings, so these conversions succeed. The new
            // size is kept only in the working fields until OK.
            this._Background_Width=Convert.ToDouble(this.txtBackground_Width.Text);
            this._Background_Height=Convert.ToDouble(this.txtBackground_Height.Text);

            this._Main_Window._Wnd_AtCursor.Width=this._Background_Width;
            this._Main_Window._Wnd_AtCursor.Height=this._Background_Height;
        }
        /// <summary>
        /// Stores the picked background colour and paints the preview border with a new brush.
        /// </summary>
        private void CpColorPicker_OnPick(object sender,EventArgs e){

            if(this._Mode==Mode.None) return;

            this._Background_Color=this.cpBackground_Color.Color;
            this._Main_Window._Wnd_AtCursor.borderBackground.Background=new SolidColorBrush(this.cpBackground_Color.Color);
        }

        private void SlBackgroundTransparency_ValueChanged(object sender,RoutedPropertyChangedEventArgs<double> e){

            if(this._Mode==Mode.None) return;

            this._Background_Transparency=this.slBackgroundTransparency.Value;
            // The slider gives transparency as a percent, and the border takes opacity, so 20
            // becomes 1 - 20/100 = 0.8.
            this._Main_Window._Wnd_AtCursor.borderBackground.Opacity=1-(this.slBackgroundTransparency.Value/100);
        }
        /// <summary>
        /// Sets one font size on all four preview text blocks, then moves the blocks that sit after
        /// or below the first one so they follow the new size.
        /// </summary>
        private void CbText_Size_SelectionChanged(object sender,SelectionChangedEventArgs e){

            if(this._Mode==Mode.None) return;

            this._Text_Size=Convert.ToDouble(this.cbText_Size.SelectedItem.ToString());

            this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.FontSize=this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.FontSize=Convert.ToDouble(this.cbText_Size.SelectedItem.ToString());
            this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.FontSize=this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.FontSize=Convert.ToDouble(this.cbText_Size.SelectedItem.ToString());

            // The second X block's left margin becomes size + _Text_X_Offset. With size 12, it
            // sits 12 plus the offset from the left edge.
            this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin=new Thickness(this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.FontSize
                +AtCursor_Setting._Text_X_Offset,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Top,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Bottom);

            // The first Y block's top margin becomes size + _Text_Y_Offset, so it sits below the X
            // row.
            this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin=new Thickness(
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Left,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.FontSize
                +AtCursor_Setting._Text_Y_Offset,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Bottom);

            // The second Y block takes both offsets, so it lines up under the second X block.
            this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin=new Thickness(this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.FontSize+AtCursor_Setting._Text_X_Offset,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.FontSize+AtCursor_Setting._Text_Y_Offset,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Bottom);
        }

        private void CpText_Color_OnPick(object sender,EventArgs e){

            if(this._Mode==Mode.None) return;

            this._Text_Color=this.cpText_Color.Color;

            // All four text blocks get the same colour, each pair from one shared brush.
            this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Foreground=this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Foreground=new SolidColorBrush(this.cpText_Color.Color);
            this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Foreground=this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Foreground=new SolidColorBrush(this.cpText_Color.Color);
        }
        /// <summary>
        /// Uses the Windows Forms FontDialog from WPF. Only the font's name, bold flag and italic
        /// flag are taken, and the dialog's size is not used.
        /// </summary>
        private void BtText_Font_Click(object sender,RoutedEventArgs e){

            if(this._Mode==Mode.None) return;

            System.Windows.Forms.FontDialog __dlg=new System.Windows.Forms.FontDialog();

            if(__dlg.ShowDialog()==System.Windows.Forms.DialogResult.OK){
                this._Text_FontFamily=new FontFamily(__dlg.Font.Name);
                // The bold flag maps only to Bold or Regular, so any other weight is lost.
                this._Text_FontBold=__dlg.Font.Bold?FontWeights.Bold:FontWeights.Regular;
                this._Text_FontItalic=__dlg.Font.Italic?FontStyles.Italic:FontStyles.Normal;

                // The new family, weight and style go to both X blocks and both Y blocks.
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.FontFamily=this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.FontFamily=new System.Windows.Media.FontFamily(__dlg.Font.Name);
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.FontFamily=this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.FontFamily=new System.Windows.Media.FontFamily(__dlg.Font.Name);

                this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.FontWeight=this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.FontWeight=__dlg.Font.Bold?FontWeights.Bold:FontWeights.Regular;
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.FontWeight=this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.FontWeight=__dlg.Font.Bold?FontWeights.Bold:FontWeights.Regular;

                this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.FontStyle=this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.FontStyle=this._Text_FontItalic;
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.FontStyle=this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.FontStyle=this._Text_FontItalic;

                // Shows the chosen name in the dialog. The stored family comes from the same name.
                this.txtText_FontName.Text=__dlg.Font.Name;
            }
        
        }

        /// <summary>
        /// Each arrow button moves one pair of text blocks by 2 in one direction. It changes the
        /// static position fields that OK saves and the live margins by the same amount, so a left
        /// margin of 10 becomes 8 here.
        /// </summary>
        private void BtTextX_Left_Click(object sender,RoutedEventArgs e){

            _TextX_Location_1X-=2;
            _TextX_Location_2X-=2;

            this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin=new Thickness(this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin.Left-2,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin.Top,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin.Bottom);

            this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin=new Thickness(this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Left-2,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Top,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Bottom);
        }
        /// <summary>
        /// The same as the left arrow, but adds 2 to both X blocks' left margins.
        /// </summary>
        private void BtTextX_Right_Click(object sender,RoutedEventArgs e){

            _TextX_Location_1X+=2;
            _TextX_Location_2X+=2;

            this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin=new Thickness(this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin.Left+2,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin.Top,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin.Bottom);

            this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin=new Thickness(this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Left+2,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Top,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Bottom);            
        }
        /// <summary>
        /// Up subtracts 2 from the top margins; Down, below, adds 2. Right and bottom margins are
        /// copied through unchanged.
        /// </summary>
        private void BtTextX_Up_Click(object sender,RoutedEventArgs e){

            _TextX_Location_1Y-=2;
            _TextX_Location_2Y-=2;

            this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin=new Thickness(this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin.Left,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin.Top-2,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin.Bottom);

            this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin=new Thickness(this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Left,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Top-2,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Bottom);
        }
        private void BtTextX_Down_Click(object sender,RoutedEventArgs e){

            _TextX_Location_1Y+=2;
            _TextX_Location_2Y+=2;

            this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin=new Thickness(this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin.Left,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin.Top+2,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin.Bottom);

            this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin=new Thickness(this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Left,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Top+2,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Bottom);
        }
        /// <summary>
        /// The Y-pair arrows mirror the X-pair ones. They touch only tbTextY_Location_1 and
        /// tbTextY_Location_2 and their static position fields.
        /// </summary>
        private void BtTextY_Left_Click(object sender,RoutedEventArgs e){

            _TextY_Location_1X-=2;
            _TextY_Location_2X-=2;

            this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin=new Thickness(this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Left-2,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Top,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Bottom);

            this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin=new Thickness(this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Left-2,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Top,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Bottom);
        }
        private void BtTextY_Right_Click(object sender,RoutedEventArgs e){

            _TextY_Location_1X+=2;
            _TextY_Location_2X+=2;

            this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin=new Thickness(this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Left+2,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Top,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Bottom);

            this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin=new Thickness(this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Left+2,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Top,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Bottom);
        }
        private void BtTextY_Up_Click(object sender,RoutedEventArgs e){

            _TextY_Location_1Y-=2;
            _TextY_Location_2Y-=2;

            this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin=new Thickness(this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Left,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Top-2,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Bottom);

            this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin=new Thickness(this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Left,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Top-2,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Bottom);
        }
        private void BtTextY_Down_Click(object sender,RoutedEventArgs e){

            _TextY_Location_1Y+=2;
            _TextY_Location_2Y+=2;

            this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin=new Thickness(this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Left,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Top+2,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Bottom);

            this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin=new Thickness(this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Left,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Top+2,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Bottom);
        }

        /// <summary>
        /// Loads AtCursor_Setting into the working fields. Opacity becomes a transparency percent:
        /// 0.8 gives (1 - 0.8) * 100 = 20.
        /// </summary>
        private void Set_StaticVariable_ToTempVariable(){

            // These two values are only read back by Cancel. They are never used to fill the
            // controls.
            this._Ori_AtCursor_Distance_X=AtCursor_Setting._AtCursor_Distance_X;
            this._Ori_AtCursor_Distance_Y=AtCursor_Setting._AtCursor_Distance_Y;
            this._Background_Width=AtCursor_Setting._Background_Width;
            this._Background_Height=AtCursor_Setting._Background_Height;
            this._Background_Color=AtCursor_Setting._Background_Color;
            this._Background_Transparency=(1-AtCursor_Setting._Background_Transparency)*100;
            this._Text_Size=AtCursor_Setting._Text_Size;
            this._Text_Color=AtCursor_Setting._Text_Color;
            this._Text_FontFamily=AtCursor_Setting._Text_FontFamily;
            this._Text_FontBold=AtCursor_Setting._Text_FontBold;
            this._Text_FontItalic=AtCursor_Setting._Text_FontItalic;
            // These writes reset the shared static positions, discarding any arrow moves left by
            // an earlier instance that was not confirmed.
            _TextX_Location_1X=AtCursor_Setting._TextX_Location_1X;
            _TextX_Location_2X=AtCursor_Setting._TextX_Location_2X;
            _TextX_Location_1Y=AtCursor_Setting._TextX_Location_1Y;
            _TextX_Location_2Y=AtCursor_Setting._TextX_Location_2Y;
            _TextY_Location_1X=AtCursor_Setting._TextY_Location_1X;
            _TextY_Location_2X=AtCursor_Setting._TextY_Location_2X;
            _TextY_Location_1Y=AtCursor_Setting._TextY_Location_1Y;
            _TextY_Location_2Y=AtCursor_Setting._TextY_Location_2Y;

        }
        /// <summary>
        /// Writes the working values back into AtCursor_Setting. Transparency goes back to opacity:
        /// 20 gives 1 - 20/100 = 0.8.
        /// </summary>
        private void Set_TempVariable_ToStaticVarible(){

            AtCursor_Setting._Background_Width=this._Background_Width;
            AtCursor_Setting._Background_Height=this._Background_Height;
            AtCursor_Setting._Background_Color=this._Background_Color;
            AtCursor_Setting._Background_Transparency=1-(this._Background_Transparency/100);
            AtCursor_Setting._Text_Size=this._Text_Size;
            AtCursor_Setting._Text_Color=this._Text_Color;
            AtCursor_Setting._Text_FontFamily=this._Text_FontFamily;
            AtCursor_Setting._Text_FontBold=this._Text_FontBold;
            AtCursor_Setting._Text_FontItalic=this._Text_FontItalic;
            AtCursor_Setting._TextX_Location_1X=_TextX_Location_1X;
            AtCursor_Setting._TextX_Location_2X=_TextX_Location_2X;
            AtCursor_Setting._TextX_Location_1Y=_TextX_Location_1Y;
            AtCursor_Setting._TextX_Location_2Y=_TextX_Location_2Y;
            AtCursor_Setting._TextY_Location_1X=_TextY_Location_1X;
            AtCursor_Setting._TextY_Location_2X=_TextY_Location_2X;
            AtCursor_Setting._TextY_Location_1Y=_TextY_Location_1Y;
            AtCursor_Setting._TextY_Location_2Y=_TextY_Location_2Y;
        }
        private void Fill_Items_ToControl(){

            // These ranges set the index mappings in Set_CurrOption_ToControl: X starts at -50,
            // while Y and text size start at 2.
            for(int i=-50;i<=50;i++) this.cbAtCursor_Distance_X.Items.Add(i);
            for(int i=2;i<=50;i++) this.cbAtCursor_Distance_Y.Items.Add(i);
            for(int i=2;i<=100;i++) this.cbText_Size.Items.Add(i);
        }
        private void Set_CurrOption_ToControl(){

            // The index equals the value minus the first item. A distance of -30 selects index -30
            // + 50 = 20.
            this.cbAtCursor_Distance_X.SelectedIndex=(int)(AtCursor_Setting._AtCursor_Distance_X+50);
            // A distance of 30 selects index 30 - 2 = 28. The cast drops any fraction.
            this.cbAtCursor_Distance_Y.SelectedIndex=(int)(AtCursor_Setting._AtCursor_Distance_Y-2);
            this.txtBackground_Width.Text=this._Background_Width.ToString();
            this.txtBackground_Height.Text=this._Background_Height.ToString();
            this.cpBackground_Color.Color=this._Background_Color;
            this.slBackgroundTransparency.Value=this._Background_Transparency;
            // A text size of 10 selects index 8.
            this.cbText_Size.SelectedIndex=(int)(this._Text_Size-2);
            this.cpText_Color.Color=this._Text_Color;
            // Shows the family's name text. The bold and italic flags are not shown in any control
            // here.
            this.txtText_FontName.Text=this._Text_FontFamily.ToString();

        }
        /// <summary>
        /// Restores the distance from before the dialog opened, then size, colours, font and positions
        /// of the preview from AtCursor_Setting; margins keep their current right and bottom values.
        /// </summary>
        private void Redo_AtCursorWindow_Design(){

            // The distances go back into AtCursor_Setting itself, because the combo handlers had
            // already written the new values there.
            AtCursor_Setting._AtCursor_Distance_X=this._Ori_AtCursor_Distance_X;
            AtCursor_Setting._AtCursor_Distance_Y=this._Ori_AtCursor_Distance_Y;
            this._Main_Window._Wnd_AtCursor.Width=AtCursor_Setting._Background_Width;
            this._Main_Window._Wnd_AtCursor.Height=AtCursor_Setting._Background_Height;
            this._Main_Window._Wnd_AtCursor.borderBackground.Background=new SolidColorBrush(AtCursor_Setting._Background_Color);
            // The stored value is already an opacity, so it is applied without conversion.
            this._Main_Window._Wnd_AtCursor.borderBackground.Opacity=AtCursor_Setting._Background_Transparency;

            this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.FontSize=this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.FontSize=AtCursor_Setting._Text_Size;
            this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.FontSize=this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.FontSize=AtCursor_Setting._Text_Size;

            this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Foreground=this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Foreground=new SolidColorBrush(AtCursor_Setting._Text_Color);
            this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Foreground=this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Foreground=new SolidColorBrush(AtCursor_Setting._Text_Color);
            this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.FontFamily=this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.FontFamily=AtCursor_Setting._Text_FontFamily;
            this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.FontFamily=this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.FontFamily=AtCursor_Setting._Text_FontFamily;

            this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.FontWeight=this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.FontWeight=AtCursor_Setting._Text_FontBold;
            this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.FontWeight=this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.FontWeight=AtCursor_Setting._Text_FontBold;

            this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.FontStyle=this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.FontStyle=AtCursor_Setting._Text_FontItalic;
            this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.FontStyle=this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.FontStyle=AtCursor_Setting._Text_FontItalic;

            // Each margin's left and top come from the saved positions, which undoes any arrow or
            // size-change moves made in the preview.
            this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin=new Thickness(AtCursor_Setting._TextX_Location_1X,AtCursor_Setting._TextX_Location_1Y,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_1.Margin.Bottom);

            this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin=new Thickness(AtCursor_Setting._TextX_Location_2X,AtCursor_Setting._TextX_Location_2Y,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextX_Location_2.Margin.Bottom);

            this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin=new Thickness(AtCursor_Setting._TextY_Location_1X,AtCursor_Setting._TextY_Location_1Y,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_1.Margin.Bottom);

            this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin=new Thickness(AtCursor_Setting._TextY_Location_2X,AtCursor_Setting._TextY_Location_2Y,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Right,
                this._Main_Window._Wnd_AtCursor.tbTextY_Location_2.Margin.Bottom);

        }
        /// <summary>
        /// True only when the whole string parses as an Int32 that is not negative.
        /// </summary>
        private bool Is_Number(string num_string){

            int __output=0;

            // A value above Int32's range fails to parse and is rejected like text would be.
            return int.TryParse(num_string,out __output) && __output>=0;
        }

        /// <summary>
        /// Only the distinction None versus Being is used, as a guard against events raised before
        /// the first render.
        /// </summary>
        private enum Mode{
            None,
            Being
        }
    }

}
