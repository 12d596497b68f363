/// <summary>
/// A game to start or continue: mode and board size, and for a continued game its board, score and
/// move count. boards is null for a new game.
/// </summary>
public class GameInfo {
	public GameManager.GameMode gameMode;
	public GameManager.BoardType boardType;
	public int[] boards;
	public int score;
	public int move;
}
