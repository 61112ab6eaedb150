/*
 * Lists a user's favorites in a grid and handles removing one. Page_Load first acts on the fn
 * query value: delete removes the favorite named by FavoriteID for the UserID value and then, like
 * refresh, writes script that reloads the opener's favorites frame. On first load it then binds
 * the grid to that user's favorites, so a deleted row is already gone from the list. The add
 * button redirects to the add page with the same UserID.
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
	/// Summary description for dlgFavoritesEdit.
	/// </summary>
	public class dlgFavoritesEdit : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdAdd;
		protected System.Web.UI.WebControls.DataGrid dgFavorites;
		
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
			this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);

		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here	
			clsDatabaseStuff ds = new clsDatabaseStuff();
			if (Request["fn"]!=null)
			{
				if (Request["fn"].ToString()=="delete")
				{
						string strSQL ="DELETE FROM User_Favorites WHERE FavoriteID = '" + MySqlHelper.EscapeString(Request["FavoriteID"] ?? "") + "' AND UserID = @UserID";
						ds.ExecuteSQL(strSQL, new MySqlParameter("@UserID", Request["UserID"]));
						// The user id is URL-encoded for the query string and then
						// JavaScript-encoded, because it sits inside a single-quoted script
						// string.
						Response.Write("<script>parent.opener.document.frames['fr_modFavorites'].location.href='modFavorites.aspx?userid=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(Request["UserID"] ?? "")) + "'</script>");
				}
				else if (Request["fn"].ToString()=="refresh")
				{
						Response.Write("<script>parent.opener.document.frames['fr_modFavorites'].location.href='modFavorites.aspx?userid=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(Request["UserID"] ?? "")) + "'</script>");
				}
			}
			if(!IsPostBack)
				{
					 // TrimmedFavoriteURL holds the first 50 characters of each URL for display.
					 MySql.Data.MySqlClient.MySqlDataReader objDR = ds.FillDataReader("SELECT UserID,FavoriteID,FavoriteDesc,favoriteURL, Left(FavoriteURL,50) As TrimmedFavoriteURL FROM User_Favorites WHERE UserID = '" + MySqlHelper.EscapeString(Request["UserID"] ?? "") + "'");
					dgFavorites.DataSource =objDR ;
					dgFavorites.DataBind();	
					objDR.Close();
				}
					
		}

		private void cmdAdd_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("dlgFavoritesAdd.aspx?UserID=" + Request["UserID"] );
				
		}
	}
}
