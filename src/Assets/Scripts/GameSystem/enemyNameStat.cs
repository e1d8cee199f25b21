/// <summary>
/// A plain record of id, name and explain strings, with no behaviour.
/// </summary>
public class enemyNameStat {

	public string id;
	public string name;
	public string explain;
}
