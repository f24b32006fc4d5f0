/*
 * Fills one ad button in a list. Setting the order, name or description writes into the first,
 * second or third UILabel among its children. Setting the icon starts a coroutine that loads the
 * texture from a cached local copy, or downloads it and caches it. The URL is only stored, for the
 * click handler to read.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class MyInAppAdButtonManager : MonoBehaviour {
	private string _order;
	private string _icon;
	private string _name;
	private string _description;
	private string _url;

    public string appOrder
    {
		get{return _order;}
		set{_order = value; 
			// Depends on child label order; with fewer than three UILabels the index throws.
			gameObject.GetComponentsInChildren<UILabel>()[0].text = _order;
		}
	}

    public string appIcon
    {
		get{return _icon;}
		set{_icon = value;
			StartCoroutine(ChangeIcon());}
	}

    public string appName
    {
		get{return _name;}
		set{_name = value; 
			gameObject.GetComponentsInChildren<UILabel>()[1].text = _name;
		}
	}

    public string appDescription
    {
        get{return _description; }
		set{_description = value; 
			gameObject.GetComponentsInChildren<UILabel>()[2].text = _description;
		}
	}

    public string appURL
    {
		get{return _url;}
		set{_url = value;}
	}

	IEnumerator ChangeIcon()
	{
		string localFilePath = Application.persistentDataPath + "/" + _icon;
		// Rejects icon names that resolve outside the persistent data folder, such as ones
		// containing "../", before any file is read or written.
		if (!IsInsideFolder(Application.persistentDataPath, localFilePath))
			yield break;
		if (File.Exists(localFilePath))
		{
			WWW www = new WWW ("file:///" + Application.persistentDataPath + "/" + _icon);
			yield return www;
			
			//Within this we change the image of the one image
			UITexture texture_icon = gameObject.GetComponentInChildren<UITexture>();
			texture_icon.mainTexture = www.texture;
	
		}
		else 
		{
			string iconURL = "http://dratavan.example/icons/" + _icon;
			
			WWW www = new WWW (iconURL);
			yield return www;
			
			//Within this we change the image of the one image
			UITexture texture_icon = gameObject.GetComponentInChildren<UITexture>();
			texture_icon.mainTexture = www.texture;

			// The texture is applied even when the download fails, but only a download with no
			// error is written to the cache.
			if (www.error == null)
				File.WriteAllBytes(localFilePath, www.bytes);
		}
		yield return null;
	}

	private static bool IsInsideFolder(string baseFolder, string path)
	{
		try
		{
			// The trailing separator stops a sibling such as "data2" from passing as inside
			// "data"; any path error counts as outside.
			string root = Path.GetFullPath(baseFolder).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
			return Path.GetFullPath(path).StartsWith(root, System.StringComparison.Ordinal);
		}
		catch (System.Exception)
		{
			return false;
		}
	}
}
