

/// <summary>
/// Replaces %region% and %username% in text; the region is RegionRu when the system language is
/// Russian and RegionEn otherwise.
/// </summary>
public class DescriptionContext
{
	private const string RegionKey = "%region%";
	private const string UsernameKey = "%username%";
	
	public string RegionRu;
	public string RegionEn;
	public string Username;
	
	private string GetRegion()
	{
		return (UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.Russian) ? RegionRu : RegionEn;
	}
	private string GetUsername()
	{
		return Username;
	}
	public string Replace(string text)
	{
		return text.Replace(RegionKey, GetRegion()).Replace(UsernameKey, GetUsername());
	}
}
