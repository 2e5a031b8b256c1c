using UnityEngine;

/// <summary>
/// Settings of one map provider, saved as &lt;provider&gt;.xml; the empty constructor is there for
/// XmlSerializer.
/// </summary>
public class ProviderInfo
{
	public eProvider Provider;
	public string Key;
	public string TemplateUrl;

	public ProviderInfo()
	{
	}

	public ProviderInfo(eProvider provider, string key, string templateUrl)
	{
		Provider = provider;
		Key = key;
		TemplateUrl = templateUrl;
	}
}
