// Stand-in for the NativeShare plugin (the phone's share sheet): records what it was given and reports it on Share.
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
	public readonly List<string> files = new List<string>();
	public string subject = string.Empty;
	public string text = string.Empty;

	public NativeShare AddFile(string filePath)
	{
		files.Add(filePath);
		return this;
	}

	public NativeShare SetSubject(string subject)
	{
		this.subject = subject;
		return this;
	}

	public NativeShare SetText(string text)
	{
		this.text = text;
		return this;
	}

	public void Share()
	{
		Engine.Report("NativeShare: Share subject \"" + subject + "\" text \"" + text.Replace("\n", "\\n") + "\" files " + string.Join(", ", files));
	}
}
