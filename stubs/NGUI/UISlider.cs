// Stand-in for NGUI's UISlider: a progress bar (value 0 to 1) that the player could drag.
public class UISlider : UIProgressBar
{
}
