/*
 * Shows a modal picker of trigger event types and hands the chosen or configured event back
 * through RData. The constructor adds one TModPlane for each loaded mod that has triggers, then
 * shows or hides tabs and buttons according to RV.NowProject.gameType, RV.Is1001 and
 * PlaneDoBase.haveUI. Window_Loaded re-checks the tab index kept in the static oldSelect, and each
 * tN_Checked handler calls HidePlane before showing its own panel and storing its index. Each
 * button handler either builds a fixed DEvent from a code and an empty args array, or opens a
 * sub-editor owned by this window and copies that editor's data once it returns true. Setting
 * DialogResult to true closes this window, so the caller should read RData only after ShowDialog
 * returns true, and cancelling a sub-editor leaves the picker open.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using GarneLix.cStatic;
using GarneLix.window;
using GarneLix.Trigger._1;
using GarneLix.Trigger._4;
using GarneLix.Trigger._5;
using GarneLix.Trigger._6;
using GarneLix.Trigger._3;
using GarneLix.Trigger._2;
using garneLix.SelfUI.ctrl;
using GarneLix.Data;
using GarneLix.Root;
using garneLix.Trigger;
using GarneLix.Trigger._7;
using GarneLix.Trigger.avg;

namespace GarneLix.Trigger
{
    /// <summary>
    /// TEventSelect.xaml 的交互逻辑
    /// </summary>
    public partial class TEventSelect : Window
    {
        /// <summary>
        /// Zero-based index of the last checked category tab, from 0 for t1 to 8 for t9. Because it
        /// is static, one value is shared by every instance and outlives each window, so the next
        /// picker opened in the same process reopens on the tab the user last used.
        /// </summary>
        static int oldSelect = 0;

        /// <summary>
        /// Map and event given by the caller. This class never reads them itself and only passes
        /// them on to the sub-editors that take them. data is null when the caller leaves out the
        /// second constructor argument.
        /// </summary>
        DMapBase map;
        DEvent data;

        /// <summary>
        /// Result of the picker. It is assigned just before DialogResult is set to true, so it
        /// keeps its null default when the window is closed any other way.
        /// </summary>
        public DEvent RData;

        /// <summary>
        /// InitializeComponent has to run first because it creates the named elements that the rest
        /// of the constructor uses (mods, noMod, b1, t4, the avg_ buttons and so on). Without it,
        /// the first access to any of them would throw a NullReferenceException.
        /// </summary>
        public TEventSelect(DMapBase map, DEvent data=null)
        {
            InitializeComponent();

            // Stays true unless at least one mod has triggers. If RV.Mods is null or every mod has
            // an empty trigger list, no panel is added and the noMod placeholder is shown.
            bool no = true;
            if (RV.Mods != null)
            {
                for (int i = 0; i < RV.Mods.mods.Count; i++)
                {
                    // A mod gets a panel only when its project has at least one trigger. The
                    // panel's selection event goes to Mpl_onSelelct, which can close the picker
                    // directly with the mod's event, so no sub-editor is involved.
                    if (RV.Mods.mods[i].project.triggers.Count > 0)
                    {
                        no = false;
                        TModPlane pl = new TModPlane(RV.Mods.mods[i]);
                        pl.onSelelct += Mpl_onSelelct;
                        mods.Children.Add(pl);
                    }
                }
            }

            // Collapsed, not Hidden, so the placeholder takes no layout space when mod panels are
            // present.
            this.noMod.Visibility = no ? Visibility.Visible : Visibility.Collapsed;
            // The fields are stored only after the mod panels are built. Nothing before this point
            // reads them.
            this.map = map;
            this.data = data;

            // gameType decides which buttons apply. A value of 1 hides b1–b3, 0 hides b4, and 2
            // hides tab t4 and avg_b1–avg_b11 while showing avg_a1–avg_a7 and avg_b12. Any other
            // value keeps the XAML defaults. Hidden, unlike Collapsed, keeps each element's layout
            // slot, so the remaining buttons stay where they are.
            if (RV.NowProject.gameType == 1)
            {
                b1.Visibility = Visibility.Hidden;
                b2.Visibility = Visibility.Hidden;
                b3.Visibility = Visibility.Hidden;
            }
            else if (RV.NowProject.gameType == 0)
            {
                b4.Visibility = Visibility.Hidden;
            }
            else if (RV.NowProject.gameType == 2)
            {
                t4.Visibility = Visibility.Hidden;
                avg_b1.Visibility = Visibility.Hidden;
                avg_b2.Visibility = Visibility.Hidden;
                avg_b3.Visibility = Visibility.Hidden;
                avg_b4.Visibility = Visibility.Hidden;
                avg_b5.Visibility = Visibility.Hidden;
                avg_b6.Visibility = Visibility.Hidden;
                avg_b7.Visibility = Visibility.Hidden;
                avg_b8.Visibility = Visibility.Hidden;
                avg_b9.Visibility = Visibility.Hidden;
                avg_b10.Visibility = Visibility.Hidden;
                avg_b11.Visibility = Visibility.Hidden;
                // These avg_a buttons and avg_b12 are made Visible only in the gameType 2 branch,
                // so their click handlers further down can fire only for that game type, unless
                // the XAML shows them by default.
                avg_a1.Visibility = Visibility.Visible;
                avg_a2.Visibility = Visibility.Visible;
                avg_a3.Visibility = Visibility.Visible;
                avg_a4.Visibility = Visibility.Visible;
                avg_a5.Visibility = Visibility.Visible;
                avg_a6.Visibility = Visibility.Visible;
                avg_a7.Visibility = Visibility.Visible;
                avg_b12.Visibility = Visibility.Visible;
            }

            // Tab t9 is shown only when RV.Is1001 is true and is hidden otherwise, whatever the
            // XAML says.
            if (RV.Is1001)
            {
                t9.Visibility = Visibility.Visible;
            }
            else
            {
                t9.Visibility = Visibility.Hidden;
            }

            // Tab t8 follows PlaneDoBase.haveUI in the same way, so the UI category appears only
            // when that flag is set.
            if (PlaneDoBase.haveUI)
            {
                t8.Visibility = Visibility.Visible;
            }
            else
            {
                t8.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Receives a mod panel's selection. A null event is ignored and the picker stays open.
        /// Otherwise the event becomes RData, and setting DialogResult closes this window with a
        /// true result.
        /// </summary>
        private void Mpl_onSelelct(DEvent evt)
        {
            if(evt != null)
            {
                this.RData = evt;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Runs once the window has loaded. It sets the title text from RF.T, sets up the default
        /// close behaviour of the top bar, and then checks the tab whose index oldSelect holds. For
        /// example, oldSelect 2 checks t3. A value outside 0–8 checks no tab here.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.top.title.Text = RF.T("选择事件类型");
            this.top.setCloseDef();

            if (oldSelect == 0)
            {
                this.t1.IsChecked = true;
            }
            else if (oldSelect == 1)
            {
                this.t2.IsChecked = true;
            }
            else if (oldSelect == 2)
            {
                this.t3.IsChecked = true;
            }
            else if (oldSelect == 3)
            {
                this.t4.IsChecked = true;
            }
            else if (oldSelect == 4)
            {
                this.t5.IsChecked = true;
            }
            else if (oldSelect == 5)
            {
                this.t6.IsChecked = true;
            }
            else if (oldSelect == 6)
            {
                this.t7.IsChecked = true;
            }
            else if (oldSelect == 7)
            {
                this.t8.IsChecked = true;
            }
            else if (oldSelect == 8)
            {
                this.t9.IsChecked = true;
            }
        }

        /// <summary>
        /// All tab handlers follow one pattern. HidePlane clears every panel, then this tab's panel
        /// is shown and its index is stored in oldSelect, so exactly one panel is visible and the
        /// choice is remembered for the next window.
        /// </summary>
        private void t1_Checked(object sender, RoutedEventArgs e)
        {
            this.HidePlane();
            this.p1.Visibility = Visibility.Visible;
            oldSelect = 0;
        }

        /// <summary>
        /// Index 1 here matches the oldSelect == 1 branch in Window_Loaded that checks t2. The tN
        /// to N−1 mapping must stay the same in both places, or the restored tab would not match
        /// the stored index.
        /// </summary>
        private void t2_Checked(object sender, RoutedEventArgs e)
        {
            this.HidePlane();
            this.p2.Visibility = Visibility.Visible;
            oldSelect = 1;
        }

        private void t3_Checked(object sender, RoutedEventArgs e)
        {
            this.HidePlane();
            this.p3.Visibility = Visibility.Visible;
            oldSelect = 2;
        }

        /// <summary>
        /// t4 is hidden for gameType 2, but its handler still stores index 3 when it runs.
        /// </summary>
        private void t4_Checked(object sender, RoutedEventArgs e)
        {
            this.HidePlane();
            this.p4.Visibility = Visibility.Visible;
            oldSelect = 3;
        }

        private void t5_Checked(object sender, RoutedEventArgs e)
        {
            this.HidePlane();
            this.p5.Visibility = Visibility.Visible;
            oldSelect = 4;
        }

        private void t6_Checked(object sender, RoutedEventArgs e)
        {
            this.HidePlane();
            this.p6.Visibility = Visibility.Visible;
            oldSelect = 5;
        }

        private void t7_Checked(object sender, RoutedEventArgs e)
        {
            this.HidePlane();
            this.p7.Visibility = Visibility.Visible;
            oldSelect = 6;
        }

        /// <summary>
        /// Index 7 pairs with tab t8, which the constructor shows only when PlaneDoBase.haveUI is
        /// true.
        /// </summary>
        private void t8_Checked(object sender, RoutedEventArgs e)
        {
            this.HidePlane();
            this.p8.Visibility = Visibility.Visible;
            oldSelect = 7;
        }

        /// <summary>
        /// Hides all nine panels p1–p9, including p9, whose tab t9 may itself be hidden. Every
        /// tN_Checked handler calls this before showing its own panel.
        /// </summary>
        private void HidePlane()
        {
            this.p1.Visibility = Visibility.Hidden;
            this.p2.Visibility = Visibility.Hidden;
            this.p3.Visibility = Visibility.Hidden;
            this.p4.Visibility = Visibility.Hidden;
            this.p5.Visibility = Visibility.Hidden;
            this.p6.Visibility = Visibility.Hidden;
            this.p7.Visibility = Visibility.Hidden;
            this.p8.Visibility = Visibility.Hidden;
            this.p9.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Most handlers below repeat this shape. The editor is opened with this window as Owner,
        /// so it stays in front of the picker, and ShowDialog blocks until it closes. Only a true
        /// result copies the editor's data into RData and closes the picker. On cancel, RData is
        /// unchanged and the picker stays open so another type can be chosen.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            TMTalk win = new TMTalk(map, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// The editor depends on the game type. gameType 2 uses TAMMsg, passing null instead of the
        /// map, and any other type uses TMMsg with the map. Both branches pass the same data and
        /// read the result from win.data.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if(RV.NowProject.gameType == 2)
            {
                TAMMsg win = new TAMMsg(null, data);
                win.Owner = this;
                if (win.ShowDialog() == true)
                {
                    this.RData = win.data;
                    this.DialogResult = true;
                }
            }
            else
            {
                TMMsg win = new TMMsg(map, data);
                win.Owner = this;
                if (win.ShowDialog() == true)
                {
                    this.RData = win.data;
                    this.DialogResult = true;
                }
            }
            
        }

        /// <summary>
        /// TMDif receives both the map and the incoming event. It follows the shared pattern.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            TMDif win = new TMDif(map, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// TMTip, like TMDif, receives the map and the incoming event.
        /// </summary>
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            TMTip win = new TMTip(map, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// TMBox receives the map and data as well and returns its event through win.data.
        /// </summary>
        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            TMBox win = new TMBox(map, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Fixed event with nothing to configure: code 106 and an empty args array, returned at
        /// once without a sub-editor. args is an empty array rather than null, so args.Length reads
        /// 0 instead of failing.
        /// </summary>
        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            DEvent evt = new DEvent();
            evt.code = 106;
            evt.args = new string[] {  };
            this.RData = evt;
            this.DialogResult = true;
        }

        /// <summary>
        /// Same fixed form as the handler above, with code 107.
        /// </summary>
        private void Button_Click_6(object sender, RoutedEventArgs e)
        {
            DEvent evt = new DEvent();
            evt.code = 107;
            evt.args = new string[] {  };
            this.RData = evt;
            this.DialogResult = true;
        }

        /// <summary>
        /// From here the TL editors (TLWait, TLValue, TLEvent, TLMapMove, TLTriggerMove, TLSwitch)
        /// all receive both the map and the incoming event.
        /// </summary>
        private void Button_Click_7(object sender, RoutedEventArgs e)
        {
            TLWait win = new TLWait(map, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_8(object sender, RoutedEventArgs e)
        {
            TLValue win = new TLValue(map, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// TIf receives null in place of an event, and the map second, so the incoming data is not
        /// given to it. Its result has TIf's own data type, and TIf.DIf2DEvent converts it into the
        /// DEvent this picker returns.
        /// </summary>
        private void Button_Click_9(object sender, RoutedEventArgs e)
        {
            TIf win = new TIf(null, map);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = TIf.DIf2DEvent(win.data);
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Code 204 is the only fixed event in this class that also gets an empty events list. The
        /// returned event therefore starts with a non-null child list instead of whatever DEvent
        /// leaves there by default.
        /// </summary>
        private void Button_Click_10(object sender, RoutedEventArgs e)
        {
            DEvent evt = new DEvent();
            evt.code = 204;
            evt.args = new string[] {  };
            evt.events = new List<DEvent>();
            this.RData = evt;
            this.DialogResult = true;
        }

        /// <summary>
        /// Code 205 is built like the other fixed events, with empty args and events left unset.
        /// </summary>
        private void Button_Click_11(object sender, RoutedEventArgs e)
        {
            DEvent evt = new DEvent();
            evt.code = 205;
            evt.args = new string[] {  };
            this.RData = evt;
            this.DialogResult = true;
        }

        private void Button_Click_12(object sender, RoutedEventArgs e)
        {
            TLEvent win = new TLEvent(map, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_13(object sender, RoutedEventArgs e)
        {
            TLMapMove win = new TLMapMove(map, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Codes 208 and 209 below are fixed events with empty args and need no editor.
        /// </summary>
        private void Button_Click_14(object sender, RoutedEventArgs e)
        {
            DEvent evt = new DEvent();
            evt.code = 208;
            evt.args = new string[] {  };
            this.RData = evt;
            this.DialogResult = true;
        }

        private void Button_Click_15(object sender, RoutedEventArgs e)
        {
            DEvent evt = new DEvent();
            evt.code = 209;
            evt.args = new string[] {  };
            this.RData = evt;
            this.DialogResult = true;
        }

        /// <summary>
        /// TLTriggerMove receives the map and data, like the other TL editors.
        /// </summary>
        private void Button_Click_55(object sender, RoutedEventArgs e)
        {
            TLTriggerMove win = new TLTriggerMove(map, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// TLSwitch follows the same shape, with the map and the incoming event.
        /// </summary>
        private void Button_Click_58(object sender, RoutedEventArgs e)
        {
            TLSwitch win = new TLSwitch(map, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// The effect editors from here (TEFlash, TEShock, TEInColor, TEOutColor, TEWeather and the
        /// picture editors) receive only data, with no map.
        /// </summary>
        private void Button_Click_16(object sender, RoutedEventArgs e)
        {
            TEFlash win = new TEFlash(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_17(object sender, RoutedEventArgs e)
        {
            TEShock win = new TEShock(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_18(object sender, RoutedEventArgs e)
        {
            TEInColor win = new TEInColor(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_19(object sender, RoutedEventArgs e)
        {
            TEOutColor win = new TEOutColor(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_20(object sender, RoutedEventArgs e)
        {
            TEWeather win = new TEWeather(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// TEPicShow, TEPicMove and TEPicDel below all take just the incoming event.
        /// </summary>
        private void Button_Click_21(object sender, RoutedEventArgs e)
        {
            TEPicShow win = new TEPicShow(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_22(object sender, RoutedEventArgs e)
        {
            TEPicMove win = new TEPicMove(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_23(object sender, RoutedEventArgs e)
        {
            TEPicDel win = new TEPicDel(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// As in Button_Click_1, gameType 2 switches editors. TAAnim gets null where TEAnim gets
        /// the map, and both receive data.
        /// </summary>
        private void Button_Click_56(object sender, RoutedEventArgs e)
        {
            if (RV.NowProject.gameType == 2)
            {
                TAAnim win = new TAAnim(null, data);
                win.Owner = this;
                if (win.ShowDialog() == true)
                {
                    this.RData = win.data;
                    this.DialogResult = true;
                }
            }
            else
            {
                TEAnim win = new TEAnim(map, data);
                win.Owner = this;
                if (win.ShowDialog() == true)
                {
                    this.RData = win.data;
                    this.DialogResult = true;
                }
            }   
        }

        /// <summary>
        /// TEAnimDel takes only data.
        /// </summary>
        private void Button_Click_57(object sender, RoutedEventArgs e)
        {
            TEAnimDel win = new TEAnimDel(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_24(object sender, RoutedEventArgs e)
        {
            TEViewMove win = new TEViewMove(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Code 310 is a fixed event with empty args, returned without an editor.
        /// </summary>
        private void Button_Click_25(object sender, RoutedEventArgs e)
        {
            DEvent evt = new DEvent();
            evt.code = 310;
            evt.args = new string[] {  };
            this.RData = evt;
            this.DialogResult = true;
        }

        /// <summary>
        /// TEMove and TEBlock receive the map as well as data.
        /// </summary>
        private void Button_Click_26(object sender, RoutedEventArgs e)
        {
            TEMove win = new TEMove(map, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_48(object sender, RoutedEventArgs e)
        {
            TEBlock win = new TEBlock(map, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// TEValue, TESkill, TEActor and TEEquip take only data. TEHPMP and TEState also take the
        /// map.
        /// </summary>
        private void Button_Click_27(object sender, RoutedEventArgs e)
        {
            TEValue win = new TEValue(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_28(object sender, RoutedEventArgs e)
        {
            TEHPMP win = new TEHPMP(map, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_29(object sender, RoutedEventArgs e)
        {
            TESkill win = new TESkill(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_30(object sender, RoutedEventArgs e)
        {
            TEState win = new TEState(map, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_31(object sender, RoutedEventArgs e)
        {
            TEActor win = new TEActor(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_32(object sender, RoutedEventArgs e)
        {
            TEEquip win = new TEEquip(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// One TENum dialog handles several numeric events. Each call passes a title and a prompt
        /// through RF.T, two integers, the event code (408 here), a value read from
        /// RV.NowSetting.setAll.jumpTimes, and data. Only these arguments tell the variants apart.
        /// </summary>
        private void Button_Click_33(object sender, RoutedEventArgs e)
        {
            TENum win = new TENum(RF.T("范围"), RF.T("请选择一个参数范围"), -1, 99, 408, RV.NowSetting.setAll.jumpTimes, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Code 409 with the integers 0 and 999, and the value taken from
        /// RV.NowSetting.setAll.gravityNum.
        /// </summary>
        private void Button_Click_34(object sender, RoutedEventArgs e)
        {
            TENum win = new TENum(RF.T("重力范围"), RF.T("请选择重力大小范围"), 0, 999, 409, RV.NowSetting.setAll.gravityNum, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Code 410 with 0 and 999 again, and the value taken from RV.NowSetting.setAll.jumpSpeed.
        /// </summary>
        private void Button_Click_35(object sender, RoutedEventArgs e)
        {
            TENum win = new TENum(RF.T("初速范围"), RF.T("请选择初速范围"), 0, 999, 410, RV.NowSetting.setAll.jumpSpeed, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// TEEnemy receives only the map, so the data given to this picker does not reach it.
        /// TEBossBar and TEAddEnemy below do the same.
        /// </summary>
        private void Button_Click_51(object sender, RoutedEventArgs e)
        {
            TEEnemy win = new TEEnemy(map);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_52(object sender, RoutedEventArgs e)
        {
            TEBossBar win = new TEBossBar(map);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_53(object sender, RoutedEventArgs e)
        {
            TEAddEnemy win = new TEAddEnemy(map);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Handler for b4, which the constructor hides when gameType is 0. TELevel receives the map
        /// and data.
        /// </summary>
        private void b4_Click(object sender, RoutedEventArgs e)
        {
            TELevel win = new TELevel(map, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// The event is built from the music chooser's result rather than from an editor's data.
        /// Replace removes every occurrence of RV.WorkPath + "\Data\Audio", case-sensitively, not
        /// only a leading one. With WorkPath C:\P and item C:\P\Data\Audio\bgm\a.ogg, args[0]
        /// becomes \bgm\a.ogg, keeping the leading backslash. The volume is turned into a string by
        /// concatenation. Codes 501, 502, 503 and 507 share this form.
        /// </summary>
        private void Button_Click_36(object sender, RoutedEventArgs e)
        {
            WMusicSelect ms = new WMusicSelect("", 80, false);
            ms.Owner = this;
            if (ms.ShowDialog() == true)
            {
                DEvent evt = new DEvent();
                evt.code = 501;
                evt.args = new string[] { ms.SelectItem.Replace(RV.WorkPath + "\\Data\\Audio", ""), ms.SelectVolume + "" };
                this.RData = evt;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Same as the handler above but with code 502. Only the event code differs.
        /// </summary>
        private void Button_Click_37(object sender, RoutedEventArgs e)
        {
            WMusicSelect ms = new WMusicSelect("", 80, false);
            ms.Owner = this;
            if (ms.ShowDialog() == true)
            {
                DEvent evt = new DEvent();
                evt.code = 502;
                evt.args = new string[] { ms.SelectItem.Replace(RV.WorkPath + "\\Data\\Audio", ""), ms.SelectVolume + "" };
                this.RData = evt;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Same again with code 503.
        /// </summary>
        private void Button_Click_38(object sender, RoutedEventArgs e)
        {
            WMusicSelect ms = new WMusicSelect("", 80, false);
            ms.Owner = this;
            if (ms.ShowDialog() == true)
            {
                DEvent evt = new DEvent();
                evt.code = 503;
                evt.args = new string[] { ms.SelectItem.Replace(RV.WorkPath + "\\Data\\Audio", ""), ms.SelectVolume + "" };
                this.RData = evt;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// The same TEMusicFade editor serves codes 504 and 505. The code is passed in, and the
        /// editor builds the resulting event.
        /// </summary>
        private void Button_Click_39(object sender, RoutedEventArgs e)
        {
            TEMusicFade win = new TEMusicFade(504, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_40(object sender, RoutedEventArgs e)
        {
            TEMusicFade win = new TEMusicFade(505, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Code 506 is a fixed event with no arguments.
        /// </summary>
        private void Button_Click_41(object sender, RoutedEventArgs e)
        {
            DEvent evt = new DEvent();
            evt.code = 506;
            evt.args = new string[] {  };
            this.RData = evt;
            this.DialogResult = true;
        }

        /// <summary>
        /// TENode and TEShop take only the incoming event.
        /// </summary>
        private void Button_Click_42(object sender, RoutedEventArgs e)
        {
            TENode win = new TENode(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_43(object sender, RoutedEventArgs e)
        {
            TEShop win = new TEShop(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// For gameType 2, TESelfUI is opened with null instead of data. Window.GetWindow(this)
        /// returns this window itself, so ownership matches the other handlers. Other game types
        /// use TEUI with data.
        /// </summary>
        private void Button_Click_44(object sender, RoutedEventArgs e)
        {
            if (RV.NowProject.gameType == 2)
            {
                TESelfUI win = new TESelfUI(null);
                win.Owner = Window.GetWindow(this);
                if (win.ShowDialog() == true)
                {
                    this.RData = win.data;
                    this.DialogResult = true;
                }
            }
            else
            {
                TEUI win = new TEUI(data);
                win.Owner = this;
                if (win.ShowDialog() == true)
                {
                    this.RData = win.data;
                    this.DialogResult = true;
                }
            }
        }

        /// <summary>
        /// Code 603 uses TENum with the fixed integers −9999999, 99999999 and 100 instead of values
        /// from the project settings.
        /// </summary>
        private void Button_Click_45(object sender, RoutedEventArgs e)
        {
            TENum win = new TENum(RF.T("金钱范围"), RF.T("请选择一个参数范围"), -9999999, 99999999, 603, 100, data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Codes 604 and 605 are fixed events with empty args.
        /// </summary>
        private void Button_Click_46(object sender, RoutedEventArgs e)
        {
            DEvent evt = new DEvent();
            evt.code = 604;
            evt.args = new string[] {  };
            this.RData = evt;
            this.DialogResult = true;
        }

        private void Button_Click_47(object sender, RoutedEventArgs e)
        {
            DEvent evt = new DEvent();
            evt.code = 605;
            evt.args = new string[] {  };
            this.RData = evt;
            this.DialogResult = true;
        }

        /// <summary>
        /// TEScript, TEAddItem and TEMainUI take only the incoming event.
        /// </summary>
        private void Button_Click_49(object sender, RoutedEventArgs e)
        {
            TEScript win = new TEScript(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_50(object sender, RoutedEventArgs e)
        {
            TEAddItem win = new TEAddItem(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_54(object sender, RoutedEventArgs e)
        {
            TEMainUI win = new TEMainUI(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// The TU editors from here (TUMove, TUDispose, TUCheckIndex, TUPictrue, TUSize, TUText,
        /// TUIf, TUAngle) all receive only data.
        /// </summary>
        private void Button_Click_60(object sender, RoutedEventArgs e)
        {
            TUMove win = new TUMove(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_61(object sender, RoutedEventArgs e)
        {
            TUDispose win = new TUDispose(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Code 703 is a fixed event returned without an editor.
        /// </summary>
        private void Button_Click_62(object sender, RoutedEventArgs e)
        {
            DEvent evt = new DEvent();
            evt.code = 703;
            evt.args = new string[] {  };
            this.RData = evt;
            this.DialogResult = true;
        }

        private void Button_Click_63(object sender, RoutedEventArgs e)
        {
            TUCheckIndex win = new TUCheckIndex(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_64(object sender, RoutedEventArgs e)
        {
            TUPictrue win = new TUPictrue(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_65(object sender, RoutedEventArgs e)
        {
            TUSize win = new TUSize(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_66(object sender, RoutedEventArgs e)
        {
            TUText win = new TUText(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_67(object sender, RoutedEventArgs e)
        {
            TUIf win = new TUIf(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Same TESelfUI class as the gameType 2 branch of Button_Click_44, but here it receives
        /// the incoming event instead of null.
        /// </summary>
        private void Button_Click_68(object sender, RoutedEventArgs e)
        {
            TESelfUI win = new TESelfUI(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Code 709 is a fixed event with empty args.
        /// </summary>
        private void Button_Click_69(object sender, RoutedEventArgs e)
        {
            DEvent evt = new DEvent();
            evt.code = 709;
            evt.args = new string[] {  };
            this.RData = evt;
            this.DialogResult = true;
        }

        private void Button_Click_70(object sender, RoutedEventArgs e)
        {
            TUAngle win = new TUAngle(data);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// The avg_a handlers belong to buttons the constructor shows only for gameType 2.
        /// TAStoryMove receives null for both arguments, so neither the map nor the incoming event
        /// reaches it. Owner is set through Window.GetWindow(this), which is this window itself.
        /// </summary>
        private void avg_a1_Click(object sender, RoutedEventArgs e)
        {
            TAStoryMove win = new TAStoryMove(null, null);
            win.Owner = Window.GetWindow(this);
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// TACG and TABGM below are opened the same way, with two nulls.
        /// </summary>
        private void avg_a2_Click(object sender, RoutedEventArgs e)
        {
            TACG win = new TACG(null, null);
            win.Owner = Window.GetWindow(this);
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void avg_a3_Click(object sender, RoutedEventArgs e)
        {
            TABGM win = new TABGM(null, null);
            win.Owner = Window.GetWindow(this);
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Code 223 is returned directly with empty args.
        /// </summary>
        private void avg_a4_Click(object sender, RoutedEventArgs e)
        {
            DEvent evt = new DEvent();
            evt.code = 223;
            evt.args = new string[] {  };
            this.RData = evt;
            this.DialogResult = true;
        }

        /// <summary>
        /// TATalkShock receives a single null.
        /// </summary>
        private void avg_a5_Click(object sender, RoutedEventArgs e)
        {
            TATalkShock win = new TATalkShock(null);
            win.Owner = Window.GetWindow(this);
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Same chooser flow as Button_Click_36, but with code 507 and the owner set through
        /// Window.GetWindow. The audio root is stripped from the path and the volume is stored as
        /// text.
        /// </summary>
        private void avg_a6_Click(object sender, RoutedEventArgs e)
        {
            WMusicSelect ms = new WMusicSelect("", 80, false);
            ms.Owner = Window.GetWindow(this);
            if (ms.ShowDialog() == true)
            {
                DEvent evt = new DEvent();
                evt.code = 507;
                evt.args = new string[] { ms.SelectItem.Replace(RV.WorkPath + "\\Data\\Audio", ""), ms.SelectVolume + "" };
                this.RData = evt;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Code 508 is a fixed event with no arguments.
        /// </summary>
        private void avg_a7_Click(object sender, RoutedEventArgs e)
        {
            DEvent evt = new DEvent();
            evt.code = 508;
            evt.args = new string[] {  };
            this.RData = evt;
            this.DialogResult = true;
        }

        /// <summary>
        /// avg_b12 is shown only for gameType 2. TADif, unlike TMDif, gets null for both arguments.
        /// </summary>
        private void avg_b12_Click(object sender, RoutedEventArgs e)
        {
            TADif win = new TADif(null, null);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Declared after the other tab handlers but follows the same pattern: panel p9 and stored
        /// index 8, which Window_Loaded maps back to t9.
        /// </summary>
        private void t9_Checked(object sender, RoutedEventArgs e)
        {
            this.HidePlane();
            this.p9.Visibility = Visibility.Visible;
            oldSelect = 8;
        }

        /// <summary>
        /// The remaining TA editors (TAInput, TAUserItem, TALoad, TAShopItem, TAWebBGM) are all
        /// opened with two nulls and this window as Owner.
        /// </summary>
        private void Button_Click_59(object sender, RoutedEventArgs e)
        {
            TAInput win = new TAInput(null, null);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Code 801 is a fixed event with an empty args array.
        /// </summary>
        private void Button_Click_71(object sender, RoutedEventArgs e)
        {
            DEvent evt = new DEvent();
            evt.code = 801;
            evt.args = new string[] { };
            this.RData = evt;
            this.DialogResult = true;
        }

        private void Button_Click_72(object sender, RoutedEventArgs e)
        {
            TAUserItem win = new TAUserItem(null, null);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_73(object sender, RoutedEventArgs e)
        {
            TALoad win = new TALoad(null, null);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_74(object sender, RoutedEventArgs e)
        {
            TAShopItem win = new TAShopItem(null, null);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }

        private void Button_Click_75(object sender, RoutedEventArgs e)
        {
            TAWebBGM win = new TAWebBGM(null, null);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                this.RData = win.data;
                this.DialogResult = true;
            }
        }
    }
}
