using System;
using System.IO;

namespace IntranetAdmin
{
	/// <summary>
	/// The check the upload pages share: a file the web server would run is not saved into a folder it serves.
	/// </summary>
	public class clsUploads
	{
		static readonly string[] ServerExecutable = {
			".aspx", ".asp", ".asa", ".asax", ".ascx", ".ashx", ".asmx", ".axd", ".browser", ".cdx", ".cer", ".config",
			".cs", ".cshtml", ".vb", ".vbhtml", ".master", ".skin", ".svc", ".soap", ".rem", ".htr", ".idc", ".shtml",
			".shtm", ".stm", ".php", ".jsp", ".pl", ".cgi", ".htaccess", ".exe", ".dll", ".bat", ".cmd", ".ps1", ".vbs" };

		public static bool IsServerExecutable(string fileName)
		{
			return Array.IndexOf(ServerExecutable, Path.GetExtension(fileName.TrimEnd('.', ' ')).ToLower()) >= 0;
		}
	}
}
