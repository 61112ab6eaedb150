/*
 * Loads one client's name and notes into an edit dialog and writes them back when Save is pressed.
 * Both handlers key the pm_client row on the id request value, with a missing id becoming an empty
 * string before escaping. After saving, the page emits a script that reloads the opener's
 * fr_modPMClients frame with the current userid and closes the popup.
 */
namespace Intranet
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MySql.Data.MySqlClient;

	public class dlgPMEditClient : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtNotes;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.TextBox txtClientName;
		protected System.Web.UI.HtmlControls.HtmlGenericControl headertext;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			MySqlDataReader drTemp;

			clsDatabaseStuff cdsObjectDatabase			= new clsDatabaseStuff();
			string csSQLStatement						= "";

			// Only the first request fills the boxes, so on the Save postback the user's edits are
			// not overwritten with the stored values.
			if (!Page.IsPostBack)
			{
				csSQLStatement	= "select clientname,notes from pm_client where clientID = '" + MySqlHelper.EscapeString(Request["id"] ?? "") + "'";
				drTemp			= cdsObjectDatabase.FillDataReader(csSQLStatement);
				drTemp.Read();

				txtClientName.Text				= drTemp["clientname"].ToString();
				txtNotes.Text					= drTemp["notes"].ToString();

				drTemp.Close();
			}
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
			clsDatabaseStuff cdsObjectDatabase				= new clsDatabaseStuff();
			string csSQLStatement							= "";

			// Notes have single quotes removed before escaping while the name is only escaped, so
			// notes typed as O'Neil are stored as ONeil.
			csSQLStatement	= "update pm_client set ClientName = '" + MySqlHelper.EscapeString(txtClientName.Text) + "', Notes = '" +
				MySqlHelper.EscapeString(txtNotes.Text.Replace("'","")) + "' where ClientID = '"  + MySqlHelper.EscapeString(Request["id"] ?? "") + "'";

			try
			{
				cdsObjectDatabase.ExecuteSQL(csSQLStatement);
			}
			catch (Exception)
			{

			}

			// The userid is URL-encoded and then JavaScript-string-encoded so it can sit inside
			// the single-quoted href literal; this runs after the update attempt.
			Response.Write("<script>opener.document.frames['fr_modPMClients'].location.href='modPMClients.aspx?userid=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(Request["userid"])) +  "';window.close()</script>");
		}
	}
}
