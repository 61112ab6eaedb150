using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MySql.Data.MySqlClient;

namespace Intranet
{
	/// <summary>
	/// Summary description for dlgBulletinBoard.
	/// </summary>
	public partial class dlgBulletinBoard : System.Web.UI.Page
	{
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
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
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Stores the post with the database server's now() as its date. It then reloads the
		/// opener's bulletin board frame and closes this dialog.
		/// </summary>
		private void cmdSave_Click(object sender, System.EventArgs e)
		{

			string SqlStr = "";

			clsDatabaseStuff cDb = new clsDatabaseStuff();

			// Build your SQL Statement to Insert Your Data.
			SqlStr = "INSERT INTO content_bulletinboard(UserID,Subject,Detail,MessageDate)VALUES(@UserID,@Subject,@Detail,now())";

			//Execute SQL Statement.
				cDb.ExecuteSQL(SqlStr, new MySqlParameter("@UserID", Request["UserID"]), new MySqlParameter("@Subject", Subject.Text), new MySqlParameter("@Detail", Details.Text));

				// UserID is URL-escaped because it sits inside a single-quoted script string; a
				// missing value becomes empty.
				Response.Write("<script>opener.document.frames['fr_modBulletinBoard'].location.href='modBulletinBoard.aspx?userid="+ Uri.EscapeDataString(Request["UserID"] ?? "") +"'</script>");
						

						Response.Write("<script>window.close()</script>");
		}
	}
}
