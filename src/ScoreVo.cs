/// <summary>
/// Plain record of the score, the push charge, the pushes left and their refill cap.
/// </summary>
public class ScoreVo
{
	public int score;
	public int PushDown;
	public int PushCount;
	public int MaxPushCount;
}
