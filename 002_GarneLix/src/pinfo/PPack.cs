using System;

namespace garneLix.pinfo
{
    /// <summary>
    /// 安卓打包的设定
    /// </summary>
    [Serializable]
    public class PPack
    {
        public string AndroidIcon = "";
        public string AndroidPackKey = "";
        public string AndroidPackName = "";
        /// <summary>
        /// These defaults hold only for a new PMain; Load replaces all six with saved strings.
        /// </summary>
        public string AndroidPackVer = "1.0.0.0";
        public string AndroidPackVerCode = "1";
        public string pathAndroid = "";
    }
}
