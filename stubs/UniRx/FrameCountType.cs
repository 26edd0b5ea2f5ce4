// Stand-in for UniRx.FrameCountType: which frame loop a frame-counted stream follows.
namespace UniRx
{
	public enum FrameCountType
	{
		Update,
		FixedUpdate
	}
}
