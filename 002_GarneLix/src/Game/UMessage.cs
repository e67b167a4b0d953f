/*
 * Builds and draws a dialogue window on a ZoomableCanvas from a DSetMessage configuration. The
 * window is made of USprite layers: a message box, a text layer, a name plate, skip/auto/menu
 * buttons, a cursor and an optional face picture. setThis sets visibility and calls setPoint to
 * place every layer, which also resets the text pen offsets. setFace and setOther then add to
 * those offsets, so they must follow setThis. talk stores the speaker and message, draws the name,
 * splits the message into groups and has drawMsg render it character by character, turning inline
 * markup into control characters and wrapping inside the box. A mouse-down on the text layer
 * raises onClick.
 */
using System;

using System.Windows.Controls;
using System.Windows;
using System.Drawing;
using System.Text.RegularExpressions;
using GarneLix.Root;
using garneLix.DataAvg;
using GarneLix.Data;
using garneLix.SelfUI.ctrl;

namespace garneLix.Game
{
    public class UMessage
    {
        private ZoomableCanvas canvas;
        private DSetMessage data;
        /// <summary>
        /// Message box backing sprite; null when its image file fails to load, so every use checks
        /// for null except setFace.
        /// </summary>
        public USprite talkBack;
        /// <summary>
        /// Layer the message characters are drawn into; its bitmap is replaced by setPoint, so text
        /// must be drawn after positioning.
        /// </summary>
        public USprite talkDraw;
        public USprite nameBack;
        public USprite nameDraw;
        public USprite buttonSkip;
        public USprite buttonAuto;
        public USprite buttonMenu;
        public USprite face;
        /// <summary>
        /// Cursor sprite built by rePos from data.cursorPath; stays null when that image is
        /// missing.
        /// </summary>
        public USprite pos;

        /// <summary>
        /// Bottom edge of the message box as loaded (its Y plus its height), used by setThis to
        /// place the window vertically.
        /// </summary>
        public double Height;

        /// <summary>
        /// Public wrapper over the private click delegate; Sp_onDown invokes it when the text layer
        /// receives a mouse-down.
        /// </summary>
        public virtual event iFDelegate onClick { add { click += value; } remove { click -= value; } }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private iFDelegate click;
        public delegate void iFDelegate();
        
        /// <summary>
        /// Current text colour while drawing; a colour marker inside the message changes it for all
        /// following characters.
        /// </summary>
        private DColor color;
        private int fontSize;

        private string makeText;       //保存最终字符串
        private string drawText;       //需要绘制的字符串

        /// <summary>
        /// Index of the group in textGroup currently being drawn; talk sets it to -1 so the first
        /// increment selects group 0.
        /// </summary>
        private int drawIndex;
        private string[] textGroup;

        /// <summary>
        /// Pen origin inside talkDraw: dx and dy start each line and the message, and dw is width
        /// reserved on the right, for example by a face picture.
        /// </summary>
        private double dx;
        private double dy;
        private double dw;

        /// <summary>
        /// Multipliers applied to each glyph's width (spacingH) and line height (spacingV); the
        /// constructor replaces these defaults with the configured values.
        /// </summary>
        public double spacingH = 1;
        public double spacingV = 1.2;
        
        /// <summary>
        /// Last showBox value passed to setThis; drawName and fadeIn use it so a hidden box is not
        /// shown again by them.
        /// </summary>
        private bool boxVisible = true;

        /// <summary>
        /// Last speaker and message, kept so reDraw can replay talk.
        /// </summary>
        private string oldName;
        private string oldMsg;

        public UMessage(ZoomableCanvas canvas,DSetMessage data)
        {
            this.canvas = canvas;
            this.data = data;

            //需要加载的图片
            talkBack = LoadBlock(data.msgBlock, 8000);
            // The text layer starts at full game size; setPoint later resizes it to the message
            // text area when the box is visible.
            talkDraw = new USprite(canvas,new Bitmap(RV.NowProject.gameWidth,RV.NowProject.gameHeight), new Rect());
            nameBack = LoadBlock(data.nameBlock, 8004);
            nameDraw = new USprite(canvas, new Bitmap(200, 200), new Rect());

            buttonSkip = LoadButton(data.buttonJump, 8005);
            buttonAuto = LoadButton(data.buttonAuto, 8005);
            buttonMenu = LoadButton(data.buttonMenu, 8005);

            // Stacking values used here: box 8000, face 8002, text 8003, name plate 8004, name
            // text and buttons 8005, cursor 8010.
            nameDraw.Z = 8005;

            talkDraw.Z = 8003;

            // Height comes from the box as loaded at construction; reMsgBlock does not update it.
            // Without a box image a fixed 120 is used.
            if (talkBack != null)
            {
                Height = talkBack.Y + talkBack.Height;
            }
            else
            {
                Height = 120;
            }

            spacingH = data.spacingH;
            spacingV = data.spacingV;

            // Clicks are taken from the text layer, whose bitmap covers the text area or the whole
            // game area.
            talkDraw.onDown += new UBase.iFDelegate(Sp_onDown);

            rePos();
        }
        
        /// <summary>
        /// 释放
        /// </summary>
        public void dispose()
        {
            // Every sprite is checked for null first, since any image-backed sprite can be
            // missing.
            if (talkBack != null)
                talkBack.dispose();
            if (talkDraw != null)
                talkDraw.dispose();
            if (nameBack != null)
                nameBack.dispose();
            if (buttonSkip != null)
                buttonSkip.dispose();
            if (buttonAuto != null)
                buttonAuto.dispose();
            if (buttonMenu != null)
                buttonMenu.dispose();
            if (nameDraw != null)
                nameDraw.dispose();
            if(pos!=null)
            {
                pos.dispose();
            }
            if (face != null)
                face.dispose();
        }

        /// <summary>
        /// 重定位
        /// </summary>
        public void rePos()
        {
            // Any previous cursor sprite is disposed before loading, so repeated calls do not
            // stack cursors.
            if (pos != null)
            {
                pos.dispose();
                pos = null;
            }
            Bitmap bitmap = RF.LoadBitmap(RV.WorkPath + @"/picture/" + data.cursorPath);
            if(bitmap!=null)
            {
                pos = new USprite(canvas, bitmap, new Rect());
                pos.Z = 8010;
            }
        }

        /// <summary>
        /// 重绘消息框
        /// </summary>
        public void reMsgBlock()
        {
            // The reload methods below dispose the old sprite and rebuild it from the current
            // data. The new sprite is placed only at its block offset or default position, so
            // setPoint is needed to move it with the window again.
            if (talkBack != null)
            {
                talkBack.dispose();
                talkBack = null;
            }
            talkBack = LoadBlock(data.msgBlock, 8000);
        }

        /// <summary>
        /// 重绘名字框
        /// </summary>
        public void reNameBlock()
        {
            if (nameBack != null)
            {
                nameBack.dispose();
                nameBack = null;
            }
            nameBack = LoadBlock(data.nameBlock, 8004);
        }

        /// <summary>
        /// 重绘跳过按钮
        /// </summary>
        public void reButtonJump()
        {
            if (buttonSkip != null)
            {
                buttonSkip.dispose();
                buttonSkip = null;
            }
            buttonSkip = LoadButton(data.buttonJump, 8005);
        }

        /// <summary>
        /// 重绘自动按钮
        /// </summary>
        public void reButtonAuto()
        {
            if (buttonAuto != null)
            {
                buttonAuto.dispose();
                buttonAuto = null;
            }
            buttonAuto = LoadButton(data.buttonAuto, 8005);
        }

        /// <summary>
        /// 重绘菜单按钮
        /// </summary>
        public void reButtonMenu()
        {
            if (buttonMenu != null)
            {
                buttonMenu.dispose();
                buttonMenu = null;
            }
            buttonMenu = LoadButton(data.buttonMenu, 8005);
        }

        /// <summary>
        /// 加载图片资源
        /// </summary>
        public USprite LoadBlock(DSetMessage.DSetMsgBlock block,int z)
        {
            // Type 0 uses path1 unchanged. Any other type builds a bitmap from path2 with
            // USprite.getAutoPic, using the block's width, height and x1/x2/y1/y2 values. Both
            // return null when the file does not load.
            if (block.type == 0)
            {
                Bitmap bitmap = RF.LoadBitmap(RV.WorkPath + @"/picture/" + block.path1);
                if (bitmap == null)
                    return null;
                USprite sp = new USprite(canvas,bitmap, new Rect());
                sp.X = block.dx;
                sp.Y = block.dy;
                sp.Z = z;
                return sp;
            }
            else
            {
                Bitmap bitmap = RF.LoadBitmap(RV.WorkPath + @"/picture/" + block.path2);
                if (bitmap == null)
                    return null;
                var stretched = USprite.getAutoPic(bitmap, block.width, block.height, block.x1, block.x2, block.y1, block.y2);
                USprite sp = new USprite(canvas, stretched, new Rect());
                
                sp.X = block.dx;
                sp.Y = block.dy;
                sp.Z = z;
                return sp;
            }
        }

        /// <summary>
        /// 加载图片资源,按钮
        /// </summary>
        public USprite LoadButton(DSetMessage.DSetMsgButton button, int z)
        {
            // The label is drawn with the same markup the name plate uses: "size=", the text size,
            // "e", then the colour from TColor and the text. Position is left to setPoint.
            Bitmap bitmap = RF.LoadBitmap(RV.WorkPath + @"/picture/" + button.path1);
            if (bitmap == null)
                return null;
            USprite sp = new USprite(canvas, bitmap, new Rect());
            sp.drawText("size="+ button.textSize.ToString()+ "e"
                + button.textColor.TColor() + button.text, button.tx,button.ty, 0, new DColor(), false);
            sp.Z = z;
            sp.Visible = button.isVisible;
            return sp;
        }

        /// <summary>
        /// 需要绘制的文本框
        /// </summary>
        public void talk(string name,string msg)
        {
            // Saving both inputs lets reDraw repeat this call. talk must therefore run before
            // reDraw, or name would be null.
            oldName = name;
            oldMsg = msg;
            drawName(name);

            // Font size and colour are reset to the configured defaults for every message, so size
            // or colour markers never carry over to the next message.
            fontSize = data.msgText.textSize;

            makeText = msg;
            // The message is split into groups here; drawMsg converts and measures one group at a
            // time.
            textGroup =IFont.toGroups(msg);
            drawIndex = -1;
            drawText = "";

            color = data.msgText.textColor;
            // The previous message is cleared before drawing, because drawMsg only adds pixels.
            this.talkDraw.clearImage();
            drawMsg();
        }

        public void reDraw()
        {
            talk(oldName, oldMsg);
        }
        public void drawName(string name)
        {
            // An empty name hides the plate. The name box follows boxVisible when a name is shown, so a
            // box hidden by setThis stays hidden.
            if (name.Length <= 0)
            {
                nameDraw.Visible = false;
                if (nameBack != null)
                    nameBack.Visible = false;
            }
            else
            {
                nameDraw.Visible = true;
                if (nameBack != null)
                    nameBack.Visible = boxVisible;
            }

            // The name is turned into markup with the configured size and colour, measured, and
            // drawn onto a new bitmap sized exactly to the text.
            string markup = "size="+data.nameText.textSize.ToString()+ "e"
                +data.nameText.textColor.TColor() + name;
            
            System.Windows.Size size = USprite.drawSize(markup, false);

            nameDraw.disposeBitmap();
            nameDraw.setBitmap(new Bitmap((int)size.Width, (int)size.Height));
            
            nameDraw.drawText(markup,0,0, data.nameText.effect, data.nameText.effectColor, false);
            
            if (nameBack != null)
            {
                // Alignment on the name plate: type 0 left, type 1 centred, anything else
                // right-aligned, each shifted by nameText.dx/dy. Example: plate at X 100 and 200
                // wide, text 80 wide, type 1, dx 0 gives X = 100 + (200 - 80) / 2 = 160.
                if (data.nameText.type == 0)
                {
                    nameDraw.X = nameBack.X + data.nameText.dx;
                    nameDraw.Y = nameBack.Y + data.nameText.dy;
                }
                else if (data.nameText.type == 1)
                {
                    nameDraw.X = nameBack.X + (nameBack.Width - nameDraw.Width) / 2 + data.nameText.dx;
                    nameDraw.Y = nameBack.Y + data.nameText.dy;
                }
                else
                {
                    nameDraw.X = nameBack.X + nameBack.Width - nameDraw.Width + data.nameText.dx;
                    nameDraw.Y = nameBack.Y + data.nameText.dy;
                }
            }
            else
            {
                // Without a plate, the text is placed from the block and text offsets plus the
                // window position last given to setPoint.
                nameDraw.X = data.nameBlock.dx + data.nameText.dx + lastX;
                nameDraw.Y = data.nameBlock.dy + data.nameText.dy + lastY;
            }
        }
        
        /// <summary>
        /// 绘制msg
        /// </summary>
        private void drawMsg()
        {
            // The pen starts at the origin set by setThis, setFace and setOther. Positions are in
            // talkDraw's own pixels, not canvas coordinates.
            double penX = dx;
            double penY = dy;
            
            while (true)
            {
                string ch = "";
                // A new group is loaded only when the current one is used up. With no groups left
                // the empty drawText ends the loop below; an empty textGroup ends it at once.
                if ((drawText == null || (drawText.Length <= 0 && (drawIndex + 1) < textGroup.Length)))
                {
                    drawIndex++;
                    
                    // textAnalysis turns the group's markup into single control characters, which
                    // the checks below consume.
                    this.drawText = textAnalysis(textGroup[drawIndex]);

                    // The local dw is the group's widest line width; this.dw is the right-side
                    // reservation.
                    double dw = getDrawTextW(this.drawText,this.fontSize);
                    // Whole-group wrap, done only while the box is visible: if the group would
                    // reach the usable width, it starts on a new line. Example: width 600, this.dw
                    // 100, penX 450, group 80 wide: 530 >= 500, so it wraps.
                    if (talkBack!=null && talkBack.Visible && penX + dw >= data.msgText.width - this.dw)
                    {
                        penY += IFont.getHeight(ch, this.fontSize) * spacingV;
                        penX = dx;
                    }
                }

                if (drawText.Length <= 0)//结束
                    break;

                // One character is taken off the front of drawText per pass; markers that carry an
                // argument also remove that argument.
                ch = this.drawText.Substring(0, 1);
                this.drawText = this.drawText.Substring(1);

                char c = ch.ToCharArray()[0];
                // A line-break marker moves down one line, measured at the current font size.
                if (c == 0xea60)//换行
                {
                    penY += IFont.getHeight(ch, this.fontSize) * spacingV;
                    penX = dx;
                    continue;
                }
                else if (c == 0xea61)//颜色修改
                {
                    string[] strs = TextToTemp(this.drawText, "#", "e", @"(,|，)");
                    this.color = new DColor(strs[0]);
                    this.drawText = strs[1];
                    continue;
                }
                else if (c == 0xea62)//字体大小修改
                {
                    string[] strs = TextToTemp(this.drawText, "#", "e", @"(,|，)");

                    // Size markers change the font size for the rest of the message; int.Parse
                    // throws if the argument holds no digits.
                    this.fontSize = int.Parse(strs[0]);
                    this.drawText = strs[1];
                    continue;
                }
                else if (c==0xeac4)
                {
                    continue;
                }
                else if (c == 0xeac5)
                {
                    continue;
                }
                else if (c == 0xeac6)
                {
                    continue;
                }
                else if (c == 0xeac7)
                {
                    continue;
                }
                else if (c == 0xeac8)
                {
                    string[] strs = TextToTemp(this.drawText, "#", "e", @"(,|，)");
                    this.drawText = strs[1];
                    continue;
                }
                else if (c == 0xeac9)
                {
                    continue;
                }
                else if (c == 0xeaca)
                {
                    continue;
                }
                else if (c == 0xea63)
                {
                    // A value marker looks up a value by id and puts its string text in front of
                    // the remaining text, so it is drawn and wrapped like the message's own
                    // characters. An unknown id just removes the marker.
                    string[] strs = TextToTemp(this.drawText, "#", "e", @"(,|，)");

                    int valueId = int.Parse(strs[0]);
                    DValue val = RF.FindValue(valueId);
                    if (val != null)
                    {
                        this.drawText = val.getStringValue() + strs[1];
                    }
                    else
                    {
                        this.drawText =strs[1];
                    }

                    continue;
                }
                //描边
                if (data.msgText.effect == 1)
                {
                    talkDraw.drawTextQ(ch, (int)(penX) + 1, (int)(penY) + 1, data.msgText.effectColor,this.fontSize);
                }
                else if (data.msgText.effect == 2)
                {
                    talkDraw.drawTextQ(ch, (int)(penX) + 1, (int)(penY), data.msgText.effectColor, this.fontSize);
                    talkDraw.drawTextQ(ch, (int)(penX) + 1, (int)(penY) + 1, data.msgText.effectColor, this.fontSize);
                    talkDraw.drawTextQ(ch, (int)(penX), (int)(penY) + 1, data.msgText.effectColor, this.fontSize);
                    talkDraw.drawTextQ(ch, (int)(penX) - 1, (int)(penY) + 1, data.msgText.effectColor, this.fontSize);
                    talkDraw.drawTextQ(ch, (int)(penX) - 1, (int)(penY), data.msgText.effectColor, this.fontSize);
                    talkDraw.drawTextQ(ch, (int)(penX) - 1, (int)(penY) - 1, data.msgText.effectColor, this.fontSize);
                    talkDraw.drawTextQ(ch, (int)(penX), (int)(penY) - 1, data.msgText.effectColor, this.fontSize);
                    talkDraw.drawTextQ(ch, (int)(penX) + 1, (int)(penY) - 1, data.msgText.effectColor, this.fontSize);
                }
                talkDraw.drawTextQ(ch, (int)(penX), (int)(penY), this.color, this.fontSize);

                // The pen advances by the glyph width at the current size times spacingH.
                penX += IFont.getWidth(ch, this.fontSize) * spacingH;

                // Per-character wrap for text that is not split by the group check, again only
                // while the box is visible. With the box hidden, text runs across the full-size
                // layer with no automatic wrap.
                if (talkBack != null && talkBack.Visible)
                {
                    if (penX > data.msgText.width - this.dw)
                    {
                        penX = dx;
                        penY += IFont.getHeight(ch, this.fontSize) * spacingV;
                    }
                }
            }
            // reImage is called once, after the whole message has been drawn into the bitmap.
            talkDraw.reImage();
        }

        /// <summary>
        /// 取出绘制文本的大小
        /// </summary>
        private double getDrawTextW(string msg,int fs)
        {
            // Walks the string with the same marker handling as drawMsg but draws nothing, so size
            // changes and inserted values count toward the width. Returns the widest line.
            // Example: "ab" with glyphs 10 wide and spacingH 1 returns 20.
            string rest = msg;
            int fontsize = fs;
            double maxwidth = 0;
            double dwidth = 0;
            double dheight = 0;
            while (true)
            {
                if (rest.Length <= 0)//结束
                    break;

                string ch = rest.Substring(0, 1);
                rest = rest.Substring(1);

                char c = ch.ToCharArray()[0];
                if (c == 0xea60)//换行
                {
                    dheight += IFont.getHeight(ch, fontsize) * 1.2;
                    dwidth = 0;
                    continue;
                }
                else if (c == 0xea61)//颜色修改
                {
                    string[] strs = TextToTemp(rest, "#","e",@"(,|，)");
                    rest = strs[1];
                    continue;
                }
                else if (c == 0xea62)//字体大小修改
                {
                    string[] strs = TextToTemp(rest, "#", "e", @"(,|，)");
                    fontsize =int.Parse(strs[0]);
                    rest = strs[1];
                    continue;
                }
                else if (c == 0xeac4)
                {
                    continue;
                }
                else if (c == 0xeac5)
                {
                    continue;
                }
                else if (c == 0xeac6)
                {
                    continue;
                }
                else if (c == 0xeac7)
                {
                    continue;
                }
                else if (c == 0xeac8)
                {
                    string[] strs = TextToTemp(rest, "#", "e", @"(,|，)");
                    rest = strs[1];
                    continue;
                }
                else if (c == 0xeac9)
                {
                    continue;
                }
                else if (c == 0xeaca)
                {
                    continue;
                }
                else if (c == 0xea63)
                {
                    string[] strs = TextToTemp(rest, "#", "e", @"(,|，)");

                    int valueId = int.Parse(strs[0]);
                    DValue val = RF.FindValue(valueId);
                    if (val != null)
                    {
                        rest = val.getStringValue() + strs[1];
                    }
                    else
                    {
                        rest = strs[1];
                    }

                    continue;
                }
                dwidth += IFont.getWidth(ch, fontsize) * spacingH;

                if (dwidth > maxwidth)
                    maxwidth = dwidth;

            }
            return maxwidth;
        }

        /// <summary>
        /// 文本解析为临时文本与原始文本
        /// </summary>
        /// <param name="mainText">mainText</param>
        /// <param name="s">查找值头</param>
        /// <param name="e">查找值尾</param>
        /// <param name="rex">替换表达式</param>
        private string[] TextToTemp(string mainText, string s, string e,string rex)
        {
            // The argument is the text between the first s and the first e. The text is then cut
            // by the argument length plus both delimiters, which matches only because s is the
            // first character. textAnalysis puts "#" right after each marker to ensure that.
            string argument = mainText.Substring(mainText.IndexOf(s) + 1, mainText.IndexOf(e) - (mainText.IndexOf(s) + 1));
            mainText = mainText.Substring(argument.Length + s.Length + e.Length);

            // Commas, ASCII or full-width, become ";". Characters other than hex digits and ";"
            // are then removed, and runs of ";" are collapsed. Example: "#255, 0,0eHi" gives
            // {"255;0;0", "Hi"}.
            string semicolons = Regex.Replace(argument, rex, ";");

            string hexOnly = Regex.Replace(semicolons, @"[^0-9a-fA-F;]", "");
            string collapsed = Regex.Replace(hexOnly, @";{2,}", ";");

            return new string[]{ collapsed , mainText};
        }

        /// <summary>
        /// 解析文本
        /// </summary>
        private string textAnalysis(string group)
        {
            // "\\n" is a literal backslash followed by n typed in the text, not a newline
            // character; it and <br> both become the line-break marker.
            string fin = group.Replace("\\n", ISprite.intToCharToASCII(0xea60));
            fin = Regex.Replace(fin, @"(<br>)", ISprite.intToCharToASCII(0xea60));
            // "#c", "#t" and "#b" become their markers followed by "#", so TextToTemp finds the
            // argument start right after the marker.
            fin = Regex.Replace(fin, @"(#c+)", ISprite.intToCharToASCII(0xea61) + "#");
            fin = Regex.Replace(fin, @"(#t+)", ISprite.intToCharToASCII(0xea62) + "#");

            // <b> is replaced before "#b+" runs; the closing tags become markers that drawMsg
            // skips.
            fin = Regex.Replace(fin, @"(<b>)", ISprite.intToCharToASCII(0xeac4));
            fin = Regex.Replace(fin, @"(<br0>)", ISprite.intToCharToASCII(0xeac8) + "#");

            fin = Regex.Replace(fin, @"(#b+)", ISprite.intToCharToASCII(0xea63) + "#");
            fin = Regex.Replace(fin, @"</b>", ISprite.intToCharToASCII(0xeac9));
            fin = Regex.Replace(fin, @"</br0>", ISprite.intToCharToASCII(0xeaca));
            fin = Regex.Replace(fin, @"</color>", ISprite.intToCharToASCII(0xeac5));
            fin = Regex.Replace(fin, @"</size>", ISprite.intToCharToASCII(0xeac7));
            return fin;
        }

        /// <summary>
        /// 定点图片
        /// </summary>
        public void setPoint(int x, int y)
        {
            // Saved for drawName, which places the name text from these when there is no name
            // plate.
            lastX = x;
            lastY = y;

            // Every sprite is placed at its configured offset plus (x, y); the text layer and name
            // text also add their text offsets inside the box.
            if (talkBack != null)
            {
                talkBack.X = data.msgBlock.dx + x;
                talkBack.Y = data.msgBlock.dy + y;
            }

            if (talkDraw != null)
            {
                talkDraw.X = data.msgBlock.dx + data.msgText.dx + x;
                talkDraw.Y = data.msgBlock.dy + data.msgText.dy + y;
            }

            if (nameBack != null)
            {
                nameBack.X = data.nameBlock.dx + x;
                nameBack.Y = data.nameBlock.dy + y;
            }

            if (nameDraw != null)
            {
                nameDraw.X = data.nameBlock.dx + data.nameText.dx + x;
                nameDraw.Y = data.nameBlock.dy + data.nameText.dy + y;
            }

            if (buttonSkip != null)
            {
                buttonSkip.X = data.buttonJump.x + x;
                buttonSkip.Y = data.buttonJump.y + y;
            }

            if (buttonAuto != null)
            {
                buttonAuto.X = data.buttonAuto.x + x;
                buttonAuto.Y = data.buttonAuto.y + y;
            }

            if (buttonMenu != null)
            {
                buttonMenu.X = data.buttonMenu.x + x;
                buttonMenu.Y = data.buttonMenu.y + y;
            }

            if (pos != null)
            {
                pos.X = data.cursorX + x;
                pos.Y = data.cursorY + y;
            }

            // With the box visible, the text layer is resized to msgText.width × msgText.height,
            // only if the size differs. With no box or a hidden box it always gets a new
            // full-game-size bitmap. Either replacement clears any drawn text.
            if (talkBack!=null && talkBack.Visible && (this.talkDraw.Width != data.msgText.width || this.talkDraw.Height != data.msgText.height))
            {
                this.talkDraw.disposeBitmap();
                this.talkDraw.setBitmap(new Bitmap(data.msgText.width, data.msgText.height));
            }
            else if(talkBack==null || !talkBack.Visible)
            {
                this.talkDraw.disposeBitmap();
                this.talkDraw.setBitmap(new Bitmap(RV.NowProject.gameWidth, RV.NowProject.gameHeight));
            }
        }

        /// <summary>
        /// 设置这句话
        /// </summary>
        public void setThis(bool showBox,string pointX,string pointY)
        {
            // Offsets are reset before each placement, so setFace and setOther must be called
            // after this to take effect.
            dx = 0;//偏差
            dy = 0;
            dw = 0;
            if (nameBack != null)
                nameBack.Visible = showBox;
            if (talkBack != null)
                talkBack.Visible = showBox;

            // With the box shown, the buttons follow their configured visibility; with it hidden,
            // all buttons are hidden.
            if (showBox)
            {
                if (buttonSkip != null)
                    buttonSkip.Visible = data.buttonJump.isVisible;
                if (buttonAuto != null)
                    buttonAuto.Visible = data.buttonAuto.isVisible;
                if (buttonMenu != null)
                    buttonMenu.Visible = data.buttonMenu.isVisible;
            }
            else
            {
                if (buttonSkip != null)
                    buttonSkip.Visible = showBox;
                if (buttonAuto != null)
                    buttonAuto.Visible = showBox;
                if (buttonMenu != null)
                    buttonMenu.Visible = showBox;
            }
            if (pos != null)
                pos.Visible = showBox;

            this.boxVisible = showBox;
            // "left", "center" and "right" choose the vertical position, with X always data.dx.
            // Example: game height 720, Height 200, bottomY 10: "right" gives Y = 510. "center"
            // with centerY 0 gives (720 - 200) / 2 = 260. Any other value is parsed as X and Y
            // numbers.
            if (pointX == "left")
            {
                setPoint(data.dx, data.topY);
            }
            else if (pointX == "center")
            {
                setPoint(data.dx, (int)(RV.NowProject.gameHeight - this.Height) / 2 + data.centerY);
            }
            else if (pointX == "right")
            {
                setPoint(data.dx, (int)(RV.NowProject.gameHeight - this.Height - data.bottomY));
            }
            else
            {
                setPoint(int.Parse(pointX), int.Parse(pointY));
            }

        }

        /// <summary>
        /// 设置其他
        /// </summary>
        public void setOther(double spacingH, double spacingV,int nameDx,int nameDy,int msgDx,int msgDy)
        {
            // The name shifts apply to the sprites' current positions, so a later setPoint undoes
            // them. msgDx/msgDy add to the pen origin, which setThis resets.
            this.spacingH = spacingH;
            this.spacingV = spacingV;

            if (nameBack != null)
                this.nameBack.X += nameDx;
            this.nameDraw.X += nameDx;

            if (nameBack != null)
                this.nameBack.Y += nameDy;
            this.nameDraw.Y += nameDy;

            dx += msgDx;
            dy += msgDy;
        }

        //面板
        public void setFace(string path,string pointX,string pointY)
        {
            // The previous face is disposed first; an empty path just removes it.
            if (face != null)
            {
                face.dispose();
                face = null;
            }
            if (path.Length <= 0)
                return;
            face = new USprite(canvas,RF.LoadBitmap(RV.WorkPath + @"/picture/" + path), new Rect());
            face.Z = 8002;
            // The face is placed against the message box's bottom edge, so talkBack must exist. A
            // left face pushes the pen origin right by its width. A face placed at the right
            // ("center" or the "right_N" form) reserves its width through dw, which shortens the
            // usable line width.
            if (pointX.IndexOf("_") < 0)
            {
                if (pointX == "left")
                {
                    face.X = this.talkBack.X;
                    face.Y = this.talkBack.Y + this.talkBack.Height - face.Height;
                    dx += face.Width;
                }
                else if (pointX == "center")
                {
                    face.X = this.talkBack.X + this.talkBack.Width - face.Width;
                    face.Y = this.talkBack.Y + this.talkBack.Height - face.Height;
                    dw = face.Width;
                }
                else
                {
                    // A plain number pair puts the face that far from the box's left edge and
                    // below its bottom alignment, and shifts text right by the face width plus the
                    // X offset.
                    face.X = this.talkBack.X + int.Parse(pointX);
                    face.Y = this.talkBack.Y + this.talkBack.Height - face.Height + int.Parse(pointY);

                    dx += face.Width+int.Parse(pointX);
                }
            }
            else
            {

                // The "side_N" form splits on "_" and uses the number after it as an offset. Any
                // side other than "left" aligns to the right edge. Example: face 120 wide with
                // "right_-10" sets dw = 120 - (-10) = 130.
                string[] xParts = pointX.Split('_');
                string[] yParts = pointY.Split('_');
                if (xParts[0] == "left")
                {
                    face.X = this.talkBack.X + int.Parse(xParts[1]);
                    face.Y = this.talkBack.Y + this.talkBack.Height - face.Height + int.Parse(yParts[1]);

                    dx += face.Width + int.Parse(xParts[1]);
                }
                else
                {
                    face.X = this.talkBack.X + this.talkBack.Width - face.Width + int.Parse(xParts[1]);
                    face.Y = this.talkBack.Y + this.talkBack.Height - face.Height + int.Parse(yParts[1]);

                    dw = face.Width-int.Parse(xParts[1]);
                }
            }
        }

        /// <summary>
        /// 消息框淡出
        /// </summary>
        public void fadeOut()
        {
            // Hides every window part; the face sprite is left as it is.
            if (talkBack != null)
                talkBack.Visible = false;
            this.talkDraw.Visible = false;
            if (nameBack != null)
                this.nameBack.Visible = false;
            this.nameDraw.Visible = false;

            if (buttonSkip != null)
                this.buttonSkip.Visible = false;
            if (buttonAuto != null)
                this.buttonAuto.Visible = false;
            if (buttonMenu != null)
                this.buttonMenu.Visible = false;
            if (this.pos != null)
                this.pos.Visible = false;
        }
        
        /// <summary>
        /// 消息框渐入
        /// </summary>
        public void fadeIn()
        {
            // Fading in restores the state from the last setThis. The buttons use their configured
            // visibility, not boxVisible.
            if (talkBack != null)
                talkBack.Visible = boxVisible;
            this.talkDraw.Visible = boxVisible;
            if (nameBack != null)
                this.nameBack.Visible = boxVisible;
            this.nameDraw.Visible = boxVisible;

            if (buttonSkip != null)
                this.buttonSkip.Visible = data.buttonJump.isVisible;
            if (buttonAuto != null)
                this.buttonAuto.Visible = data.buttonAuto.isVisible;
            if (buttonMenu != null)
                this.buttonMenu.Visible = data.buttonMenu.isVisible;
            if (this.pos != null)
                this.pos.Visible = boxVisible;
        }

        private void Sp_onDown(UBase uCtrl, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only raised when some handler is attached through onClick.
            if (click != null)
                click();
        }
        
        /// <summary>
        /// Window position last passed to setPoint; both are 0 until setPoint runs.
        /// </summary>
        int lastX;
        int lastY;
    }
}
