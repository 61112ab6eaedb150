/*
 * Edits the HTML page behind an intranet tab. With fn=load, the named file from the TabContent
 * folder opens in the editor. Save writes the edited content to the tab name plus .html, deletes
 * the old file when the name changed, then updates the intranet_tabs row or inserts a new one.
 * Finally it reloads the opener window on that tab. Every file path passes through TabContentPath,
 * which keeps it inside the TabContent folder.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data; 
using System.IO; 

namespace IntranetAdmin
{
	public class html_editor : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.HtmlControls.HtmlInputButton cmdPreview;
		protected System.Web.UI.WebControls.TextBox txtTabName;
		protected System.Web.UI.HtmlControls.HtmlTextArea elm1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{	
			if (!IsPostBack)
			{
				if (Request["fn"] == "load")
				{
					StreamReader sr;
					string content;
					// The file is read whole into the editor's text area; TabContentPath refuses a
					// name that resolves outside the folder.
					sr = new StreamReader(TabContentPath(Request["filename"]));
					content = sr.ReadToEnd();
					sr.Close();
					elm1.Value = content;
				}
			}

		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.cmdPreview.ServerClick += new System.EventHandler(this.cmdPreview_ServerClick);
			this.Load += new System.EventHandler(this.Page_Load);     
		}

		private string TabContentPath(string fileName)
		{
			// The base path is normalised to end in exactly one separator, so a sibling folder
			// whose name merely starts with TabContent cannot pass the prefix test below.
			string baseDir = Path.GetFullPath(clsDatabaseStuff.MapPortalPath("/Intranet/TabContent/")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
			// GetFullPath collapses ".." segments, so a name such as "../x.html" resolves outside
			// baseDir and is refused with HTTP 400; the comparison ignores case.
			if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
				throw new HttpException(400, "Invalid file name.");
			return fullPath;
		}

		private string UrlParam(string value)
		{
			// Server.UrlEncode leaves apostrophes alone, and these values end up inside a
			// single-quoted JavaScript string, so each ' is also encoded as %27; null becomes an
			// empty string.
			return Server.UrlEncode(value == null ? "" : value).Replace("'", "%27");
		}

		private void cmdPreview_ServerClick(object sender, System.EventArgs e)
		{
			Response.Redirect("preview.aspx?elm1=" + Server.UrlEncode(Request["elm1"]));		
			Response.Write(Request["elm1"]);

		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string strSQL = "";
			clsDatabaseStuff db = new clsDatabaseStuff();

			// Quotes and backslashes are stripped before the name and description go into the file
			// name and the SQL; a missing tabname or tabdesc field throws here.
			string  tmpTabName      = Request["tabname"].ToString().Replace("'","").Replace("\\","");
		    string  tmpTabDesc      = Request["tabdesc"].ToString().Replace("'","").Replace("\\","");
		    string  tmpOldFileName  = Request["filename"];
			string  tmpFileName		= tmpTabName + ".html";

			StreamWriter sw;
			
			// The file is written first, overwriting any existing one since append is false; the
			// old file is deleted only after this succeeds, so a rename does not leave the tab
			// without content.
			sw = new StreamWriter(TabContentPath(tmpTabName + ".html"), false );
			sw.WriteLine("<HTML><BODY leftmargin=15 topmargin=10>");
			// Relative "../" prefixes become root-relative, e.g. "../images/logo.gif" turns into
			// "/images/logo.gif".
			string MyEditor1 = Request["elm1"].Replace("../", "/");
			sw.WriteLine(MyEditor1);
			sw.WriteLine("</BODY></HTML>");
			sw.Flush();
			sw.Close();

			// A different old name means the tab was renamed, e.g. Sales.html saved as
			// Sales2.html, so the old file is removed.
			if ((tmpOldFileName != null) && (tmpOldFileName != tmpFileName))
			{
				File.Delete(TabContentPath(tmpOldFileName));				
			}

		    if (Request["fn"] == "load")
		    {	
				// The row is found by the old tab name, taken from the old file name without its
				// .html suffix.
				strSQL = "UPDATE intranet_tabs SET TabDesc ='" + tmpTabDesc + "',  Page='/Intranet/TabContent/" + tmpTabName.Replace("'","") + ".html',  TabName='" + tmpTabName.Replace("'","") + "'  WHERE TabName = '" + tmpOldFileName.Replace(".html","").Replace("'","").Replace("\\","") + "'";
				db.ExecuteSQL(strSQL);
		    }
		    if (Request["fn"] != "load")
		    {
				int maxtabid = 0;
				strSQL = "select max(tabid) As MaxID from intranet_tabs where tabid <1000";
				MySql.Data.MySqlClient.MySqlDataReader dr;
				dr = db.FillDataReader(strSQL);
				dr.Read();
				try
				{
					// When no tab below 1000 exists, MAX returns NULL, the empty text fails to
					// convert and the catch starts numbering at 1; otherwise a maximum of 7, say,
					// gives 8.
					maxtabid = Convert.ToInt16(dr["MaxID"].ToString()) + 1;
				}
				catch
				{
					maxtabid = 1;
				}
			
				
				dr.Close();
				// SET insert_id makes MySQL give the next auto-increment row the id maxtabid
				// instead of the table's own next value.
				strSQL = "SET insert_id = "+ maxtabid + ";INSERT INTO intranet_tabs(TabDesc,Page,TabName,TabType) VALUES('" + tmpTabDesc.Replace("'","") + "','/Intranet/TabContent/" + tmpFileName.Replace("'","") + "','" + tmpTabName.Replace("'","") + "','ContentPage')";
				db.ExecuteSQL(strSQL);
		    }

			// The opener reloads its top frame with the new tab selected and points its main frame
			// at the saved page, then this popup closes.
			Response.Write("<script>opener.document.location.href='/Intranet/intranet_top.aspx?Colors=" + UrlParam(Request["Colors"]) + "&Key=" + UrlParam(Request["Key"]) + "&fn=setTab&TabName=Tab_" + Server.UrlEncode(tmpTabName) + "&userid=" + UrlParam(Request["UserID"]) + 
				"';        opener.parent.fr_main.location.href='/Intranet/TabContent/" + tmpFileName + "';        window.close()</script>");

		}


	}
}
