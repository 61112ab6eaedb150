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
	/// Summary description for modSmCalendar.
	/// </summary>
	public class modSmCalendar : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlSelect selYear;


	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Fills the list only on first load, so postbacks keep the user's choice and add no
			// duplicates.
			if (!Page.IsPostBack)
			{
				DateTime theDateTime = DateTime.Now;
				// For current year Y the list reads Y+1, Y, Y-1, Y-2. Index 1 preselects the
				// current year.
				this.selYear.Items.Add(Convert.ToString(theDateTime.Year + 1));
				for(int ix = 0; ix <= 2; ix++)
				{
					this.selYear.Items.Add(Convert.ToString(theDateTime.Year - ix));
				}
				this.selYear.SelectedIndex = 1;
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
