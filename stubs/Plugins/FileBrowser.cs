// Stand-in for the community IMGUI file browser: lists a folder through GUILayoutx; double-click enters a folder or chooses a file.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class FileBrowser
{
	/// <summary>Where browsing starts (the host may set it); null means the user's home folder.</summary>
	public static string startFolder;

	Rect screenRect;
	string title;
	System.Action<string> callback;

	string folder;
	string[] rows;        // ".." (when there is a parent), then folders ending in "/", then files
	string[] paths;       // the full path behind each row
	int folderCount;      // rows before the first file
	int selected = -1;

	public FileBrowser(Rect screenRect, string title, System.Action<string> callback)
	{
		this.screenRect = screenRect;
		this.title = title;
		this.callback = callback;
		string start = startFolder;
		if (string.IsNullOrEmpty(start))
			start = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
		Open(start);
	}

	void Open(string dir)
	{
		folder = Path.GetFullPath(dir);
		selected = -1;
		List<string> names = new List<string>();
		List<string> full = new List<string>();
		DirectoryInfo parent = Directory.GetParent(folder);
		if (parent != null) {
			names.Add("..");
			full.Add(parent.FullName);
		}
		List<string> dirs = new List<string>();
		List<string> files = new List<string>();
		try {
			dirs.AddRange(Directory.GetDirectories(folder));
			files.AddRange(Directory.GetFiles(folder));
		} catch (System.Exception e) {
			Debug.Log("FileBrowser: cannot list " + folder + ": " + e.Message);
		}
		dirs.Sort(System.StringComparer.OrdinalIgnoreCase);
		files.Sort(System.StringComparer.OrdinalIgnoreCase);
		foreach (string d in dirs) {
			string name = Path.GetFileName(d);
			if (name.StartsWith("."))
				continue;
			names.Add(name + "/");
			full.Add(d);
		}
		folderCount = names.Count;
		foreach (string f in files) {
			string name = Path.GetFileName(f);
			if (name.StartsWith("."))
				continue;
			names.Add(name);
			full.Add(f);
		}
		rows = names.ToArray();
		paths = full.ToArray();
	}

	void RowDoubleClicked(int i)
	{
		if (i < 0 || i >= rows.Length)
			return;
		if (i < folderCount)
			Open(paths[i]);
		else
			callback(paths[i]);
	}

	public void OnGUI()
	{
		GUILayout.BeginArea(screenRect);
		GUILayout.Label(title + ": " + folder);
		string shown = folder;
		int s = GUILayoutx.SelectionList(selected, rows, RowDoubleClicked);
		if (folder == shown)
			selected = s;    // a folder just entered starts with nothing selected
		if (GUILayout.Button("Cancel"))
			callback(null);
		GUILayout.EndArea();
	}
}
