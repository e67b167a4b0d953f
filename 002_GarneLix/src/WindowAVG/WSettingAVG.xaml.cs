/*
 * Edits AVG settings on a working copy `ESet` taken from `RV.NowSettingAVG`, and writes it back
 * and saves only through `application`. Each tab is initialised when it is selected and receives
 * this window, so tab controls can use the shared helpers here. Those helpers fill and select
 * combo boxes, pick animations and music, and read `ESet` or global `RV` data. Closing the window
 * updates the main title, renames the matching recent-project entry, refreshes the AVG canvas and
 * remembers the open tab for the next instance.
 */
using garneLix.DataAvg;
using garneLix.mod;
using garneLix.Data;
using GarneLix.Data;
using GarneLix.Root;
using System;
using System.Windows;
using System.Windows.Controls;

namespace garneLix.WindowAVG {
	/// <summary>
	/// WSettingAVG.xaml 的交互逻辑
	/// </summary>
	public partial class WSettingAVG : Window {

		/// <summary>
		/// Edits land here first; closing through `Button_Click_2` without applying leaves
		/// `RV.NowSettingAVG` untouched.
		/// </summary>
		public DSetAVG ESet;

		/// <summary>
		/// Static so the value outlives the window: it is written in `Window_Closing` and restored
		/// in `Window_Loaded`.
		/// </summary>
		public static int oldIndex = 0;

		public WSettingAVG() {
			InitializeComponent();
			ESet = RP.Copy(RV.NowSettingAVG);
		}
		/// <summary>
		/// Clears `RV.isSave` and disables `aln` until `edit` turns it back on after a further
		/// change.
		/// </summary>
		public void application() {
			RV.NowSettingAVG = RP.Copy(ESet);
			RV.NowSettingAVG.save();
			RV.isSave = false;
			aln.IsEnabled = false;
		}
		public void edit() {
			aln.IsEnabled = true;
		}

		private void Button_Click(object sender, RoutedEventArgs e) {
			application();
		}

		private void Button_Click_1(object sender, RoutedEventArgs e) {
			application();
			Close();
		}

		private void Button_Click_2(object sender, RoutedEventArgs e) {
			Close();
		}

		private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			// `SelectionChanged` bubbles up from nested selectors such as combo boxes inside the
			// tabs. Without this check, changing a combo box would re-initialise the current tab.
			if (e.Source is TabControl) {
                CloseThread();
                // Tab indexes do not follow the field names: for example, index 1 initialises `t6`
                // and index 2 initialises `t2`.
                int index = tabControl.SelectedIndex;
				if (index == 0) {
					t1.init(this);
				} else if (index == 2) {
					t2.init(this);
				} else if (index == 3) {
					t3.init(this);
				} else if (index == 4) {
					t4.initAVG(this, ESet.setAnim);
				} else if (index == 5) {
					t5.initAVG(this);
				} else if (index == 6) {
					chapter.init(this);
				} else if (index == 7) {
                    shop.init(this);
                } else if (index == 1) {
					t6.init(this);
				}
			}
		}

		void CloseThread() {
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			CloseThread();
			if (RV.Is1001) {
				RV.MainWindow.mainTitle.Content = "1001Plane:" + RV.NowProject.name;
			} else {
				RV.MainWindow.mainTitle.Content = "AVG:" + RV.NowProject.name;
			}

			// The loop does not break, so if several entries share the key, the last one is
			// renamed. If none match, nothing is saved.
			int index = -1;
			for (int i = 0; i < RV.TInfo.oldpj.Count; i++) {
				var oldp = RV.TInfo.oldpj[i];
				if (oldp.projectKey == RV.NowProject.key) {
					index = i;
				}
			}
			if (index != -1) {
				var oldp = RV.TInfo.oldpj[index];
				oldp.Name = RV.NowProject.name;
				RV.TInfo.save();
			}
			RV.MainWindow.mainPlaneAVG.canvas.updateSelf();
			oldIndex = tabControl.SelectedIndex;

			GC.Collect();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e) {
			// When this differs from the current selection, it raises `SelectionChanged`, which
			// initialises the remembered tab.
			tabControl.SelectedIndex = oldIndex;
			top.title.Text = RF.T("iF_AVG.WindowAVG.WSettingAVG.laber.title");
			// The chapter and shop tabs (indexes 6 and 7) are shown only in 1001 mode.
			if (RV.Is1001) {
				chapterTab.Visibility = Visibility.Visible;
                shopTab.Visibility = Visibility.Visible;
            }
        }

		private void iFWindowTop_helpEvent() {
			RF.openUrl("https://help.example/item/1307.html");
		}

		private void Button_Click_in(object sender, RoutedEventArgs e) {
			if (RF.NoActivity(Window.GetWindow(this), RF.T("avg_001"))) {
				return;
			}
			if (RV.NowProject.gameType == 2) {
				System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
				openFileDialog.Filter = "iF Pack File | *.if;*.ifp | " + RF.T("iF_Window.WProjectItem.main") + " | *.ifpx";
                openFileDialog.Title = RF.T("iF_AVG.WindowAVG.WSettingAVG.t1.res.input.title");
				if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
					string file = openFileDialog.FileName;
					DOutRes r = new DOutRes(file);
					// An empty pack skips the dialog. Otherwise `application` runs after the
					// dialog closes, whatever its result.
					if (r.pack.Length > 0) {
						GarneLix.window.WInResAVG wIn = new GarneLix.window.WInResAVG(r, ESet);
						wIn.Owner = Window.GetWindow(this);
						wIn.ShowDialog();
						application();
					}
				}
			}
		}

		private void Button_Click_out(object sender, RoutedEventArgs e) {
			if (RF.NoSelfProject()) {
				MessageBox.Show(RF.T("iF_AVG.WindowAVG.WSettingAVG.t1.res.title.out.msg01"));
				return;
			}
			if (RV.NowProject.gameType == 2) {
				GarneLix.window.WOutResAVG wOut = new GarneLix.window.WOutResAVG();
				wOut.Owner = Window.GetWindow(this);
				wOut.ShowDialog();
			}
		}



		public void initAction(ComboBox cb) {
		}

		/// <summary>
		/// Selects the first item whose `Int16` tag equals `id` and returns true. Otherwise it
		/// selects item 0 and returns false; for example, with tags 0, 3 and 5, an `id` of 4
		/// selects item 0.
		/// </summary>
		public bool selectEquip(ComboBox cb, Int16 id) {
			bool isFind = false;
			for (int i = 0; i < cb.Items.Count; i++) {
				ComboBoxItem cbi = cb.Items[i] as ComboBoxItem;
				if ((Int16)cbi.Tag == id) {
					cbi.IsSelected = true;
					isFind = true;
					return true;
				}
			}
			if (isFind == false) {
				ComboBoxItem cbi = cb.Items[0] as ComboBoxItem;
				cbi.IsSelected = true;
			}
			return false;
		}

		public void initEvent(ComboBox cb) {
			cb.Items.Clear();
			ComboBoxItem cb2 = new ComboBoxItem();
			cb2.Content = RF.T("iF_AVG.WindowAVG.WSettingAVG.null");
			// The tag is a boxed `Int16` because the select helpers unbox with `(Int16)`, and
			// unboxing needs the exact type.
			cb2.Tag = (Int16)0;
			cb.Items.Add(cb2);
			for (int i = 0; i < ESet.setEvent.Count; i++) {
				ComboBoxItem cb3 = new ComboBoxItem();
				cb3.Content = ESet.setEvent[i].id + ":" + ESet.setEvent[i].name;
				cb3.Tag = (Int16)ESet.setEvent[i].id;
				cb.Items.Add(cb3);
			}
		}

		/// <summary>
		/// There is no break, so every matching item is flagged, and in a single-selection combo
		/// box the last match stays selected.
		/// </summary>
		public void selectEvent(ComboBox cb, Int16 id) {
			for (int i = 0; i < cb.Items.Count; i++) {
				ComboBoxItem cbi = cb.Items[i] as ComboBoxItem;
				//有可能非法格式。
				if ((Int16)cbi.Tag == id) {
					cbi.IsSelected = true;
				}
			}
		}

		public void selectEventS(ComboBox cb, Int16 id) {
			for (int i = 0; i < cb.Items.Count; i++) {
				ComboBoxItem cbi = cb.Items[i] as ComboBoxItem;
				// This variant is for combo boxes whose tags are strings, which are parsed to
				// `Int16` before comparing.
				if (Int16.Parse((string)cbi.Tag) == id) {
					cbi.IsSelected = true;
				}
			}
		}

		public void selectBullet(ComboBox cb, Int16 id) {
			for (int i = 0; i < cb.Items.Count; i++) {
				ComboBoxItem cbi = cb.Items[i] as ComboBoxItem;
				if ((Int16)cbi.Tag == id) {
					cbi.IsSelected = true;
				}
			}
		}

		public void selectAttribute(ComboBox cb, Int16 id) {
			for (int i = 0; i < cb.Items.Count; i++) {
				ComboBoxItem cbi = cb.Items[i] as ComboBoxItem;
				if ((Int16)cbi.Tag == id) {
					cbi.IsSelected = true;
				}
			}
		}

		/// <summary>
		/// Returns the id only when the animation is found. When `id` is 0 or less, or has no
		/// animation, the button shows the null text and 0 is returned; for example, a missing id 7
		/// gives 0, so the caller can store a cleared id.
		/// </summary>
		public Int16 setAnim(Button anim, Int16 id) {
			if (id <= 0) {
				anim.Content = RF.T("iF_AVG.WindowAVG.WSettingAVG.null");
			} else {
				DResAnimBase r = RV.NowRes.FindResAnim(id);
				if (r == null) {
					anim.Content = RF.T("iF_AVG.WindowAVG.WSettingAVG.null");
				} else {
					anim.Content = r.name;
					return r.id;
				}
			}
			return 0;
		}

		/// <summary>
		/// A confirmed dialog gives the new id, a cancel with delete gives 0, and a plain cancel
		/// keeps `id`.
		/// </summary>
		public Int16 selectAnim(Int16 id) {
			GarneLix.window.WAnimSelect wAnim = new GarneLix.window.WAnimSelect(id, id > 0);
			wAnim.Owner = Window.GetWindow(this);
			if (wAnim.ShowDialog() == true) {
				return wAnim.SelectId;
			} else {
				if (wAnim.isDel) {
					return 0;
				} else {
					return id;
				}
			}
		}

		public void selectActor(ComboBox cb, Int16 id) {
			for (int i = 0; i < cb.Items.Count; i++) {
				ComboBoxItem cbi = cb.Items[i] as ComboBoxItem;
				if ((Int16)cbi.Tag == id) {
					cbi.IsSelected = true;
				}
			}
		}

		/// <summary>
		/// Works with `SelectUI`, which compares these tags as `int`.
		/// </summary>
		public void initUI(ComboBox cb) {
			cb.Items.Clear();

			for (int i = 0; i < RV.UIs.uis.Count; i++) {
				ComboBoxItem cb2 = new ComboBoxItem();
				cb2.Content = RV.UIs.uis[i].id + ":" + RV.UIs.uis[i].name;
				cb2.Tag = RV.UIs.uis[i].id;
				cb.Items.Add(cb2);
			}
		}

        public void initCtrl(ComboBox cb) {
            cb.Items.Clear();

            for (int i = 0; i < RV.UIs.ctrls.Count; i++) {
                ComboBoxItem cb2 = new ComboBoxItem();
                cb2.Content = RV.UIs.ctrls[i].id + ":" + RV.UIs.ctrls[i].name;
                cb2.Tag = RV.UIs.ctrls[i].id;
                cb.Items.Add(cb2);
            }
        }

        public void SelectUI(ComboBox cb, int id) {
			for (int i = 0; i < cb.Items.Count; i++) {
				ComboBoxItem cbi = cb.Items[i] as ComboBoxItem;
				if ((int)cbi.Tag == id) {
					cbi.IsSelected = true;
				}
			}
		}

        public void initMusic(Button bt, DSetSound sound) {
            bt.Content = sound.file == "" ? RF.T("iF_AVG.WindowAVG.WSettingAVG.null") : sound.file;
		}

		/// <summary>
		/// Changes `sound` in place. On confirm, the `RV.WorkPath\avgmod\sound\` text is removed
		/// from the path, so `...\avgmod\sound\bgm\a.ogg` becomes `bgm\a.ogg`. A cancel with delete
		/// empties the file name, and a plain cancel leaves `sound` unchanged.
		/// </summary>
		public void setMusic(DSetSound sound) {
			GarneLix.window.WMusicSelect wMusic = new GarneLix.window.WMusicSelect(sound.file, sound.volume, sound.file != "");
			wMusic.Owner = this;
			if (wMusic.ShowDialog() == true) {
				sound.file = wMusic.SelectItem.Replace(RV.WorkPath + "\\avgmod\\sound\\", "");
				sound.volume = (Int16)wMusic.SelectVolume;
			} else {
				if (wMusic.isDel) {
					sound.file = "";
				}
			}
		}
	}
}
