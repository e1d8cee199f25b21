/// <summary>
/// A plain record of two strings, name and explain, with no behaviour.
/// </summary>
public class dollNameStat {

	public string name;
	public string explain;
}
