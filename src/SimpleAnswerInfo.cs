/// <summary>
/// Holds an index string and a name string, both supplied through the constructor.
/// </summary>
public class SimpleAnswerInfo {

	public string index = string.Empty;
	public string name = string.Empty;

	public SimpleAnswerInfo(string new_index, string new_name)
	{
		index = new_index;
		name = new_name;
	}
	
}
