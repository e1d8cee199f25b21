/// <summary>
/// A plain record of id, hp, sp and att, all stored as strings.
/// </summary>
public class dollStat {

	public string id;
	public string hp;
	public string sp;
	public string att;
}
