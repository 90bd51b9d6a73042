/*
 * Loads localized strings from per-language XML files under the current directory and answers
 * lookups by identifier. The constructor reads the generic file for the language tag into one
 * dictionary. A lookup with a game identifier lazily reads that game's file into a second
 * dictionary, which holds one game at a time. ReadFile walks the root's children, sending "texts"
 * nodes to CreateTextMap and "ui" nodes to ReadUiSettings, so any file can also set
 * m_LocaSettings. Keys are stored and looked up in lower case.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using UnityEngine;


public class Localization {

 /// <summary>
 /// Holds values read from a ui section; m_iTestappSkin stays 0 unless a testapp_skin node with an
 /// nr attribute is read.
 /// </summary>
 public class LocaSettings     // class for settable variables
   {
	 
	public int m_iTestappSkin;
   }

   private const string TEXT_PATH = "/Assets/Text/";													
	
    SortedDictionary<string, string> entries = new SortedDictionary<string,string>();
    SortedDictionary<string, string> entriesCurrentGame = new SortedDictionary<string, string>();
  	/// <summary>
  	/// Identifier of the game whose file currently fills entriesCurrentGame; empty until the first
  	/// game-specific lookup.
  	/// </summary>
  	private string currentGameIdent = "";
	private string m_strLanguage = "ENG";
	public LocaSettings m_LocaSettings = new LocaSettings();
	
    public Localization()
    {
		m_strLanguage = HelperFunctions.GetLanguageTag();
        						
		string textPath = HelperFunctions.GetCurrentDirectory() + TEXT_PATH + m_strLanguage + "/Loca_generic.xml";
        ReadFile(textPath,entries);
      
    }
	
	// target: The dictionary to intilaize with the new tags
    private bool ReadFile(string filename,SortedDictionary<string,string> target)
    {

		// A missing file is not treated as an error: the method returns true and leaves target
		// untouched. Any exception while loading is logged and yields false, and entries added
		// before the failure stay in target. Such exceptions include a repeated ident rejected by
		// Add and a non-numeric skin number.
		if(File.Exists(filename) == true)
		{
			try
			{
				FileStream fileIO2 = new FileStream(filename, FileMode.Open, FileAccess.Read);
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(fileIO2);
				XmlNode node = doc.DocumentElement;
				
				// Check the root node
				if (node.Name.CompareTo("localization") != 0)
				{
					// A wrong root name is only logged; the children are still parsed.
					Debug.LogError(filename + " not valid");
				}
				
				// Traverse the document structure
				if (node.HasChildNodes)
				{
					foreach(XmlNode childnode in node.ChildNodes)
					{
						if (childnode.Name == "texts")
						{
							CreateTextMap(childnode, target);
						}	
						
						if (childnode.Name == "ui")
						{
							ReadUiSettings(childnode);
						}
					}
				}
				fileIO2.Close();
			}
			
			catch (Exception e)
			{
				Debug.LogError("ReadFile Exception= " + e.Message);
				return false;
			}
		}
		return true;
    }



    /// <summary>
    /// Each entry's ident becomes a lower-case key. Real newlines and tabs from the XML layout are
    /// removed first, then the two characters backslash-n become a newline, so only escapes written
    /// into the text survive. For example, an entry whose text is indented over two lines and
    /// contains Go\nnow ends up as Go, a newline, now.
    /// </summary>
    private void CreateTextMap(XmlNode textNode, SortedDictionary<string,string> target)
    {
		for(int i = 0; i < textNode.ChildNodes.Count; i++)
		{
			XmlNode node = textNode.ChildNodes[i];
			
			if (node.Name == "entry")
			{
				XmlAttribute identAttribute = (XmlAttribute) node.Attributes.GetNamedItem("ident");
				String contentText = node.InnerText; 
				
				String foundTag;
				
				if (identAttribute != null && identAttribute.Value != null && contentText != null)
				{
					foundTag = contentText.Replace("\n","");
					foundTag = foundTag.Replace("\t", "");
					foundTag = foundTag.Replace("\\n", "\n");

					
					if (target != null)
					{
						// Add throws on a key already present, which aborts the rest of the file
						// through ReadFile's catch.
						target.Add(identAttribute.Value.ToLower(), foundTag);
					}
					else
					{
						Debug.LogError("Target is null");
					}
				}
				else
				{
					Debug.LogError("Invalid entry found at " + i + ", identAttribute: " + identAttribute + ", Value " + contentText);
				}
			}
		}
    }
	
	#region Ui_Settings
 	private void ReadUiSettings(XmlNode SettingsNode)
    {
		for(int i = 0; i < SettingsNode.ChildNodes.Count; i++)
		{
			XmlNode node = SettingsNode.ChildNodes[i];
			
			if (node.Name == "testapp_skin")
			{
				XmlAttribute skinNumber = (XmlAttribute) node.Attributes.GetNamedItem("nr");
				// Convert.ToInt32 throws on a non-numeric value, which ends the file read in
				// ReadFile's catch.
				if( skinNumber != null ) m_LocaSettings.m_iTestappSkin = System.Convert.ToInt32( skinNumber.Value );
			}
		}
	}
	#endregion
	
	
    /// <summary>
    /// Returns an empty string for a missing key, logging it unless ident is empty; ident must not
    /// be null. Asking again for the same gameIdent reuses the cached dictionary without rereading
    /// the file.
    /// </summary>
    public string GetLocalized(string ident, string gameIdent)
    {
       ident = ident.ToLower();
		string str = "";
		string textPath = "";
		
		try
		{
			if (gameIdent == "")
			{
				str = entries[ident];
			}
			else
			{
				if (gameIdent == currentGameIdent)
				{
			    	str = entriesCurrentGame[ident];
				}
				else
				{
					// Switching games discards the previous game's entries. currentGameIdent is
					// set even when the read failed or the file was missing, so that file is not
					// read again until a different game has been loaded in between.
					entriesCurrentGame = new SortedDictionary<string,string>();
					textPath = HelperFunctions.GetCurrentDirectory() + TEXT_PATH + m_strLanguage + "/Loca_" + gameIdent + ".xml";
					if (ReadFile(textPath, entriesCurrentGame) == false)
					{
						Debug.Log("Problem caused by entry " + ident);
					}
					currentGameIdent = gameIdent;
			        str = entriesCurrentGame[ident];
				}
			}
		}
        catch (KeyNotFoundException)
		{
			if (ident != "")
			{
				Debug.LogError("Key \"" + ident + "\" not found file: " + textPath);
			}
		}
		return str;
    }

    public string GetLocalized(string ident)
    {
       return GetLocalized(ident,"");
    }
}
