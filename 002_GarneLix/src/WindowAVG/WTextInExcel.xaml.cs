/*
 * Turns a spreadsheet of two-column rows into a list of typed script entries. inText_Click has the
 * user pick a file and reads its first sheet into a DataTable of strings through ExcelToDataTable.
 * It then classifies each row by comparing the first cell with the dif1, dif4 and dif3 texts and
 * splits plain text into boxes sized by newLine and newSection. It fills the public list before
 * closing the window with DialogResult true. Other buttons open preview windows with the current
 * settings, or play and stop the first track of a fetched music list; GetDataFromExcelByConn is a
 * separate OLE DB reader for Sheet1.
 */
using GarneLix.Data;
using GarneLix.window;
using garneLix._selviza;
using Newtonsoft.Json.Linq;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;

namespace garneLix.WindowAVG
{
    using Root = GarneLix.Root;
    /// <summary>
    /// WTextInExcel.xaml 的交互逻辑
    /// </summary>
    public partial class WTextInExcel : WToolsBase
    {
        /// <summary>
        /// Rebuilt on every import, in sheet row order; one text row may become several consecutive
        /// entries sharing the same s1.
        /// </summary>
        public List<iFExcelData> list;
        /// <summary>
        /// code is 100 for plain text, 110 for a dif1 match, 111 for a dif3 pattern match and 112
        /// for a dif4 match; s1 holds the first column and s2 the second column or one box of it.
        /// </summary>
        public class iFExcelData
        {
            public int code;
            public string s1, s2;
        }
        public WTextInExcel()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The cast truncates the control values toward zero before they reach the preview
            // window.
            int nL = (int)newLine.Value;
            int nS = (int)newSection.Value;
            WTextInP w = new WTextInP(nL, nS);
            w.Owner = this;
            w.ShowDialog();
        }

        private void inText_Click(object sender, RoutedEventArgs e)
        {
            // An empty sheet name is not null, so the lookup falls back to the first sheet when no
            // sheet has that name, and the header row is consumed as column names.
            DataTable data = ExcelToDataTable("", true);

            if (data == null) return;

            list = new List<iFExcelData>();

            // The commas in dif3 are replaced before the text is used as a case-insensitive
            // pattern against the first cell.
            string regexTerms = dif3.Text.Replace(",", "_dif_");

            for (int i = 0; i < data.Rows.Count; i++)
            {
                DataRow row = data.Rows[i];
                // ExcelToDataTable leaves empty cells as DBNull, so the cast yields null and rows
                // with an empty first cell are skipped; a sheet with one column gives a null s2.
                string s1 = row[0] as string;
                string s2 = data.Columns.Count > 1 ? row[1] as string : null;
                if (s1 == null)
                {
                    continue;
                }
                iFExcelData x = new iFExcelData();
                // The exact matches against dif1 and dif4 are tested before the pattern, so a row
                // equal to dif1 that also matches the pattern gets 110.
                if (s1 == dif1.Text)
                {
                    x.code = 110;
                }
                else if (s1 == dif4.Text)
                {
                    x.code = 112;
                }
                else if (Regex.Match(s1, regexTerms, RegexOptions.IgnoreCase).Success)
                {
                    x.code = 111;
                }
                else x.code = 100;

                x.s1 = s1;
                x.s2 = s2;
                if (x.code == 100)
                {
                    int nL = (int)newLine.Value;
                    // The split test below fires when the current box holds nS + 1 characters and
                    // more text follows. For example, a section size of 10 gives nS = 9, so every
                    // box closes after its tenth character, and a text of exactly 10 gives one box.
                    int nS = ((int)newSection.Value) - 1;
                    // last collects the box being filled, and each new box repeats the row's s1.
                    iFExcelData last = new iFExcelData
                    {
                        code = 100,
                        s1 = s1,
                        s2 = ""
                    };
                    int newLin = 0;
                    if (x.s2 != null)
                        for (int n = 0; n < x.s2.Length; n++)
                        {
                            // A newline goes before every nL-th character of a box, never at its
                            // start, and nL of 0 turns this off. For example, nL 3, section 5 and
                            // "abcdefgh" give the boxes "abc\nde" and "fgh".
                            if (nL>0&&newLin!=0&&(newLin%nL==0))
                            {
                                last.s2 += "\n";
                            }
                            last.s2 += x.s2.Substring(n, 1);
                            newLin++;
                            // The n < Length - 1 test keeps a box from closing on the last
                            // character, so no empty box is produced; the final box is added after
                            // the loop.
                            if (newLin > nS && n < x.s2.Length - 1)
                            {
                                list.Add(last);
                                last = new iFExcelData
                                {
                                    code = 100,
                                    s1 = s1,
                                    s2 = ""
                                };
                                newLin = 0;
                            }
                        }
                    // A null or empty s2 still yields one entry with an empty s2.
                    list.Add(last);
                }
                else if (x.code == 110)
                {
                    // A 110 row without text stops the whole import: the message shows i - 1,
                    // DialogResult false closes the window, and list keeps only the rows before
                    // it.
                    if (x.s2 == null || x.s2.Length <= 0)
                    {
                        MessageBox.Show("台词 "+(i-1).ToString()+" 内存在内容为空的选择支，请排查");
                        DialogResult = false;
                        return;
                    }
                    // Each occurrence of dif2's text is replaced by the string
                    // Root.RF.intToCharToASCII returns for 60009.
                    x.s2 = x.s2.Replace(dif2.Text, Root.RF.intToCharToASCII(60009));
                    list.Add(x);
                }
                else list.Add(x);
            }

            // Reached only after every row has been added to list.
            DialogResult = true;
        }

        private void example_Click(object sender, RoutedEventArgs e)
        {
            // Passes the four marker texts so the example window reflects the current settings.
            WTextInT w = new WTextInT(dif1.Text, dif2.Text, dif3.Text, dif4.Text);
            w.Owner = this;
            w.ShowDialog();
        }
        /// <summary>
        /// 读取Excel，Excel必须关闭
        /// </summary>
        /// <returns></returns>
        private DataTable GetDataFromExcelByConn(bool hasTitle = false)
        {
            // Cancelling returns null, and so does a file without an extension.
            System.Windows.Forms.OpenFileDialog op = new System.Windows.Forms.OpenFileDialog();
            op.Filter = "Excel文件(*.xlsx)|*.xlsx|Excel2003 文件(*.xls)|*.xls|所有文件(*.*)|*.*";
            op.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            op.Multiselect = false;
            if (op.ShowDialog()==System.Windows.Forms.DialogResult.Cancel)
            {
                return null;
            }
            string fileName = op.FileName;
            string ext = Path.GetExtension(fileName);
            if (string.IsNullOrEmpty(ext))
            {
                return null;
            }
            using (DataSet ds = new DataSet())
            {
                //判断excel 版本
                string strConn = string.Format(@"Provider=Microsoft.{0}.0 OLEDB.{1}.0;Data Source={3};Extended Properties=""Excel {1}.0;HDR={2}"";",ext== ".xls"?4:12, ext == ".xls" ? 8 : 12, hasTitle?3:5, fileName);
                // Reads every row of the worksheet named Sheet1. The connection string picks the
                // 4.0 provider with Excel 8.0 only for an exact ".xls" extension, and 12.0 for any
                // other.
                string strExcel = @"Select *From [Sheet1$]";
                using (OleDbConnection conn = new OleDbConnection(strConn))
                {
                    using (OleDbDataAdapter odda = new OleDbDataAdapter(strExcel, conn))
                    {
                        // The connection must be open before Fill, and both objects are disposed
                        // by their using blocks.
                        conn.Open();
                        odda.Fill(ds);
                    }
                }
                // Only the first table filled by the adapter is returned.
                if (ds != null && ds.Tables.Count > 0)
                    return ds.Tables[0];
                return null;
            }
        }

        /// <summary>
        /// 读取excel文件到DataTable表格中
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="isFirstRowColumn"></param>
        /// <returns></returns>
        public DataTable ExcelToDataTable(string sheetName, bool isFirstRowColumn)
        {
            // NPOI's WorkbookFactory works out the workbook format from the stream itself.
            ISheet sheet = null;
            DataTable data = new DataTable();
            int startRow = 0;
            System.Windows.Forms.OpenFileDialog op = new System.Windows.Forms.OpenFileDialog();
            op.Filter = "Excel文件(*.xlsx)|*.xlsx|Excel2003 文件(*.xls)|*.xls|所有文件(*.*)|*.*";
            op.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            op.Multiselect = false;
            if (op.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return null;
            }
            string filePath = op.FileName;
            try
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    IWorkbook workbook = WorkbookFactory.Create(fs);
                    if (sheetName != null)
                    {
                        sheet = workbook.GetSheet(sheetName);
                        if (sheet == null) //如果没有找到指定的sheetName对应的sheet，则尝试获取第一个sheet
                        {
                            sheet = workbook.GetSheetAt(0);
                        }
                    }
                    else
                    {
                        sheet = workbook.GetSheetAt(0);
                    }
                    if (sheet != null)
                    {
                        IRow firstRow = sheet.GetRow(0);
                        // LastCellNum is one past the last cell index, so cells A to C give 3.
                        // This header width bounds every data row, and cells to its right are
                        // dropped.
                        int cellCount = firstRow.LastCellNum; //一行最后一个cell的编号 即总的列数

                        if (isFirstRowColumn)
                        {
                            for (int j = firstRow.FirstCellNum; j < cellCount; ++j)
                            {
                                ICell cell = firstRow.GetCell(j);
                                if (cell != null)
                                {
                                    string cellValue = cell.StringCellValue;
                                    if (cellValue != null)
                                    {
                                        DataColumn column = new DataColumn(cellValue);
                                        data.Columns.Add(column);
                                    }
                                }
                            }
                            // Data starts on the row after FirstRowNum because the header was read
                            // as column names.
                            startRow = sheet.FirstRowNum + 1;
                        }
                        else
                        {
                            startRow = sheet.FirstRowNum;
                        }

                        //最后一行的标号
                        int rowCount = sheet.LastRowNum;
                        // LastRowNum is inclusive, hence the <= test.
                        for (int i = startRow; i <= rowCount; ++i)
                        {
                            IRow row = sheet.GetRow(i);
                            if (row == null) continue; //没有数据的行默认是null

                            DataRow dataRow = data.NewRow();
                            for (int j = row.FirstCellNum; j < cellCount; ++j)
                            {
                                // Cells are stored as their ToString text, and unset cells stay
                                // DBNull.
                                if (row.GetCell(j) != null) //同理，没有数据的单元格都默认是null
                                    dataRow[j] = row.GetCell(j).ToString();
                            }
                            data.Rows.Add(dataRow);
                        }
                    }

                    return data;
                }
            }
            catch (Exception e)
            {
                // Any failure to open or parse the file shows the message and returns null, which
                // inText_Click treats like a cancel.
                MessageBox.Show("读取文件失败"+e.Message);
                return null;
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Nothing happens when the music list call returns null.
            DJo m = Root.RN.getMusicTypeList();
            if (m!=null)
            {
                Root.RV.Music1001 = new OneMusic(m.json.Value<JArray>("list"));
                Root.RV.Music1001.list[0].getItems();
                // Only the first item of the first list is used, at index 0, and a null or empty
                // URL skips playback.
                string url = Root.RV.Music1001.list[0].list[0].getPlayUrl(0);
                if (url!=null&&url!="")
                {
                    // The reader opens the URL, and the player must be initialised with it before
                    // Play.
                    var waveOut = new NAudio.Wave.AudioFileReader(url);
                    Root.RV.WPlayer.Init(waveOut);
                    Root.RV.WPlayer.Play();
                }
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // Stops whatever Button_Click_1 started on the same player.
            Root.RV.WPlayer.Stop();
        }
    }
}
