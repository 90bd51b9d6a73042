/*
 * Declares a logging class that holds a stream writer and a file name and offers Write, Note and
 * Error methods taking text.
 */
using System.IO;
using UnityEngine;

public class LogFile
{
  StreamWriter streamWriter = null;
  string m_strFilename      = null;
	

  public LogFile(){}

  public LogFile(string strOwnLogFilename) 
  {
  }

  public void Write(string prefix, string text)
  {
  }

  public void Note(string text)
  {
  }

  public void Error(string text)
  {
  }
}
