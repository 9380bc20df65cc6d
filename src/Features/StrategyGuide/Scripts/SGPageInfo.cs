/*
 * Holds one guide page's bullet text and the names of its images.
 */
using System.Collections.Generic;

public class SGPageInfo
{
	public string text;
	public List<string> imageNames;
	
	public SGPageInfo()
	{
		text = string.Empty;
		imageNames = new List<string>();
	}
	
	public SGPageInfo(string t, List<string> img)
	{
		text = t;
		imageNames = img;
	}	
}
