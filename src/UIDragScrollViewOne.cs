// Drag forwarder of the PVE chapter cards: passes drags on to its scroll view as UIDragScrollView does.
public class UIDragScrollViewOne : UIDragScrollView
{
}
