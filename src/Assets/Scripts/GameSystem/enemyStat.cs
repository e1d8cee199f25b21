/// <summary>
/// A plain record of nine strings; hp, att and the others need parsing for arithmetic.
/// </summary>
public class enemyStat {

	public string enemyID;
	public string hp;
	public string sp;
	public string att;
	public string agt;
	public string aDef;
	public string mDef;
	public string life;
	public string actPattern;
}
