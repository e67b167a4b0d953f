/*
 * A modal dialog that edits one DIfItem condition and hands the result back through the public
 * item field and DialogResult. The constructor builds the operator lists, fills the chapter and
 * shop lists when RV.Is1001 is set, and takes either a fresh default item or the value from
 * RP.Copy(item) as the working data. On load, init resets every input and then shows the fields of
 * data on the tab picked by data.type (0, 3 or 4). okBtu_Click writes the inputs back into data
 * according to the selected tab's Tag. OK returns data, cancel returns null with false, and delete
 * returns null with true.
 */
using garneLix._selviza;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger
{
    /// <summary>
    /// TIfItemAVG.xaml 的交互逻辑
    /// </summary>
    public partial class TIfItemAVG : WToolsBase
    {
        /// <summary>
        /// Working item that the dialog edits. It comes from the constructor and is read and
        /// rewritten by init, updateValuePlane and okBtu_Click.
        /// </summary>
        private DIfItem data;

        /// <summary>
        /// Variable chosen as the left operand. Its type picks the operator list in updateCombox
        /// and the value editor in updateValuePlane, and okBtu_Click uses it to decide how to store
        /// num2.
        /// </summary>
        private DValue v1;

        /// <summary>
        /// Result read after the dialog closes. The constructor parameter of the same name does not
        /// set it, so it stays null until OK assigns data.
        /// </summary>
        public DIfItem item;

        /// <summary>
        /// Full operator list. The chosen index is stored as data.fuc, so the order is part of
        /// saved data: index 0 is inequality, 1 is "==", 2 is "&gt;", and so on. Reordering the
        /// list would change the meaning of saved conditions.
        /// </summary>
        private string[] cList1;

        /// <summary>
        /// Two-entry list, inequality and "==", in the same order as the first two entries of
        /// cList1.
        /// </summary>
        private string[] cList2;
        public TIfItemAVG(DIfItem item)
        {
            cList1 = new string[]
            {
                RF.T("不相等"),
                RF.T("=="),
                RF.T(">"),
                RF.T(">="),
                RF.T("<"),
                RF.T("<=")
            };
            cList2 = new string[]
            {
                RF.T("不相等"),
                RF.T("==")
            };
            // Must run before any named control is touched below.
            InitializeComponent();
            // Without Is1001 the tab is collapsed and c1, c2 and c3 get no items.
            if (!RV.Is1001)
            {
                _1001Tag.Visibility = Visibility.Collapsed;
            }
            else
            {
                for (int i = 0; i < RV.NowSettingAVG.oneSet.chapters.Count; i++)
                {
                    c1.Items.Add(new ComboBoxItem
                    {
                        Tag = RV.NowSettingAVG.oneSet.chapters[i],
                        Content = RV.NowSettingAVG.oneSet.chapters[i].title
                    });
                }
                // Shops are split by type. Every shop whose type is not 3 goes into c2, and type-3
                // shops go into c3 in the next loop, so the r2 and r3 branches see disjoint shop
                // sets.
                for (int j = 0; j < RV.NowSettingAVG.oneSet.shops.Count; j++)
                {
                    if (RV.NowSettingAVG.oneSet.shops[j].type != 3)
                    {
                        c2.Items.Add(new ComboBoxItem
                        {
                            Tag = RV.NowSettingAVG.oneSet.shops[j],
                            Content = RV.NowSettingAVG.oneSet.shops[j].name
                        });
                    }
                }
                for (int k = 0; k < RV.NowSettingAVG.oneSet.shops.Count; k++)
                {
                    if (RV.NowSettingAVG.oneSet.shops[k].type == 3)
                    {
                        c3.Items.Add(new ComboBoxItem
                        {
                            Tag = RV.NowSettingAVG.oneSet.shops[k],
                            Content = RV.NowSettingAVG.oneSet.shops[k].name
                        });
                    }
                }
            }
            // A new item defaults to a variable comparison against the literal "0", with both
            // indexes set to the first project value's id. This requires RV.NowProject.values to
            // have at least one entry. Delete is hidden because there is nothing to remove.
            if (item == null)
            {
                data = new DIfItem
                {
                    type = 0,
                    num1Index = RV.NowProject.values[0].id,
                    type2 = 0,
                    num2 = "0",
                    num2Index = RV.NowProject.values[0].id
                };
                v1 = RF.FindValue(data.num1Index);
                delBtu.Visibility = Visibility.Hidden;
            }
            else
            {
                data = RP.Copy(item);
                v1 = RF.FindValue(data.num1Index);
            }
            // The handler is attached only after data and v1 are set, because it calls init, which
            // reads both.
            logic1.onSelect += Logic1_onSelect;
        }

        /// <summary>
        /// Choosing a new left variable clears the right-hand picker's tag and text, so a right
        /// operand picked for the old variable's type is dropped. It then hands logic2 the new type
        /// through listType and rebuilds the whole form through init.
        /// </summary>
        private void Logic1_onSelect(object obj)
        {
            v1 = (DValue)obj;
            vtype1.IsChecked = true;
            logic2.listType = v1.type;
            logic2.tag = null;
            logic2.text.Text = "";
            init();
        }

        /// <summary>
        /// Runs init once the window has loaded, so the form is filled after the controls exist.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            init();
        }

        /// <summary>
        /// Resets every input on all tabs to a default first, then fills only the tab matching
        /// data.type. Selecting the tab by index assumes the tab at index data.type carries that
        /// same number as its Tag, which okBtu_Click parses back.
        /// </summary>
        private void init()
        {
            omouseButton.SelectedIndex = 0;
            okeybutton.SelectedIndex = 0;
            c1.SelectedIndex = 0;
            c2.SelectedIndex = 0;
            c3.SelectedIndex = 0;
            r1.IsChecked = true;
            okey.Tag = 0;
            tabControl.SelectedIndex = data.type;
            if (data == null)
            {
                g1.IsEnabled = false;
                g2.IsEnabled = false;
            }
            else if (data.type == 0)
            {
                // Must come before the vFuc.SelectedIndex assignment below, because it clears vFuc
                // and resets the selection to 0.
                updateCombox();
                logic1.init(v1);
                vFuc.SelectedIndex = data.fuc;
                vtype1.IsChecked = data.type2 == 0;
                vtype2.IsChecked = data.type2 == 1;
                // This call can rewrite data.num2 for a switch variable, before any inputs are
                // read.
                updateValuePlane();
                if (data.type2 == 0)
                {
                    vtype1.IsChecked = true;
                    logic2.IsEnabled = false;
                    vSw.IsEnabled = true;
                    vNum.IsEnabled = true;
                    vstr.IsEnabled = true;
                }
                else if (data.type2 == 1)
                {
                    vtype2.IsChecked = true;
                    logic2.IsEnabled = true;
                    vSw.IsEnabled = false;
                    vNum.IsEnabled = false;
                    vstr.IsEnabled = false;
                }
            }
            else if (data.type == 3)
            {
                // fuc values 4 to 8 map to or5 to or9. Any other value leaves the defaults set at
                // the top of init.
                switch (data.fuc)
                {
                    case 4:
                        or5.IsChecked = true;
                        // The key code is kept both as button text and as the boxed int in Tag,
                        // which okBtu_Click unboxes. For example, code 65 gives the text suffix
                        // "65" and Tag 65.
                        okey.Content = RF.T("按键-") + data.num1Index.ToString();
                        okey.Tag = data.num1Index;
                        okeybutton.SelectedIndex = data.num2Index;
                        break;
                    case 5:
                        or6.IsChecked = true;
                        omouse.Content = data.num2;
                        omouseButton.SelectedIndex = data.num2Index;
                        break;
                    case 6:
                        or7.IsChecked = true;
                        oplane.SelectedIndex = data.num1Index;
                        break;
                    case 7:
                        or8.IsChecked = true;
                        oscript.Text = data.num2;
                        break;
                    case 8:
                        or9.IsChecked = true;
                        sw.SelectedIndex = data.num1Index;
                        break;
                }
            }
            else if (data.type == 4)
            {
                _1001Tag.IsSelected = true;
                // fuc 0 selects a chapter in c1, fuc 1 a shop in c2, and fuc 2 a shop in c3, with
                // c4 and n1 loaded from type2 and num2Index.
                if (data.fuc == 0)
                {
                    r1.IsChecked = true;
                    selectChapter(data.num1Index);
                }
                else if (data.fuc == 1)
                {
                    r2.IsChecked = true;
                    selectShop(c2, data.num1Index);
                }
                else if (data.fuc == 2)
                {
                    r3.IsChecked = true;
                    selectShop(c3, data.num1Index);
                    c4.SelectedIndex = data.type2;
                    n1.Value = data.num2Index;
                }
            }
        }

        /// <summary>
        /// Falls back to index 0 and only compares items from index 1 on. An id that matches
        /// nothing, or matches only the first entry, leaves index 0 selected.
        /// </summary>
        private void selectChapter(int id)
        {
            c1.SelectedIndex = 0;
            for (int i = 0; i < c1.Items.Count; i++)
            {
                ComboBoxItem cbi = c1.Items[i] as ComboBoxItem;
                if (i > 0)
                {
                    OneDChapter chapter = cbi.Tag as OneDChapter;
                    if (chapter.id == id)
                    {
                        c1.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same lookup as selectChapter, applied to whichever shop list is passed in and matching
        /// on shop id.
        /// </summary>
        private void selectShop(ComboBox c, int id)
        {
            c.SelectedIndex = 0;
            for (int i = 0; i < c.Items.Count; i++)
            {
                ComboBoxItem cbi = c.Items[i] as ComboBoxItem;
                if (i > 0)
                {
                    OneDShop shop = cbi.Tag as OneDShop;
                    if (shop.id == id)
                    {
                        c.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Numeric variables (type 1), and the case with no variable, get all six operators. Every
        /// other type gets two entries, equality and inequality. Indexes 0 and 1 mean the same in
        /// both lists, so a stored fuc of 0 or 1 stays valid when the type changes.
        /// </summary>
        private void updateCombox()
        {
            vFuc.Items.Clear();
            if (v1 == null || v1.type == 1)
            {
                for (int i = 0; i < cList1.Length; i++)
                {
                    vFuc.Items.Add(new ComboBoxItem
                    {
                        Content = cList1[i]
                    });
                }
            }
            else
            {
                for (int j = 0; j < cList2.Length; j++)
                {
                    vFuc.Items.Add(new ComboBoxItem
                    {
                        Content = cList1[j]
                    });
                }
            }
            vFuc.SelectedIndex = 0;
        }

        /// <summary>
        /// Shows one value editor per variable type: switch for type 0 or no variable, number for
        /// 1, text for 2. Other types change nothing.
        /// </summary>
        private void updateValuePlane()
        {
            if (v1 == null)
            {
                vSw.Visibility = Visibility.Visible;
                vNum.Visibility = Visibility.Hidden;
                vstr.Visibility = Visibility.Hidden;
                return;
            }
            if (v1.type == 0)
            {
                vSw.Visibility = Visibility.Visible;
                vNum.Visibility = Visibility.Hidden;
                vstr.Visibility = Visibility.Hidden;
                // Forces a switch value to "0" or "1". For example, a num2 of "5" left from a
                // numeric variable becomes "1", and that change is written into data itself.
                if (data.num2 != "0" && data.num2 != "1")
                {
                    data.num2 = "1";
                }
                vsw1.IsChecked = data.num2 == "1";
                vsw2.IsChecked = data.num2 == "0";
                return;
            }
            if (v1.type == 1)
            {
                vSw.Visibility = Visibility.Hidden;
                vNum.Visibility = Visibility.Visible;
                vstr.Visibility = Visibility.Hidden;
                // Text that is not a number, such as a string left from a text variable, shows as 0.
                decimal.TryParse(data.num2, out decimal num2);
                vNum.Value = num2;
                return;
            }
            if (v1.type == 2)
            {
                vSw.Visibility = Visibility.Hidden;
                vNum.Visibility = Visibility.Hidden;
                vstr.Visibility = Visibility.Visible;
                if (data.num2 == "0")
                {
                    vstr.Text = "";
                    return;
                }
                vstr.Text = data.num2;
            }
        }

        /// <summary>
        /// Parses the tab's Tag as the condition type, so each tab's Tag must be a numeric string.
        /// When a validation check fails, the method returns before item is set, leaving the dialog
        /// open. Fields already assigned to data keep their new values.
        /// </summary>
        private void okBtu_Click(object sender, RoutedEventArgs e)
        {
            data.type = int.Parse((tabControl.SelectedItem as TabItem).Tag as string);
            if (data.type == 0)
            {
                data.type2 = vtype2.IsChecked == true ? 1 : 0;
                if (logic1.tag == null)
                {
                    MessageBox.Show(this, RF.T("你还没有选择变量"));
                    return;
                }
                if (data.type2 == 1 && logic2.tag == null)
                {
                    MessageBox.Show(this, RF.T("你还没有选择变量"));
                    return;
                }
                // The stored id comes from logic1.tag, while the literal branch below chooses its
                // format by v1.type.
                data.num1Index = (logic1.tag as DValue).id;
                data.fuc = vFuc.SelectedIndex;
                if (data.type2 == 1)
                {
                    data.num2Index = (logic2.tag as DValue).id;
                    // Comparing against a second variable stores its id, and num2 goes back to the
                    // "0" placeholder.
                    data.num2 = "0";
                }
                else if (data.type2 == 0)
                {
                    if (v1.type == 0)
                    {
                        data.num2 = (bool)vsw1.IsChecked ? "1" : "0";
                    }
                    else if (v1.type == 1)
                    {
                        // The numeric value is stored as text, so for example 12.5 is saved as
                        // "12.5".
                        data.num2 = vNum.Value + "";
                    }
                    else if (v1.type == 2)
                    {
                        data.num2 = vstr.Text;
                    }
                }
            }
            else if (data.type == 3)
            {
                // Only the checked option is written. If none is checked, fuc and the indexes keep
                // their earlier values.
                if (or5.IsChecked == true)
                {
                    data.fuc = 4;
                    // The unbox needs an int in Tag. init stores 0 or num1Index, and okey_Click
                    // stores the code from TKey.
                    data.num1Index = (int)okey.Tag;
                    data.num2Index = okeybutton.SelectedIndex;
                }
                else if (or6.IsChecked == true)
                {
                    data.fuc = 5;
                    // The "x,y,width,height" text built by omouse_Click is stored as is.
                    data.num2 = (string)omouse.Content;
                    data.num2Index = omouseButton.SelectedIndex;
                }
                else if (or7.IsChecked == true)
                {
                    data.fuc = 6;
                    data.num1Index = oplane.SelectedIndex;
                }
                else if (or8.IsChecked == true)
                {
                    data.fuc = 7;
                    data.num2 = oscript.Text;
                }
                else if (or9.IsChecked == true)
                {
                    data.fuc = 8;
                    data.num1Index = sw.SelectedIndex;
                }
            }
            else if (data.type == 4)
            {
                // Each option checks that its list has a selection before reading the Tag as a
                // chapter or shop.
                if (r1.IsChecked == true)
                {
                    data.fuc = 0;
                    if (c1.SelectedItem == null)
                    {
                        MessageBox.Show(this, "你还没有选择章节");
                        return;
                    }
                    OneDChapter chapter = (c1.SelectedItem as ComboBoxItem).Tag as OneDChapter;
                    data.num1Index = chapter.id;
                }
                else if (r2.IsChecked == true)
                {
                    data.fuc = 1;
                    if (c2.SelectedItem == null)
                    {
                        MessageBox.Show(this, "你还没有选择商店");
                        return;
                    }
                    OneDShop shop = (c2.SelectedItem as ComboBoxItem).Tag as OneDShop;
                    data.num1Index = shop.id;
                }
                else if (r3.IsChecked == true)
                {
                    data.fuc = 2;
                    if (c3.SelectedItem == null)
                    {
                        MessageBox.Show(this, "你还没有选择商店");
                        return;
                    }
                    OneDShop shop = (c3.SelectedItem as ComboBoxItem).Tag as OneDShop;
                    data.num1Index = shop.id;
                    // For the c3 option, type2 and num2Index hold c4's index and n1's value, not a
                    // variable's id.
                    data.type2 = c4.SelectedIndex;
                    data.num2Index = (int)n1.Value;
                }
            }
            // Publishes the edited item. Setting DialogResult closes the modal dialog with true.
            item = data;
            DialogResult = true;
        }

        private void cancelBtu_Click(object sender, RoutedEventArgs e)
        {
            // Cancel pairs null with false, while delete pairs null with true.
            item = null;
            DialogResult = false;
        }

        /// <summary>
        /// Literal comparison: enables the value editors and disables the second-variable picker,
        /// matching what init does for type2 0.
        /// </summary>
        private void vtype1_Click(object sender, RoutedEventArgs e)
        {
            if ((bool)vtype1.IsChecked)
            {
                logic2.IsEnabled = false;
                vSw.IsEnabled = true;
                vNum.IsEnabled = true;
                vstr.IsEnabled = true;
            }
        }

        /// <summary>
        /// Variable comparison: the reverse of vtype1_Click.
        /// </summary>
        private void vtype2_Click(object sender, RoutedEventArgs e)
        {
            if ((bool)vtype2.IsChecked)
            {
                logic2.IsEnabled = true;
                vSw.IsEnabled = false;
                vNum.IsEnabled = false;
                vstr.IsEnabled = false;
            }
        }

        /// <summary>
        /// Closes with true and a null item, which tells delete apart from cancel.
        /// </summary>
        private void delBtu_Click(object sender, RoutedEventArgs e)
        {
            item = null;
            DialogResult = true;
        }

        /// <summary>
        /// Disables all four inputs, then enables only the one that belongs to or5 to or8. or9
        /// enables none of them and leaves sw as it is.
        /// </summary>
        private void or_Checked(object sender, RoutedEventArgs e)
        {
            okey.IsEnabled = false;
            omouse.IsEnabled = false;
            oplane.IsEnabled = false;
            oscript.IsEnabled = false;
            if (sender == or5)
            {
                okey.IsEnabled = true;
                return;
            }
            if (sender == or6)
            {
                omouse.IsEnabled = true;
                return;
            }
            if (sender == or7)
            {
                oplane.IsEnabled = true;
                return;
            }
            if (sender == or8)
            {
                oscript.IsEnabled = true;
            }
        }

        /// <summary>
        /// Opens TKey as a child of this window. The key is taken only when that dialog returns
        /// true.
        /// </summary>
        private void okey_Click(object sender, RoutedEventArgs e)
        {
            TKey tkey = new TKey();
            tkey.Owner = this;
            if (tkey.ShowDialog() == true)
            {
                okey.Content = RF.T("按键-") + tkey.code.ToString();
                okey.Tag = tkey.code;
            }
        }

        /// <summary>
        /// Passes the current text to TSize, and on OK rebuilds it as comma-separated numbers. For
        /// example, x 10, y 20, width 100 and height 50 give "10,20,100,50".
        /// </summary>
        private void omouse_Click(object sender, RoutedEventArgs e)
        {
            TSize tsize = new TSize((string)omouse.Content);
            tsize.Owner = this;
            if (tsize.ShowDialog() == true)
            {
                omouse.Content = tsize.x.ToString() + "," + tsize.y.ToString() + "," + tsize.width.ToString() + "," + tsize.height.ToString();
            }
        }

        /// <summary>
        /// Disables c1, c2 and s1, then enables only the input for the checked radio: c1 for r1, c2
        /// for r2, s1 for r3.
        /// </summary>
        private void r1_Checked(object sender, RoutedEventArgs e)
        {
            c1.IsEnabled = false;
            c2.IsEnabled = false;
            s1.IsEnabled = false;
            if (r1.IsChecked == true)
            {
                c1.IsEnabled = true;
                return;
            }
            if (r2.IsChecked == true)
            {
                c2.IsEnabled = true;
                return;
            }
            if (r3.IsChecked == true)
            {
                s1.IsEnabled = true;
            }
        }
    }
}
