/*
 * Declares six enumerations that name the options for view, wrapping, page style, layer, pointer
 * tool and ink color, each with explicit integer values counting up from zero.
 */
namespace AgileNotesTouch
{
    public enum ViewMode
    {
        Typing = 0,
        Writing = 1,
        Drawing = 2
    }

    public enum WrapMode
    {
        Window = 0,
        Page = 1
    }

    public enum PageStyleMode
    {
        Yellow = 0,
        DottedLines = 1,
        GridLines = 2,
        RuledLines = 3,
        TopMargin = 4,
        LeftMargin = 5,
        TopLeftMargin = 6,
        /// <summary>
        /// None takes the highest value, 7, after every styled option rather than zero.
        /// </summary>
        None = 7
    }

    public enum LayerMode
    {
        Writing = 0,
        Drawing = 1,
        Smart = 2,
        Links = 3,
        SmartLinks = 4
    }

    public enum PointerMode
    {
        Select = 0,
        Pen = 1,
        Space = 2
    }

    /// <summary>
    /// Sixteen members, numbered 0 through 15.
    /// </summary>
    public enum InkFontColor
    {
        Black = 0,
        Gray = 1,
        LightGray = 2,
        White = 3,
        Red = 4,
        LightGreen = 5,
        Blue = 6,
        Aqua = 7,
        Fuchsia = 8,
        Yellow = 9,
        Purple = 10,
        Green = 11,
        Navy = 12,
        Teal = 13,
        Maroon = 14,
        Olive = 15
    }
}
