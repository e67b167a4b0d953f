/*
 * Wraps a file path together with an index, a check flag and a check text, and raises
 * PropertyChanged when the bindable properties are set. Only the path, index and flag are stored
 * in the binary form; the check text is not. Name and useName both take the part after the last
 * backslash, and Name also shortens it for display the same way DModData.ToString does.
 */
using System;
using System.Text;
using GarneLix.Root;
using System.ComponentModel;

namespace garneLix.mod
{
    [Serializable]
	public class DModDllItem : INotifyPropertyChanged
    {
        private string file;
        public int index;
        private bool isCheck;
        private string checkText;

        /// <summary>
        /// This constructor leaves file null, so a path must be set through Name before Name or
        /// useName is read.
        /// </summary>
        public DModDllItem()
        {

        }
        /// <summary>
        /// The read order of path, index and flag must match write(). The flag goes through
        /// IsCheck, which also raises the event.
        /// </summary>
        public DModDllItem(ReadData rd)
        {
            file = rd.ReadString();
            index = rd.ReadInt();
            IsCheck = rd.ReadBool();
        }
        public byte[] write()
        {
            WriteData writeData = new WriteData();
            writeData.aString(file);
            writeData.aInt(index);
            writeData.aBool(isCheck);
            return writeData.getByts();
        }
        public string Name
        {
            get
            {
                // With no backslash, LastIndexOf gives -1 and the whole path is kept.
                string ret = file.Substring(file.LastIndexOf("\\") + 1);
                int byteCount = Encoding.Default.GetByteCount(ret);
                int len = ret.Length;
                float charsPerByte = len * 1.0f / byteCount * 1.0f;
                // For example, a 10-character name that takes 20 bytes keeps 18 * 0.5 = 9
                // characters.
                if (Encoding.Default.GetByteCount(ret) > 19)
                {
                    ret = ret.Substring(0, (int)(18 * charsPerByte)) + "…";
                }
                return ret;
            }
            // Setting Name replaces the full path, not only the displayed part, so useName and
            // getFile change with it.
            set
            {
                file = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name"));
            }
        }
        public string useName
        {
            get
            {
                return file.Substring(file.LastIndexOf("\\") + 1);
            }
        }
        public string getFile()
        {
            return file;
        }
        public bool IsCheck
        {
            get
            {
                return isCheck;
            }
            set
            {
                isCheck = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsCheck"));
            }
        }
        public string CheckText
        {
            get
            {
                return checkText;
            }
            set
            {
                checkText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CheckText"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
