/*
 * A dialog page that adds a row to User_Favorites, or edits an existing one, for the UserID given
 * in the request. On the first request with fn=edit, Page_Load fills the two text boxes from the
 * desc and url request values. On save, cmdSave_Click builds an UPDATE or an INSERT from escaped
 * values, runs it through clsDatabaseStuff.ExecuteSQL, and redirects to dlgFavoritesEdit.aspx with
 * fn=refresh and the same UserID.
 */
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
	/// Summary description for dlgFavoritesAdd.
	/// </summary>
	public class dlgFavoritesAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox FavoriteName;
		protected System.Web.UI.WebControls.TextBox FavoriteURL;
		protected System.Web.UI.WebControls.Button cmdSave;
		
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);

		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			 
				if (!IsPostBack)
				if (Request["fn"] =="edit") 
					{
						FavoriteName.Text = Request["desc"];
						FavoriteURL.Text = Request["url"];
					}			
					
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string strSQL;
			string strURL = "";
			clsDatabaseStuff ds = new clsDatabaseStuff();
			
			if (FavoriteURL.Text.StartsWith("www."))
			{
				strURL = "http://" + FavoriteURL.Text;
			}
			else
			{
				strURL = FavoriteURL.Text;
			}
			// fn is read again from the save postback, so the row is updated only while that
			// request still carries fn=edit; otherwise a new row is inserted.
			if (Request["fn"] =="edit") 
			{
				// The WHERE clause matches both FavoriteID and UserID, so nothing changes when the
				// ID does not belong to that user; a missing ID or UserID becomes an empty string.
				strSQL = "UPDATE User_Favorites SET FavoriteDesc = '" + MySqlHelper.EscapeString(FavoriteName.Text) + "', "  +
					" FavoriteURL = '" + MySqlHelper.EscapeString(strURL) + "'" +
					"  WHERE FavoriteID = '" + MySqlHelper.EscapeString(Request["ID"] ?? "") + "'" +
					"  AND UserID = '" + MySqlHelper.EscapeString(Request["UserID"] ?? "") + "'";
			}
			else
			{
				strSQL="INSERT INTO User_Favorites(UserID,FavoriteDesc,FavoriteURL) VALUES('" + 
					MySqlHelper.EscapeString(Request["UserID"] ?? "") + "','" + 
					MySqlHelper.EscapeString(FavoriteName.Text)+"','"  +
					MySqlHelper.EscapeString(strURL) + "')"; 
			}
			ds.ExecuteSQL(strSQL);
			Response.Redirect("dlgFavoritesEdit.aspx?fn=refresh&UserID=" + Request["UserID"]);
		}
	}
}
