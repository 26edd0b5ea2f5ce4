/*
 * Holds a dress's id, theme, two style ids, remind count and theme hint, readable through getters
 * and rewritten only by the constructor or Set.
 */
namespace Dress
{
    public class DressInfoData
    {
        int dressId = 0;
        int styleId1 = 0;
        int styleId2 = 0;
        int remindCount;
        string theme = string.Empty;
        string themeHint = string.Empty;

        public int DressId { get { return dressId; } }
        public string Theme { get { return theme; } }
        public int StyleId1 { get { return styleId1; } }
        public int StyleId2 { get { return styleId2; } }
        public int RemindCount { get { return remindCount; } }
        public string ThemeHint { get { return themeHint; } }

        /// <summary>
        /// ドレスについている属性の情報を取得する
        /// </summary>
        public DressInfoData(int dressId,string theme, int style1, int style2, int remindCount, string themeHint)
        {
            this.dressId = dressId;
            this.theme = theme;
            this.styleId1 = style1;
            this.styleId2 = style2;
            this.remindCount = remindCount;
            this.themeHint = themeHint;
        }

        /// <summary>
        /// Overwrites every field with the same assignments as the constructor, so an existing
        /// instance can be reused for another dress.
        /// </summary>
        public void Set(int dressId, string theme, int style1, int style2, int remindCount, string themeHint)
        {
            this.dressId = dressId;
            this.theme = theme;
            this.styleId1 = style1;
            this.styleId2 = style2;
            this.remindCount = remindCount;
            this.themeHint = themeHint;
        }
    }
}
