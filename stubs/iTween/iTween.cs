// Stand-in for iTween: only the easing enum the game names (by an alias; none of its values is used).
public class iTween
{
	public enum EaseType
	{
	}
}
