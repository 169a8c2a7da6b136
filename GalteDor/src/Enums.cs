/*
 * Declares small choice enums for rounded corners, the size of main page buttons and the direction
 * of grid splitter buttons.
 */
namespace GalteDor
{
    public enum RadioButtonRoundedCorner
    {
        None,
        Left,
        Right,
        Both
    }

    public enum RoundedCornersEdge
    {
        None,
        Left,
        Right,
        Both
    }

    public enum MainPageButtonStyle
    {
        Normal,
        Large
    }

    public enum GridSplitterButtonDirection
    {
        Up,
        Down
    }
}
