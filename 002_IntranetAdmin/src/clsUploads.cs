using System;
using System.IO;

namespace IntranetAdmin
{
	/// <summary>
	/// The checks the upload pages share: a file the web server would run is not saved into a folder it serves, and a new file does not replace another of the same name.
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

		// The name to save an upload under in a portal folder ("/Intranet/Reports/"): a name that already stands there gets a GUID prefix.
		public static string FreeName(string folder, string fileName)
		{
			if (File.Exists(clsDatabaseStuff.MapPortalPath(folder + fileName)))
				return Guid.NewGuid().ToString("N") + "_" + fileName;
			return fileName;
		}
	}
}
