/*
 * Option sets for anchors, alignment, layout type and stacking. Each member has an explicit value
 * starting at 0, so an unset field defaults to the first member, such as UpperLeft or Horizontal.
 */
using System;

namespace MyLayout
{
    [Flags]
    public enum Anchors
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    [Flags]
    public enum HorizontalAligns
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    [Flags]
    public enum InnerAligns
    {
        Top = 0,
        Middle = 1,
        Bottom = 2
    }

    [Flags]
    public enum LayoutTypes
    {
        Compact = 0,
        Grid = 1
    }

    [Flags]
    public enum Stackings
    {
        Horizontal = 0,
        Vertical = 1
    }
}
