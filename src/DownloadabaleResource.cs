using UnityEngine;

public class DownloadabaleResource
{
	public string url;
	public string cachingPath;
	public int version;
	public string extension;

	// used for checking additional files ONLINE not ONLINE if version exists or not, if not , will be downloaded 
	public DownloadabaleResource(string _url, int _version)
	{
		// cachingPath and extension stay null with this constructor.
		url = _url;
		version = _version;
		
		
	}

	// used for initializing offline object with version check
	public DownloadabaleResource(string _url, string _path, string _ext)
	{
		// version stays 0 with this constructor.
		url = _url;
		cachingPath = _path;
		extension = _ext;	
	}
}
