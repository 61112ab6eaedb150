using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Intranet
{
	/// <summary>
	/// Summary description for dlgFavorites.
	/// </summary>
	public class dlgFavorites : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlGenericControl headertext;
		protected System.Web.UI.HtmlControls.HtmlGenericControl fFavorites;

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

		/// <summary>
		/// Points the inner frame at the favourites editor for the same UserID. It is set only on
		/// the first request so postbacks do not reload the frame.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here			 
			if (!IsPostBack)
			fFavorites.Attributes.Add("src","dlgFavoritesEdit.aspx?UserID=" + Request["UserID"]);		
		}
	}
}
