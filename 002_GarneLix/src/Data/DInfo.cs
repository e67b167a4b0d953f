/*
 * Holds one background entry parsed from a table row and resolves its image files under the
 * application's data-management folder. The constructor expects at least nine columns in a fixed
 * order. setBitmap loads the files into RF's cache ahead of time, and getImage later fetches them.
 * Both methods must therefore build their paths the same way.
 */
using garneLix._selviza;
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace GarneLix.Data
{
    /// <summary>
    /// 单独工具用   场景ui背景
    /// </summary>
    public class DInfo
    {
        public int id;
        public string name;
        public int type;                //0  场景图  1移动动画
        public int scene;               //场景ID
        public string file;             //文件名
        public int autoType;            //自动渐变类型 1 左到右 2 右到左 3 上到下 4 下到上 5 渐隐 6 渐现 
        public int z;
        public bool isAutoback;         //同一背景  作为自动背景之用
        public string msg;

        /// <summary>
        /// A column parsed with int.Parse that is not an integer throws FormatException. isAutoback
        /// is true only when column 7 is 1.
        /// </summary>
        public DInfo(List<string> row)
        {
            id = int.Parse(row[0]);
            name = row[1];
            type = int.Parse(row[2]);
            scene = int.Parse(row[3]);
            file = row[4];
            autoType = int.Parse(row[5]);
            z = int.Parse(row[6]);
            isAutoback = int.Parse(row[7]) == 1;
            msg = row[8];
        }

        /// <summary>
        /// 获取图像
        /// </summary>
        public BitmapImage getImage(int backIndex)
        {
            // The path is the base directory, STR_SMALL_DATA, GAME_DATA_MANAGE_DIR[0] and a
            // separator. For auto backgrounds the backIndex subfolder and a separator come next,
            // then file.
            string appDir = AppDomain.CurrentDomain.BaseDirectory;
            if (isAutoback)
            {
                return RF.CacheGet(appDir + (CONST_STRING.STR_SMALL_DATA + DefaultSave.GAME_DATA_MANAGE_DIR[0] + CONST_STRING.SLASH_RIGHT) + (backIndex.ToString() + CONST_STRING.SLASH_RIGHT) + file);
            }
            else
            {
                return RF.CacheGet(appDir + (CONST_STRING.STR_SMALL_DATA + DefaultSave.GAME_DATA_MANAGE_DIR[0] + CONST_STRING.SLASH_RIGHT) + file);
            }
        }

        /// <summary>
        /// 调用缓存
        /// </summary>
        public void setBitmap()
        {
            string appDir = AppDomain.CurrentDomain.BaseDirectory;
            if (isAutoback)
            {
                // Auto backgrounds keep one copy per subfolder 0 to 6. getImage with backIndex 0
                // through 6 therefore asks for a path loaded here.
                for (int a = 0; a < 7; a++)
                {
                    RF.CacheLoad(appDir + (CONST_STRING.STR_SMALL_DATA + DefaultSave.GAME_DATA_MANAGE_DIR[0] + CONST_STRING.SLASH_RIGHT) + (a.ToString() + CONST_STRING.SLASH_RIGHT) + file);
                }
            }
            else
            {
                RF.CacheLoad(appDir + (CONST_STRING.STR_SMALL_DATA + DefaultSave.GAME_DATA_MANAGE_DIR[0] + CONST_STRING.SLASH_RIGHT) + file);
            }
        }
    }
}
