/*
 * Flattens the guide XML into a map from chapter name to first page index plus an ordered page
 * list. The constructor loads the current language's bundled guide asset with external resolution
 * switched off. The static Parse also accepts chapter nodes from elsewhere.
 */
using System.IO;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class SGXmlParser
{	
	private XmlDocument m_document;
	
	public SGXmlParser() 
	{
		m_document = new XmlDocument();
		m_document.XmlResolver = null;
		var textAsset = Resources.Load("text/" + Localization.currentLanguage.ToString().ToLower() + "/guide") as TextAsset;
		m_document.Load(new MemoryStream(textAsset.bytes));
	}
	
	public void Parse(Dictionary<string, int> chapters, List<SGPageInfo> pages)	
	{
		XmlNodeList chaptersList = m_document.SelectNodes("guide/chapter");
		Parse(chaptersList, chapters, pages);
	}
	
	public static void Parse(XmlNodeList chaptersList, Dictionary<string, int> chapters, List<SGPageInfo> pages)
	{
		int pageIndex = 0;
		foreach (XmlNode chapterItem in chaptersList)
		{
			string chapterName = chapterItem.SelectSingleNode("name").InnerText;
			// Each chapter maps to the running page count: a first chapter with 3 pages maps to 0
			// and the next to 3. A repeated name throws.
			chapters.Add(chapterName, pageIndex);
			XmlNodeList pageList = chapterItem.SelectNodes("page");
			pageIndex += pageList.Count;
			foreach (XmlNode pageItem in pageList) 
			{								
				SGPageInfo pageInfo = new SGPageInfo();
				XmlNodeList nodeList = pageItem.SelectNodes("img");
				
				foreach(XmlNode imageNode in nodeList) 
				{		
					string imgSrc = imageNode.Attributes.GetNamedItem("src").Value;
					// The name is cut at its last dot, so "map.png" becomes "map".
					pageInfo.imageNames.Add(imgSrc.Substring(0, imgSrc.LastIndexOf('.')));	
				}
				
				var imageText = pageItem.SelectSingleNode("imagetext");
				if (imageText != null)
				{
					XmlNodeList text = imageText.SelectNodes("text");					
					foreach (XmlNode text_item in text)
					{
						// Each text becomes one bullet line; a page without imagetext keeps empty
						// text.
						pageInfo.text += "•\t" + text_item.InnerText + "\n";
					}
				}
				
				pages.Add(pageInfo);
			}
		}
	}
}
