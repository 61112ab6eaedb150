/*
 * Saves a client record from a popup dialog. On save it removes any pm_client row with the entered
 * name, inserts the name and notes again, then reloads the opener's client frame and closes the
 * popup. Text reaches the SQL through SqlText, and the user id reaches the script URL through
 * UrlArg.
 */
namespace Intranet
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class dlgAddClient_z : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList lstStatus;
		protected System.Web.UI.WebControls.TextBox txtNotes;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.TextBox txtClientName;
		protected System.Web.UI.HtmlControls.HtmlGenericControl headertext;

		/// <summary>
		/// Escapes a value for a single-quoted SQL literal by doubling backslashes and apostrophes,
		/// e.g. a'b\c becomes a''b\\c; null becomes an empty string.
		/// </summary>
		private static string SqlText(string value)
		{
			if(value == null)
				return "";
			return value.Replace("\\","\\\\").Replace("'","''");
		}

		/// <summary>
		/// URL-encodes a value, then turns any apostrophe still present into %27 so it cannot end
		/// the single-quoted script string it is placed in; null yields an empty string.
		/// </summary>
		private static string UrlArg(string value)
		{
			if(value == null)
				return "";
			return HttpUtility.UrlEncode(value).Replace("'","%27");
		}
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			clsDatabaseStuff objDB = new clsDatabaseStuff ();
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string strSql;
			clsDatabaseStuff objDB = new clsDatabaseStuff ();
			
			// Deleting first means saving a name that already exists replaces its row instead of
			// adding a second one.
			strSql = "delete from pm_client where clientname = '" + SqlText(txtClientName.Text) + "'";
			objDB.ExecuteSQL(strSql);

			// Apostrophes are stripped before SqlText, so only backslashes are left for it to
			// escape. A failed insert is ignored and the dialog still closes.
			strSql = "INSERT INTO pm_client(ClientName,Notes) VALUES('" + SqlText(txtClientName.Text.Replace("'","")) + "','" + SqlText(txtNotes.Text.Replace("'","")) + "')";
			try
			{
				objDB.ExecuteSQL(strSql);
			}
			catch(Exception)
			{
				// do nothing as this will likely be a duplicate
			}
			Response.Write ("<script>opener.document.frames['fr_modPMClients'].location.href='modPMClients.aspx?userid=" + UrlArg(Request["userid"]) + "';window.close()</script>");

		}
	}
}
