/*
 * Shows a status message taken from the query string, HTML-encoded, with an OK or error image and
 * an optional close button. The close button returns to the page named in lastpage.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace IntranetAdmin
{
	/// <summary>
	/// Summary description for saved.
	/// </summary>
	public class saved : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblMsg;
		protected System.Web.UI.WebControls.Image imgOK;
		protected System.Web.UI.WebControls.Button cmdClose;
		protected System.Web.UI.WebControls.Button cmdGo;
		protected System.Web.UI.WebControls.Image imgErr;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				
				lblMsg.Text = HttpUtility.HtmlEncode(Request["msg"]);

				// Only the exact value y shows the OK image; any other value, including a missing
				// status, shows the error image.
				if (Request["status"] == "y")
					imgOK.Visible = true;
				else
					imgErr.Visible = true;

				if (Request["showbutton"] == "y")
					cmdClose.Visible = true;
				else
					cmdClose.Visible = false;

			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void cmdClose_Click(object sender, System.EventArgs e)
		{
			// The page name is used as given with .aspx appended, so a missing lastpage gives just
			// .aspx.
			Response.Redirect(Request["lastpage"] + ".aspx");
		}
	}
}
