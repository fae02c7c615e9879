using System;

namespace PageSetup
{
    /// <summary>
    /// These enums are marked Serializable and use implicit values starting at 0. Reordering or
    /// inserting members changes the meaning of values that have already been stored.
    /// </summary>
    [Serializable]
    public enum MaterialTypes
    {
        /// <summary>
        /// 连贴
        /// </summary>
        ContinuumLabel,
        /// <summary>
        /// 套管
        /// </summary>
        Tube,
        /// <summary>
        /// 热缩管
        /// </summary>
        HotTube,
        /// <summary>
        /// 标牌(每个元素需勾选).
        /// </summary>
        MarkerBar,

        // Names the other files give the same four materials. The print dialog and PrintInfo
        // match them by the widths each offers: 6/9/12 mm, 5/7/9 mm, the one fixed width, and
        // 4/4.6/9 mm.
        TP = ContinuumLabel,
        Mat6mm = ContinuumLabel,
        MaterialType_Label = ContinuumLabel,
        BMN_PAPER_PI_RBN = ContinuumLabel,
        Ink_M = Tube,
        Mat9mm = Tube,
        MaterialType_Ribbon = Tube,
        BMN_PAPER_NI_RBN = Tube,
        Lecurit = HotTube,
        Mat24mm = HotTube,
        MaterialType_Tube = HotTube,
        Ink_S = MarkerBar
    }

    /// <summary>
    /// 页面布局模式。
    /// </summary>
    [Serializable]
    public enum PagesLayouts
    {
        /// <summary>
        /// 横向布局
        /// </summary>
        Horizontal,
        /// <summary>
        /// 纵向布局
        /// </summary>
        Vertical
    }

    /// <summary>
    /// 孔布局模式。
    /// </summary>
    [Serializable]
    public enum HoleLayouts
    {
        /// <summary>
        /// 上方.
        /// </summary>
        Top,
        /// <summary>
        /// 下方.
        /// </summary>
        Bottom,
        /// <summary>
        /// 左边.
        /// </summary>
        Left,
        /// <summary>
        /// 右方.
        /// </summary>
        Right,
        /// <summary>
        /// 上下都有 / 方向依对象长宽决定.
        /// </summary>
        TopBottom,
        /// <summary>
        /// 左右都有 / 方向依对象长宽决定.
        /// </summary>
        LeftRight,
        /// <summary>
        /// 四边都有.
        /// </summary>
        TBLR
    }

    /// <summary>
    /// 孔样式。
    /// </summary>
    [Serializable]
    public enum HoleStyles
    {
        /// <summary>
        /// 单孔.
        /// </summary>
        Single,
        /// <summary>
        /// 双孔.
        /// </summary>
        Double,
        /// <summary>
        /// 四孔.
        /// </summary>
        Four,
    }
}
