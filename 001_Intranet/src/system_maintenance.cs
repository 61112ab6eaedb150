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
	/// Summary description for system_maintenance.
	/// </summary>
	public class system_maintenance : System.Web.UI.Page
	{

		/// <summary>
		/// Nothing is loaded; the page renders only its markup.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
           
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches Page_Load here, before the Load phase runs.
		/// </summary>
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
