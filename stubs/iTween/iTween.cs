// Stand-in for iTween: only the easing enum the game names.
public class iTween
{
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		linear,
		spring,
		punch
	}
}
