/*
 * Alignments for TextDrawing.Write; Justify spreads words across full lines.
 */
namespace ZenlaLix
{
	public enum TextDrawAlign
	{
		Left,
		LeftCentered,
		Center,
		Right,
		Justify
	}
}
