// Stand-in for NGUI's UIScrollBar: a slider that shows how far a scroll view is scrolled, value
// 0 (top) to 1 (bottom).
public class UIScrollBar : UISlider
{
}
