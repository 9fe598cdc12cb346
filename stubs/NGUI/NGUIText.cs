// Stand-in for NGUI's NGUIText: only the Alignment choices that a label's text can take.
public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
        Justified
    }
}
