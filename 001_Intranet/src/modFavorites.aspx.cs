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
	/// Summary description for User_Favorites.
	/// </summary>
	public class modFavorites : System.Web.UI.Page
	{

		protected System.Web.UI.WebControls.Repeater rptFavorites;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Literal litFavorites;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			MySqlDataReader dr;
			clsDatabaseStuff objDatabase = new clsDatabaseStuff();

			// The query runs and the repeater is bound for every user, guests included. A missing
			// UserID is queried as an empty string.
			dr = objDatabase.FillDataReader("SELECT FavoriteDesc,FavoriteURL FROM User_Favorites WHERE UserID = '" + MySqlHelper.EscapeString(Request["UserID"] ?? "") + "'");
			// Guests only get this notice added to litFavorites, and the repeater is still bound
			// below. The "guest" prefix check is case-sensitive.
			if((Request["UserID"] ?? "").StartsWith("guest"))
			{
				litFavorites.Text="<table cellpadding=3 width=100%><tr><td><table><tr><td valign=top><img src='graphics/exclamation.jpg'></td><td><font color=red><b>Feature Disabled for Guest Account!</td></tr><tr><td valign=top></td><td style='font-size:10px'>Add links, reports or favorite websites to your personlaized favorites list! You must sign up for an account to use this feature. Contact phonebank for more help</td></tr></table></td></tr></table>";
			}
			
			rptFavorites.DataSource=dr;
			rptFavorites.DataBind();
			// Close the reader only after DataBind, since the repeater reads every row from the
			// open reader while binding.
			dr.Close();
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
