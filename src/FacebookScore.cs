/// <summary>
/// Plain data holder for one player's id, name, score and ranking; ToString joins all four into one
/// readable line.
/// </summary>
public class FacebookScore {
	public string id;
	public string name;
	public int score;
	public int ranking;

	public FacebookScore(){}

	public override string ToString(){
		return "id = " + id + " ranking = " + ranking.ToString() + " name = " + name + " score " + score.ToString();
	}
}
