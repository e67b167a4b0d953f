/*
 * Holds a game project's settings and converts them to and from a flat binary form, read field by
 * field through ReadData and built through WriteData. The settings cover global options, CG and
 * BGM entries, animations, events and the message-window layout. Every reading constructor
 * consumes its fields in exactly the order the matching write() emits them, so any field added,
 * removed or reordered must change in both places. DSetAVG reads a header short, the DSetAll
 * block, then four count-prefixed lists (each animation preceded by a short type tag), and ends
 * with the message settings. It also hands out next-free ids, looks records up by id, and fills or
 * reads WPF combo boxes whose item tags carry those ids.
 */
using garneLix._selviza;
using GarneLix.Data;
using static GarneLix.Data.DSet;
using GarneLix.Root;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;

namespace garneLix.DataAvg
{
    /// <summary>
    /// Root of the settings tree. It owns the section objects and fixes their order in the binary
    /// form: header short, DSetAll, CG list, BGM list, tagged animation list, event list,
    /// DSetMessage.
    /// </summary>
    [Serializable()]
    public class DSetAVG
    {
        /// <summary>
        /// Static, so it is shared by every instance; each load through init overwrites it with the
        /// header short just read, while write() emits the literal 1 instead of this value.
        /// </summary>
        public static short code = 1;
        public DSetAll setAll;
        public List<DSetCG> setCG;
        public List<DSetBGM> setBGM;
        /// <summary>
        /// Holds both DResAnimFrame and DResAnimParticle objects; write() tells them apart with is
        /// checks and prefixes each with its own type tag.
        /// </summary>
        public List<DResAnimBase> setAnim;
        public List<DSetEvent> setEvent;
        public DSetMessage setMessage;
        /// <summary>
        /// Not part of the binary form produced by write(); it is filled from OneDProject.load()
        /// and stored through oneSet.save() only when RV.Is1001 is set.
        /// </summary>
        public OneDProject oneSet;
        /// <summary>
        /// Every list starts empty, so each Maker...Id method returns 1 on a fresh instance.
        /// </summary>
        public DSetAVG()
        {
            setAll = new DSetAll();
            setCG = new List<DSetCG>();
            setBGM = new List<DSetBGM>();
            setAnim = new List<DResAnimBase>();
            setEvent = new List<DSetEvent>();
            setMessage = new DSetMessage();
            oneSet = new OneDProject();
        }
        /// <summary>
        /// A missing path gives the same empty defaults as the parameterless constructor instead of
        /// throwing; an existing path is parsed through init.
        /// </summary>
        public DSetAVG(string file)
        {
            if (System.IO.File.Exists(file))
            {
                ReadData rd = new ReadData(file);

                // oneSet comes from its own loader, not from the bytes in file, and only under
                // RV.Is1001; in every other case this branch leaves oneSet unassigned.
                if (RV.Is1001)
                {
                    oneSet = OneDProject.load();
                }
                init(rd);
            }
            else
            {
                setAll = new DSetAll();
                setCG = new List<DSetCG>();
                setBGM = new List<DSetBGM>();
                setAnim = new List<DResAnimBase>();
                setEvent = new List<DSetEvent>();
                setMessage = new DSetMessage();
                oneSet = new OneDProject();
            }
        }
        /// <summary>
        /// Rebuilds the four lists and then consumes the stream strictly in write() order; any
        /// drift between the two shifts every later field.
        /// </summary>
        private void init(ReadData rd)
        {
            setCG = new List<DSetCG>();
            setBGM = new List<DSetBGM>();
            setAnim = new List<DResAnimBase>();
            setEvent = new List<DSetEvent>();
            // Overwrites the shared static code for all instances.
            code = rd.ReadShort();
            setAll = new DSetAll(rd);
            // Each list is stored as an int count followed by that many records, each record
            // parsed by its own reading constructor.
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {

                setCG.Add(new DSetCG(rd));
            }
            count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                setBGM.Add(new DSetBGM(rd));
            }
            count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                // Every animation record starts with a short tag naming its subclass. The two tags
                // checked here must match those write() emits: -3310 builds a DResAnimFrame and
                // -2801 builds a DResAnimParticle.
                short type = rd.ReadShort();
                if (type == -3310)
                {
                    setAnim.Add(new DResAnimFrame(rd));
                }
                else if (type == -2801)
                {
                    setAnim.Add(new DResAnimParticle(rd));
                }
            }
            count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                setEvent.Add(new DSetEvent(rd));
            }
            // If building the message section from the reader throws, default message settings
            // replace it, so the sections already read stay loaded and the constructor still
            // completes.
            try
            {
                setMessage = new DSetMessage(rd);
            }
            catch
            {
                setMessage = new DSetMessage();
            }
        }
        /// <summary>
        /// Serialises the whole tree in the order init reads it. Each section or record is produced
        /// by its own write() and appended as raw bytes. As a side effect it first saves oneSet
        /// when RV.Is1001 is set.
        /// </summary>
        public byte[] write()
        {
            if (RV.Is1001)
            {
                oneSet.save();
            }
            WriteData wd = new WriteData();
            // Header short read back into code by init.
            wd.aShort(1);//code
            wd.aByte(setAll.write());
            wd.aInt(setCG.Count);
            for (int i = 0; i < setCG.Count; i++)
                wd.aByte(setCG[i].write());
            wd.aInt(setBGM.Count);
            for (int i = 0; i < setBGM.Count; i++)
                wd.aByte(setBGM[i].write());
            // The count is the full list size, and the loop then writes a tag plus body for each
            // DResAnimFrame or DResAnimParticle.
            wd.aInt(setAnim.Count);
            for (int i = 0; i < setAnim.Count; i++)
            {
                if (setAnim[i] is DResAnimFrame)
                {
                    wd.aShort(-3310);
                    wd.aByte((setAnim[i] as DResAnimFrame).write());
                }
                else if (setAnim[i] is DResAnimParticle)
                {
                    wd.aShort(-2801);
                    wd.aByte((setAnim[i] as DResAnimParticle).write());
                }
            }
            wd.aInt(setEvent.Count);
            for (int i = 0; i < setEvent.Count; i++)
                wd.aByte(setEvent[i].write());
            wd.aByte(setMessage.write());
            return wd.getByts();
        }
        /// <summary>
        /// Returns one more than the largest CG id, and never less than 1. For ids 3, 7, 5: 1&lt;=3
        /// gives 4, 4&lt;=7 gives 8, 8&lt;=5 keeps 8, so 8 is returned. Gaps left by removed
        /// entries are not reused.
        /// </summary>
        public int MakerCGId()
        {
            int id = 1;
            for (int i = 0; i < setCG.Count; i++)
            {
                if (id <= setCG[i].id)
                {
                    id = setCG[i].id + 1;
                }
            }
            return id;
        }
        public int MakerBGMId()
        {
            int id = 1;
            for (int i = 0; i < setBGM.Count; i++)
            {
                if (id <= setBGM[i].id)
                {
                    id = setBGM[i].id + 1;
                }
            }
            return id;
        }
        /// <summary>
        /// Same max-plus-one rule as MakerCGId, but in short arithmetic: the cast wraps, so an
        /// existing id of 32767 yields -32768.
        /// </summary>
        public short MakerAnimId()
        {
            short id = 1;
            for (int i = 0; i < setAnim.Count; i++)
            {
                if (id <= setAnim[i].id)
                {
                    id = (short)(setAnim[i].id + 1);
                }
            }
            return id;
        }
        public int MakerEventId()
        {
            int id = 1;
            for (int i = 0; i < setEvent.Count; i++)
            {
                if (id <= setEvent[i].id)
                {
                    id = setEvent[i].id + 1;
                }
            }
            return id;
        }
        /// <summary>
        /// Linear scan that returns the first CG whose id matches, so with duplicate ids the
        /// earliest entry wins. Returns null when nothing matches.
        /// </summary>
        public DSetCG FindCGId(int id)
        {
            for (int i = 0; i < setCG.Count; i++)
            {
                if (setCG[i].id == id)
                {
                    return setCG[i];
                }
            }
            return null;
        }
        public DSetBGM FindBGMId(int id)
        {
            for (int i = 0; i < setBGM.Count; i++)
            {
                if (setBGM[i].id == id)
                {
                    return setBGM[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Compares short ids. As with the other lookups, it returns the first match or null.
        /// </summary>
        public DResAnimBase FindAnimId(short id)
        {
            for (int i = 0; i < setAnim.Count; i++)
            {
                if (setAnim[i].id == id)
                {
                    return setAnim[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first event with this id, or null.
        /// </summary>
        public DSetEvent FindEvetId(int id)
        {
            for (int i = 0; i < setEvent.Count; i++)
            {
                if (setEvent[i].id == id)
                {
                    return setEvent[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Replaces the combo box contents with one item per event, in list order. Content shows
        /// "id:name", for example "4:Door" for id 4 named Door. Tag holds the id as a boxed int,
        /// which setForCtrl and selelctForCtrl unbox.
        /// </summary>
        public void eventForCtlr(System.Windows.Controls.ComboBox cb)
        {
            cb.Items.Clear();
            for (int i = 0; i < setEvent.Count; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = setEvent[i].id + ":" + setEvent[i].name;
                cbi.Tag = setEvent[i].id;
                cb.Items.Add(cbi);
            }
        }
        /// <summary>
        /// Marks as selected each item whose tag equals id. If no item matches, the box's current
        /// selection is left as it is.
        /// </summary>
        public void setForCtrl(System.Windows.Controls.ComboBox cb, short id)
        {
            for (int i = 0; i < cb.Items.Count; i++)
            {
                ComboBoxItem cbi = cb.Items[i] as ComboBoxItem;
                // Tags that are neither short nor int stay at -1, so they match only an id of -1.
                short tagId = -1;
                if (cbi.Tag is short)
                    tagId = (short)cbi.Tag;
                else if (cbi.Tag is int)
                    tagId = (short)((int)cbi.Tag);
                // An int tag was cast to short above, so int ids outside the short range compare
                // by their truncated value.
                if (tagId == id)
                {
                    cbi.IsSelected = true;
                }
            }
        }
        /// <summary>
        /// Same first-match search as FindEvetId: returns the first event with this id, or null.
        /// </summary>
        public DSetEvent FindEventId(int id)
        {
            for (int i = 0; i < setEvent.Count; i++)
            {
                if (setEvent[i].id == id)
                {
                    return setEvent[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Reads back the id stored in the selected item's tag as a short. It returns 0 when
        /// nothing is selected, when the tag is null, or when the tag is neither short nor int, so
        /// 0 cannot be told apart from "no choice".
        /// </summary>
        public short selelctForCtrl(ComboBox cb)
        {
            if (cb.SelectedItem == null)
                return 0;
            ComboBoxItem cbi = (cb.SelectedItem as ComboBoxItem);
            if (cbi.Tag == null)
                return 0;
            if (cbi.Tag is short)
                return (short)cbi.Tag;
            else if (cbi.Tag is int)
                return (short)(int)cbi.Tag;
            return 0;
        }
        /// <summary>
        /// Same pattern as eventForCtlr, for CG entries: content "id:name" and tag the int id.
        /// </summary>
        public void cgForCtrl(ComboBox cb)
        {
            cb.Items.Clear();
            for (int i = 0; i < setCG.Count; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = setCG[i].id + ":" + setCG[i].name;
                cbi.Tag = setCG[i].id;
                cb.Items.Add(cbi);
            }
        }
        /// <summary>
        /// Same pattern for BGM entries.
        /// </summary>
        public void bgmForCtrl(ComboBox cb)
        {
            cb.Items.Clear();
            for (int i = 0; i < setBGM.Count; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = setBGM[i].id + ":" + setBGM[i].name;
                cbi.Tag = setBGM[i].id;
                cb.Items.Add(cbi);
            }
        }
        /// <summary>
        /// Writes the full binary form to Config.tmp in the working folder, where RP.openProject reads it. When RV.Is1001 is set,
        /// write() saves the one-project settings first.
        /// </summary>
        public void save()
        {
            WriteData.writeFile(write(), RV.WorkPath + "/Config.tmp");
        }
    }
    /// <summary>
    /// Global game options, written and read as one block in the fixed field order below.
    /// </summary>
    [Serializable()]
    public class DSetAll
    {
        public short startActorID;
        public short actorDieAnimID;
        public short actorLevelupAnimId;
        public short life;
        public short ctrlUpDown;
        public bool autoMove;
        public string titleFile;
        public DSetSound titleMusic;
        public bool skipTitle;
        public short jumpSpeed;
        public short jumpTimes;
        public DSetSound jumpSound;
        public bool blockDieToDie;
        public short blockDieType;
        public short blockDieNum1;
        public short blockDieNum2;
        public bool haveGravity;
        public short gravityNum;
        public DSetSound enterSound;
        public DSetSound cancelSound;
        public DSetSound selectSound;
        public DSetSound equipSound;
        public DSetSound injuredSound;
        public short[] key;
        public int fontSize;
        public DColor fontColor;
        public int talkUIid;
        public int MsgUIid;
        public int MsgIfid;
        public int MenuId;
        /// <summary>
        /// Defaults for a new project; the key array starts as 30 zero entries.
        /// </summary>
        public DSetAll()
        {
            startActorID = 1;
            actorDieAnimID = 1;
            actorLevelupAnimId = 0;
            life = 10;
            ctrlUpDown = 0;
            autoMove = false;
            titleFile = "/data/system/titles.dat";
            titleMusic = new DSetSound();
            skipTitle = false;

            jumpSpeed = 12;
            jumpTimes = 1;
            jumpSound = new DSetSound();

            blockDieToDie = true;
            blockDieType = 0;
            blockDieNum1 = 10;
            blockDieNum2 = 10;

            haveGravity = true;
            gravityNum = 48;

            enterSound = new DSetSound();
            cancelSound = new DSetSound();
            selectSound = new DSetSound();
            equipSound = new DSetSound();
            injuredSound = new DSetSound();
            key = new short[30];
            fontSize = 16;
            fontColor = new DColor();
            talkUIid = 1;
            MsgUIid = 1;
            MsgIfid = 1;
            MenuId = 1;
        }
        /// <summary>
        /// Reads the fields in the exact order write() emits them, nested sounds and colour
        /// included.
        /// </summary>
        public DSetAll(ReadData rd)
        {
            // Allocated here because the loop below fills exactly 30 entries, matching the fixed
            // count written.
            key = new short[30];
            startActorID = rd.ReadShort();
            actorDieAnimID = rd.ReadShort();
            actorLevelupAnimId = rd.ReadShort();
            life = rd.ReadShort();
            ctrlUpDown = rd.ReadShort();
            autoMove = rd.ReadBool();
            titleFile = rd.ReadString();
            titleMusic = new DSetSound(rd);
            skipTitle = rd.ReadBool();

            jumpSpeed = rd.ReadShort();
            jumpTimes = rd.ReadShort();
            jumpSound = new DSetSound(rd);

            blockDieToDie = rd.ReadBool();
            blockDieType = rd.ReadShort();
            blockDieNum1 = rd.ReadShort();
            blockDieNum2 = rd.ReadShort();

            haveGravity = rd.ReadBool();
            gravityNum = rd.ReadShort();

            enterSound = new DSetSound(rd);
            cancelSound = new DSetSound(rd);
            selectSound = new DSetSound(rd);
            equipSound = new DSetSound(rd);
            injuredSound = new DSetSound(rd);

            // Always 30 shorts, independent of anything stored in the data; no length prefix is
            // read.
            for (int i = 0; i < 30; i++)
            {

                key[i] = rd.ReadShort();
            }
            fontSize = rd.ReadInt();
            fontColor = new DColor(rd);

            talkUIid = rd.ReadInt();
            MsgUIid = rd.ReadInt();
            MsgIfid = rd.ReadInt();
            MenuId = rd.ReadInt();
        }

        /// <summary>
        /// Mirror of the reading constructor; keep both orders identical.
        /// </summary>
        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aShort(startActorID);
            wd.aShort(actorDieAnimID);
            wd.aShort(actorLevelupAnimId);
            wd.aShort(life);
            wd.aShort(ctrlUpDown);
            wd.aBool(autoMove);
            wd.aString(titleFile);
            wd.aByte(titleMusic.write());
            wd.aBool(skipTitle);

            wd.aShort(jumpSpeed);
            wd.aShort(jumpTimes);
            wd.aByte(jumpSound.write());

            wd.aBool(blockDieToDie);
            wd.aShort(blockDieType);
            wd.aShort(blockDieNum1);
            wd.aShort(blockDieNum2);

            wd.aBool(haveGravity);
            wd.aShort(gravityNum);

            wd.aByte(enterSound.write());
            wd.aByte(cancelSound.write());
            wd.aByte(selectSound.write());
            wd.aByte(equipSound.write());
            wd.aByte(injuredSound.write());
            // Writes exactly 30 entries without a length prefix, so key must hold at least 30
            // elements or indexing throws IndexOutOfRangeException.
            for (int i = 0; i < 30; i++)
            {
                wd.aShort(key[i]);
            }
            wd.aInt(fontSize);
            wd.aByte(fontColor.write());

            wd.aInt(talkUIid);
            wd.aInt(MsgUIid);
            wd.aInt(MsgIfid);
            wd.aInt(MenuId);
            return wd.getByts();
        }
    }
    /// <summary>
    /// One BGM entry; the id links it to the combo boxes and to FindBGMId.
    /// </summary>
    [Serializable()]
    public class DSetBGM
    {
        public int id;
        public string name;
        public string text;
        public string cover;
        public string music;
        public int speed;
        /// <summary>
        /// The default name is a fixed prefix followed by the id, so id 3 gets that prefix plus
        /// "3". The string fields start empty and speed starts at 6.
        /// </summary>
        public DSetBGM(int id)
        {
            this.id = id;
            name = "背景音乐_" + id;
            text = "";
            cover = "";
            music = "";
            speed = 6;
        }
        /// <summary>
        /// Reads id, the four strings and speed in write() order.
        /// </summary>
        public DSetBGM(ReadData rd)
        {
            id = rd.ReadInt();
            name = rd.ReadString();
            text = rd.ReadString();
            cover = rd.ReadString();
            music = rd.ReadString();
            speed = rd.ReadInt();
        }
        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aInt(id);
            wd.aString(name);
            wd.aString(text);
            wd.aString(cover);
            wd.aString(music);
            wd.aInt(speed);
            return wd.getByts();
        }
    }
    /// <summary>
    /// One CG entry, serialised as id, name, text, cover, type, pic, mapId, autoTimes.
    /// </summary>
    [Serializable()]
    public class DSetCG
    {
        public int id;
        public string name;
        public string text;
        public string cover;
        public int type;
        public string pic;
        public int mapId;
        public int autoTimes;
        /// <summary>
        /// Builds the default name from a fixed prefix plus the id; mapId and autoTimes start at 1.
        /// </summary>
        public DSetCG(int id)
        {
            this.id = id;
            name = "剧情An_" + id;
            text = "";
            cover = "";
            type = 0;
            pic = "";
            mapId = 1;
            autoTimes = 1;
        }
        /// <summary>
        /// Reads the fields in the same order write() emits them.
        /// </summary>
        public DSetCG(ReadData rd)
        {
            id = rd.ReadInt();
            name = rd.ReadString();
            text = rd.ReadString();
            cover = rd.ReadString();
            type = rd.ReadInt();
            pic = rd.ReadString();
            mapId = rd.ReadInt();
            autoTimes = rd.ReadInt();
        }
        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aInt(id);
            wd.aString(name);
            wd.aString(text);
            wd.aString(cover);
            wd.aInt(type);
            wd.aString(pic);
            wd.aInt(mapId);
            wd.aInt(autoTimes);
            return wd.getByts();
        }
    }
    /// <summary>
    /// Message-window layout: overall offsets and spacing, cursor settings, then a name block and
    /// text style, a message block and text style, and three buttons.
    /// </summary>
    [Serializable()]
    public class DSetMessage
    {
        [Serializable()]
        public class DSetMsgBlock
        {
            public short type;
            public string path1;
            public int x1, x2, y1, y2;
            public int width, height;
            public string path2;
            public int dx, dy;
            /// <summary>
            /// The chained assignment sets x1, x2, y1, y2, width and height all to 10, while dx and
            /// dy start at 0.
            /// </summary>
            public DSetMsgBlock()
            {
                type = 0;
                path1 = "";
                dy = dx = 0;
                height = width = x1 = x2 = y1 = y2 = 10;
                path2 = "";
            }
            /// <summary>
            /// The coordinate order is x1, x2, y1, y2 rather than x1, y1, so write() must keep the
            /// same sequence.
            /// </summary>
            public DSetMsgBlock(ReadData rd)
            {
                type = rd.ReadShort();
                path1 = rd.ReadString();
                x1 = rd.ReadInt();
                x2 = rd.ReadInt();
                y1 = rd.ReadInt();
                y2 = rd.ReadInt();
                width = rd.ReadInt();
                height = rd.ReadInt();
                path2 = rd.ReadString();
                dx = rd.ReadInt();
                dy = rd.ReadInt();
            }
            public byte[] write()
            {
                WriteData wd = new WriteData();
                wd.aShort(type);
                wd.aString(path1);
                wd.aInt(x1);
                wd.aInt(x2);
                wd.aInt(y1);
                wd.aInt(y2);
                wd.aInt(width);
                wd.aInt(height);
                wd.aString(path2);
                wd.aInt(dx);
                wd.aInt(dy);
                return wd.getByts();
            }
        }
        [Serializable()]
        public class DSetMsgText
        {
            public short textSize;
            public DColor textColor;
            public short effect;
            public DColor effectColor;
            public short type;
            public int dx, dy;
            public int width, height;
            /// <summary>
            /// Default style: size 16, width and height 10, offsets 0.
            /// </summary>
            public DSetMsgText()
            {
                textSize = 16;
                textColor = new DColor(0, 0, 0);
                effect = 0;
                effectColor = new DColor(255, 255, 255);
                type = 0;
                dx = 0;
                dy = 0;
                width = 10;
                height = 10;
            }
            /// <summary>
            /// The two colours are read by DColor's own reader, between the shorts, in write()
            /// order.
            /// </summary>
            public DSetMsgText(ReadData rd)
            {
                textSize = rd.ReadShort();
                textColor = new DColor(rd);
                effect = rd.ReadShort();
                effectColor = new DColor(rd);
                type = rd.ReadShort();
                dx = rd.ReadInt();
                dy = rd.ReadInt();
                width = rd.ReadInt();
                height = rd.ReadInt();
            }
            public byte[] write()
            {
                WriteData wd = new WriteData();
                wd.aShort(textSize);
                wd.aByte(textColor.write());
                wd.aShort(effect);
                wd.aByte(effectColor.write());
                wd.aShort(type);
                wd.aInt(dx);
                wd.aInt(dy);
                wd.aInt(width);
                wd.aInt(height);
                return wd.getByts();
            }
        }
        [Serializable()]
        public class DSetMsgButton
        {
            public bool isVisible;
            public string path1;
            public string path2;
            public string text;
            public short textSize;
            public DColor textColor;
            public int tx, ty;
            public int x, y;
            /// <summary>
            /// Buttons start visible with empty paths and text, size 16, and all positions 0.
            /// </summary>
            public DSetMsgButton()
            {
                isVisible = true;
                path1 = "";
                path2 = "";
                text = "";
                textSize = 16;
                textColor = new DColor(0, 0, 0);
                tx = ty = 0;
                x = 0;
                y = 0;
            }
            /// <summary>
            /// Reads visibility first, then the three strings, the text style and the two position
            /// pairs.
            /// </summary>
            public DSetMsgButton(ReadData rd)
            {
                isVisible = rd.ReadBool();
                path1 = rd.ReadString();
                path2 = rd.ReadString();
                text = rd.ReadString();
                textSize = rd.ReadShort();
                textColor = new DColor(rd);
                tx = rd.ReadInt();
                ty = rd.ReadInt();
                x = rd.ReadInt();
                y = rd.ReadInt();
            }
            public byte[] write()
            {
                WriteData wd = new WriteData();
                wd.aBool(isVisible);
                wd.aString(path1);
                wd.aString(path2);
                wd.aString(text);
                wd.aShort(textSize);
                wd.aByte(textColor.write());
                wd.aInt(tx);
                wd.aInt(ty);
                wd.aInt(x);
                wd.aInt(y);
                return wd.getByts();
            }
        }
        /// <summary>
        /// Whole-pixel offsets for the window.
        /// </summary>
        public int dx, topY, centerY, bottomY;
        /// <summary>
        /// Held as doubles in memory but stored as int hundredths in the binary form.
        /// </summary>
        public double spacingH, spacingV;
        public string cursorPath;
        public int cursorX;
        public int cursorY;
        public int cursorSpeed;
        public int cursorDir;
        /// <summary>
        /// Neither read nor written by the binary form, so after a load it keeps the field default.
        /// </summary>
        public bool cursorFollow;
        public DSetMsgBlock nameBlock;
        public DSetMsgText nameText;
        public DSetMsgBlock msgBlock;
        public DSetMsgText msgText;
        public DSetMsgButton buttonJump;
        public DSetMsgButton buttonAuto;
        public DSetMsgButton buttonMenu;
        /// <summary>
        /// Builds default sub-objects and spacing 1 and 1.2; cursorPath is not assigned here.
        /// </summary>
        public DSetMessage()
        {
            dx = 0;
            topY = 0;
            centerY = 0;
            bottomY = 0;
            spacingH = 1;
            spacingV = 1.2;
            nameBlock = new DSetMsgBlock();
            nameText = new DSetMsgText();
            msgBlock = new DSetMsgBlock();
            msgText = new DSetMsgText();
            buttonJump = new DSetMsgButton();
            buttonAuto = new DSetMsgButton();
            buttonMenu = new DSetMsgButton();
        }
        /// <summary>
        /// The order is four offsets, the two spacings, the cursor path and four cursor ints, then
        /// name block, name text, message block, message text and the jump, auto and menu buttons.
        /// </summary>
        public DSetMessage(ReadData rd)
        {
            dx = rd.ReadInt();
            topY = rd.ReadInt();
            centerY = rd.ReadInt();
            bottomY = rd.ReadInt();
            // Stored integers are hundredths, so a stored 120 loads as 1.2 and 100 loads as 1.0.
            spacingH = rd.ReadInt() / 100d;
            spacingV = rd.ReadInt() / 100d;
            cursorPath = rd.ReadString();
            cursorX = rd.ReadInt();
            cursorY = rd.ReadInt();
            cursorSpeed = rd.ReadInt();
            cursorDir = rd.ReadInt();
            nameBlock = new DSetMsgBlock(rd);
            nameText = new DSetMsgText(rd);
            msgBlock = new DSetMsgBlock(rd);
            msgText = new DSetMsgText(rd);
            buttonJump = new DSetMsgButton(rd);
            buttonAuto = new DSetMsgButton(rd);
            buttonMenu = new DSetMsgButton(rd);
        }
        /// <summary>
        /// Mirror of the reading constructor; each nested block appends its own write() bytes.
        /// </summary>
        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aInt(dx);
            wd.aInt(topY);
            wd.aInt(centerY);
            wd.aInt(bottomY);
            // Rounded to the nearest hundredth, so 1.239 is written as 124 and loads back as 1.24.
            // This must stay the inverse of the division in the reading constructor.
            wd.aInt((int)Math.Round(spacingH * 100));
            wd.aInt((int)Math.Round(spacingV * 100));
            // Cursor fields follow the spacing in the same order the reading constructor consumes
            // them.
            wd.aString(cursorPath);
            wd.aInt(cursorX);
            wd.aInt(cursorY);
            wd.aInt(cursorSpeed);
            wd.aInt(cursorDir);
            // Nested blocks go out in the fixed order name block, name text, message block,
            // message text, then the jump, auto and menu buttons.
            wd.aByte(nameBlock.write());
            wd.aByte(nameText.write());
            wd.aByte(msgBlock.write());
            wd.aByte(msgText.write());
            wd.aByte(buttonJump.write());
            wd.aByte(buttonAuto.write());
            wd.aByte(buttonMenu.write());
            return wd.getByts();
        }
    }
}
