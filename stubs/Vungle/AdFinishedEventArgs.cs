// Stand-in for the Vungle video ads SDK's finished-ad arguments: whether the video was watched to
// the end.
public class AdFinishedEventArgs
{
    public bool IsCompletedView { get; set; }
}
