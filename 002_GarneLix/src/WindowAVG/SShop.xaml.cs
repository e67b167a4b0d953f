/*
 * Edits the list of shop entries (`OneDShop`) held in the settings window's `ESet.oneSet.shops`.
 * `init` binds that list and restores the last selection. Selecting a row loads the item into the
 * fields through `initItem`. Each field handler writes its value into `now` and calls `editor`,
 * which passes the change on to the owning window's `edit`. Add, paste, delete and move change the
 * list, then rebuild the rows with `listInit`. The update button checks the project's key type and
 * the remote update status before calling `SubCommodity`.
 */
using garneLix._selviza;
using GarneLix._selviza;
using GarneLix.Contrl;
using GarneLix.window;
using garneLix.DataAvg;
using GarneLix.Data;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace garneLix.WindowAVG {
	using Root = GarneLix.Root;
	/// <summary>
	/// SShop.xaml 的交互逻辑
	/// </summary>
	public partial class SShop : UserControl {
		/// <summary>
		/// Stays null until `init` runs, so `editor` and `list_SelectionChanged` do nothing before
		/// then.
		/// </summary>
		WSettingAVG win;
		List<OneDShop> data;
		/// <summary>
		/// The item shown in the fields. It is null until a row is selected and again after the
		/// last item is deleted, which is why almost every handler checks it first.
		/// </summary>
		OneDShop now;
		public SShop() {
			InitializeComponent();
		}
		private void UserControl_Loaded(object sender, RoutedEventArgs e) {
			
		}
		private void EventList_onChange() {
			editor();
		}
		void editor() {
			if (win == null) return;
			win.edit();
		}
		private int makeID() {
			return win.ESet.oneSet.MakeShopId();
}
		/// <summary>
		/// True only while `initItem` fills the controls, so change handlers fired by that filling
		/// do not write back into `now`.
		/// </summary>
		bool isInit = false;
		/// <summary>
		/// Static, so it is shared by every instance and outlives the control. `init` restores the
		/// selection from it, and the move buttons use it as the position of `now` in `data`.
		/// </summary>
		static int oldIndex;
		public void init(WSettingAVG win) {
			this.win = win;
			data = win.ESet.oneSet.shops;
			listInit(oldIndex);
			list.SelectedIndex = oldIndex;
			// With any key type other than 1 the update button is disabled and the explanatory
			// text shown; `Button_Click` checks the same condition again.
			if (Root.RV.NowProject.getKeyType() != 1) {
				updateButton.IsEnabled = false;
				updateText.Visibility = Visibility.Visible;
			}
		}
		private void initItem(OneDShop data) {
			isInit = true;
			now = data;
			cid.Text = lang(66726)+now.id;
			cname.Text = now.name;
			cmsg.Text = now.desc;
			win.selectEventS(cType, (short)now.type);
			setPic();
			cprice.Value = now.price;
			climit.Value = now.limit;
			win.selectEventS(cStatus, (short)now.status);
			cWeights.Value = now.weights;
			creadP.IsChecked = now.needCoupon;
			ccouponNum.Value = now.couponNum;
			win.selectEventS(cdiscountType, (short)now.discountType);
			cdiscountPrice.Value = now.discountPrice;
			cdiscountDec.Text = now.discountDesc;
			// Discount type 0 disables the discount fields and clears both times on the item
			// itself. This happens here directly, without going through `editor`.
			if (now.discountType == 0) {
				cdiscountPrice.IsEnabled = false;
				cdiscountDec.IsEnabled = false;
				ctime1.IsEnabled = false;
				ctime2.IsEnabled = false;
				now.discountBegin = 0;
				now.discountEnd = 0;
			} else {
				cdiscountPrice.IsEnabled = true;
				cdiscountDec.IsEnabled = true;
				ctime1.IsEnabled = true;
				ctime2.IsEnabled = true;
			}
			// A zero time is shown as placeholder text. Any other value is converted and formatted
			// with the format string from `lang(66756)`.
			if(now.discountBegin == 0) {
				ctime1.setText(lang(66740));
			} else {
				ctime1.setText(Root.RF.GetTimeText(now.discountBegin).ToString(lang(66756)));
			}
			if (now.discountEnd == 0) {
				ctime2.setText(lang(66740));
			} else {
				ctime2.setText(Root.RF.GetTimeText(now.discountEnd).ToString(lang(66756)));
			}
			isInit = false;
		}

		private void add_Click(object sender, RoutedEventArgs e) {
			editor();
			// The new item gets the next id from `MakeShopId`, and the rebuilt list selects it as
			// the last row.
			int id = makeID();
			data.Add(new OneDShop(id));
			listInit(data.Count - 1);
		}

		private void list_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (list.SelectedItem == null || win == null) return;
			g1.IsEnabled = true;
			ListBoxItem li = list.SelectedItem as ListBoxItem;
			// Remembered for the move buttons and for the next `init`.
			oldIndex = list.SelectedIndex;
			initItem(li.Tag as OneDShop);
		}
		public void listInit(int index = 0) {
			list.Items.Clear();
			for (int i = 0; i < data.Count; i++) {
				ListBoxItem li = new ListBoxItem();
				// The id is padded to four digits, so id 7 named "Sword" shows as "0007)Sword";
				// `cname_TextChanged` builds the same label.
				li.Content = data[i].id.ToString("0000") + ")" + data[i].name;
				li.Tag = data[i];
				list.Items.Add(li);
			}
			// Setting the index raises `list_SelectionChanged`, which loads the row into the
			// fields. The earlier `Clear` can raise it with no selected item, and that case
			// returns early.
			list.SelectedIndex = index;
		}
		private void list_onCopy(int index) {
			if (list.SelectedItem == null) return;
			ListBoxItem li = list.SelectedItem as ListBoxItem;
			OneDShop dels = li.Tag as OneDShop;
			Root.RF.SaveToClipboard<OneDShop>(dels);
		}
		private void list_onPast(int index) {
			OneDShop d = Root.RF.LoadForClipboard<OneDShop>(lang(28370));
			if (d != null) {
				// A pasted item gets a fresh id so it does not repeat the id of the copied item.
				d.id = makeID();
				data.Add(d);
				listInit(data.Count - 1);
				editor();
			}
		}
		private void list_onDel(int index) {
			if (list.SelectedItem == null) return;
			editor();
			ListBoxItem li = list.SelectedItem as ListBoxItem;
			OneDShop del = li.Tag as OneDShop;
			data.Remove(del);
			// After a deletion the selection goes back to the first row, because the deleted row's
			// index may no longer exist. With no row left the deleted item is let go and the editor
			// disabled.
			if (data.Count == 0) {
				now = null;
				g1.IsEnabled = false;
			}
			listInit(0);
		}

		private void icon_MouseDown(object sender, MouseButtonEventArgs e) {
			if (now == null) return;
			WResSelect s = new WResSelect(9, now.icon != "", -1, now.icon);
			s.Owner = Window.GetWindow(this);
			// On OK the icon is stored relative to the `Media` folder: with `WorkPath` "C:\p\",
			// "C:\p\Media\a\b.png" becomes "a\b.png". On cancel, the icon is cleared only if the
			// dialog reports deletion. `editor` runs in every case.
			if ((bool)s.ShowDialog() == true) {
				now.icon = (s.SelectItem as string).Replace(Root.RV.WorkPath + @"Media\", "");
				setPic();
			} else {
				if (s.isDel) {
					now.icon = "";
					setPic();
				}
			}
			editor();
		}
		private void setPic() {
			string path = Root.RV.WorkPath + @"Media\";
			icon.initBackground(Root.RF.CacheGet(path + now.icon, false), 10, 110, 100);
		}
		private void ctime_onClick(object obj) {
			editor();
		}

		private void cname_TextChanged(object sender, TextChangedEventArgs e) {
			if (now == null || isInit) return;
			now.name = cname.Text;
			ListBoxItem li = list.SelectedItem as ListBoxItem;
			// Updates the current row's label in place rather than rebuilding the list, so the
			// selection and the text box focus are kept.
			li.Content = now.id.ToString("0000") + ")" + now.name;
			editor();
		}

		private void cmsg_TextChanged(object sender, TextChangedEventArgs e) {
			if (now == null || isInit) return;
			now.desc = cmsg.Text;
			editor();
		}

		private void upChapter_Click(object sender, RoutedEventArgs e) {
			// With `oldIndex` 3, the item is removed at 3 and inserted at 2. Selecting row 2 then
			// updates `oldIndex` through the selection handler.
			if (now != null && !isInit && oldIndex > 0) {
				editor();
				data.RemoveAt(oldIndex);
				data.Insert(oldIndex - 1, now);
				listInit(oldIndex - 1);
			}
		}

		private void downChapter_Click(object sender, RoutedEventArgs e) {
			if (now != null && !isInit && oldIndex < data.Count - 1) {
				editor();
				data.RemoveAt(oldIndex);
				data.Insert(oldIndex + 1, now);
				listInit(oldIndex + 1);
			}
		}
		
		private void ctime_onClick_1(object obj) {
			if (now == null || isInit) return;
			OneWTime time = new OneWTime(now.discountBegin);
			time.Owner = Window.GetWindow(this);
			if ((bool)time.ShowDialog() == true) {
				DateTime t = time.selectTime;
				// The chosen date is stored as the number returned by `GetTimeData`, the same form
				// used by the zero checks.
				now.discountBegin = Root.RF.GetTimeData(t);
				ctime1.setText(Root.RF.GetTimeText(now.discountBegin).ToString(lang(66756)));
				editor();
			}
		}

		private void timeDel_Click(object sender, RoutedEventArgs e) {
			if (now == null || isInit) return;
			editor();
			now.discountBegin = 0;
			ctime1.setText(lang(66740));
		}
		
		/// <summary>
		/// `win.application()` runs before any check. A status of 1 from `getBookUpdateStatus`
		/// stops the submission, as does a nonzero response code, which is shown together with its
		/// message.
		/// </summary>
		private void Button_Click(object sender, RoutedEventArgs e) {
			win.application();
			if (Root.RV.NowProject.getKeyType() != 1) {
				MessageBox.Show(lang(66798));
				return;
			}
			DJo d = Root.RN.getBookUpdateStatus();
			if (d.code == 0) {
				// The name of the JSON field holding the status also comes from `lang`.
				int status = (d.json as JToken).Value<int>(lang(66822));
				if (status == 1) {
					MessageBox.Show(lang(66868));
					return;
				}
			} else {
				MessageBox.Show(lang(66930) + d.code + "\n" + d.msg);
				return;
			}
			d = Root.RN.SubCommodity();
			if (d.code == 0) {
				MessageBox.Show(lang(66956), lang(58516));
			} else {
				MessageBox.Show(lang(66968) + d.msg, lang(66982));
			}
		}

		private void cType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			// The controls may still be null while the XAML is being built. This handler does not
			// check `isInit` or `now`, so it also runs during `initItem`.
			if (climit == null || creadP == null || cType.SelectedIndex == -1) return;
			editor();
			// Types at index 0 and 1 fix the limit at 1 and turn off the coupon option. Other
			// types reset the limit to 0 and make both editable.
			if(cType.SelectedIndex == 0 || cType.SelectedIndex == 1) {
				climit.Value = 1;
				creadP.IsChecked = false;
				climit.IsEnabled = false;
				creadP.IsEnabled = false;
			} else {
				climit.Value = 0;
				creadP.IsChecked = false;
				creadP.IsEnabled = true;
				climit.IsEnabled = true;
			}
			// The stored type comes from the item's `Tag`, not from its index.
			now.type = int.Parse((cType.SelectedItem as ComboBoxItem).Tag as string);
		}

		private void cprice_OnValueChanged(iFNumberBox sender) {
			if (now == null || isInit) return;
			editor();
			now.price = (int)cprice.Value;
		}

		private void climit_OnValueChanged(iFNumberBox sender) {
			if (now == null || isInit) return;
			editor();
			now.limit = (int)climit.Value;
		}

		private void creadP_Checked(object sender, RoutedEventArgs e) {
			if (ccouponNum == null) return;
			// While an item is being shown (the type list resets the check box first) only the
			// field follows the check box; the item keeps its own value.
			if(creadP.IsChecked == true) {
				if (!isInit) now.needCoupon = true;
				ccouponNum.IsEnabled = true;
			} else {
				if (!isInit) now.needCoupon = false;
				ccouponNum.IsEnabled = false;
			}
		}

		private void cStatus_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (now == null || isInit || cStatus.SelectedIndex == -1) return;
			editor();
			now.status = int.Parse((cStatus.SelectedItem as ComboBoxItem).Tag as string);
		}

		private void cWeights_OnValueChanged(iFNumberBox sender) {
			if (now == null || isInit) return;
			editor();
			now.weights = (int)cWeights.Value;
		}
		
		private void ctime2_onClick(object obj) {
			if (now == null || isInit) return;
			OneWTime time = new OneWTime(now.discountEnd);
			time.Owner = Window.GetWindow(this);
			if ((bool)time.ShowDialog() == true) {
				DateTime t = time.selectTime;
				now.discountEnd = Root.RF.GetTimeData(t);
				ctime2.setText(Root.RF.GetTimeText(now.discountEnd).ToString(lang(66756)));
				editor();
			}
		}

		private void timeDel2_Click(object sender, RoutedEventArgs e) {
			if (now == null || isInit) return;
			editor();
			now.discountEnd = 0;
			ctime2.setText(lang(66740));
		}

		private void cdiscountDec_TextChanged(object sender, TextChangedEventArgs e) {
			if (now == null || isInit) return;
			editor();
			now.discountDesc = cdiscountDec.Text;
		}

		private void cdiscountPrice_OnValueChanged(iFNumberBox sender) {
			if (now == null || isInit) return;
			editor();
			now.discountPrice = (int)cdiscountPrice.Value;
		}

		private void cdiscountType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (now == null || isInit || cdiscountType.SelectedIndex == -1) return;
			editor();
			// The stored value comes from the `Tag`, while the branches below test the list index.
			now.discountType = (int.Parse((cdiscountType.SelectedItem as ComboBoxItem).Tag as string));
			if(cdiscountType.SelectedIndex == 0) {
				cdiscountPrice.IsEnabled = false;
				cdiscountDec.IsEnabled = false;
				ctime1.IsEnabled = false;
				ctime2.IsEnabled = false;
				// Called directly with null arguments; those handlers use neither argument, and
				// they reset both times to zero and to placeholder text.
				timeDel_Click(null, null);
				timeDel2_Click(null, null);
			} else {
				if(cdiscountType.SelectedIndex == 2 || cdiscountType.SelectedIndex == 3) {
					cdiscountPrice.Value = 0;
					cdiscountPrice.IsEnabled = false;
					// Setting the description raises `cdiscountDec_TextChanged`, which writes this
					// text into `now.discountDesc`.
					cdiscountDec.Text = lang(66994);
				} else {
					cdiscountPrice.IsEnabled = true;
					cdiscountDec.Text = lang(67002);
				}
				cdiscountDec.IsEnabled = true;
				ctime1.IsEnabled = true;
				ctime2.IsEnabled = true;
				// Only unset times get defaults: the start becomes now and the end seven days
				// later. For example, choosing a discount on day D gives D to D+7.
				if(now.discountBegin == 0) {
					DateTime t = DateTime.Now;
					now.discountBegin = Root.RF.GetTimeData(t);
					ctime1.setText(Root.RF.GetTimeText(now.discountBegin).ToString(lang(66756)));
				}
				if (now.discountEnd == 0) {
					DateTime t = DateTime.Now;
					t = t.AddDays(7);
					now.discountEnd = Root.RF.GetTimeData(t);
					ctime2.setText(Root.RF.GetTimeText(now.discountEnd).ToString(lang(66756)));
				}
			}
		}

		private void ccouponNum_OnValueChanged(iFNumberBox sender) {
			if (now == null || isInit) return;
			editor();
			now.couponNum = (int)ccouponNum.Value;
		}
	}
}
